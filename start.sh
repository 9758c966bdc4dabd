#!/bin/bash
# Installs what is missing, sets up and starts MariaDB, then the stand-ins. Idempotent.
set -e
cd "$(dirname "$0")"
bash db/setup.sh
for s in stubs/thjodskra/start.sh stubs/smtp/start.sh; do
  if [ -f "$s" ]; then bash "$s"; fi
done
