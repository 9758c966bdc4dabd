#!/bin/bash
# Installs, configures and starts MariaDB for geymsluskrá (as root, no systemd); idempotent.
# Usage: bash db/setup.sh [--reload]   (--reload drops and reloads database geymsluskrá)
set -e
cd "$(dirname "$0")"
export DEBIAN_FRONTEND=noninteractive
CNF=/etc/mysql/mariadb.conf.d/99-geymir.cnf
WANT='[mysqld]
lower_case_table_names=1
sql_mode=NO_ENGINE_SUBSTITUTION
character_set_server=latin1
collation_server=latin1_swedish_ci
secure_file_priv=
local_infile=1
bind-address=127.0.0.1'
# Config first, so that a fresh install initialises the data directory with it.
mkdir -p /etc/mysql/mariadb.conf.d
changed=0
[ "$(cat $CNF 2>/dev/null)" = "$WANT" ] || { echo "$WANT" > $CNF; changed=1; }
miss=""
for p in mariadb-server mariadb-client unixodbc odbc-mariadb; do
  dpkg -s $p 2>/dev/null | grep -q '^Status: install ok installed' || miss="$miss $p"
done
[ -z "$miss" ] || { apt-get update -qq; apt-get install -y -qq $miss >/dev/null; }
# ODBC driver under the name the code uses
if ! odbcinst -q -d -n 'MySQL ODBC 3.51 Driver' >/dev/null 2>&1; then
  so=$(dpkg -L odbc-mariadb | grep 'libmaodbc\.so$' | head -1)
  printf '\n[MySQL ODBC 3.51 Driver]\nDescription=MariaDB Connector/ODBC\nDriver=%s\n' "$so" >> /etc/odbcinst.ini
fi
up() { mariadb-admin ping --silent >/dev/null 2>&1; }
start() {
  up || service mariadb start >/dev/null 2>&1 || true
  for i in $(seq 60); do up && return 0; sleep 1; done
  echo "MariaDB did not start" >&2; exit 1
}
if up && [ $changed = 1 ]; then service mariadb restart >/dev/null 2>&1 || true; fi
start
if [ "$(mariadb -NBe 'select @@lower_case_table_names')" != 1 ]; then
  # data directory was initialised before the config: re-initialise (only while it is not yet 1)
  service mariadb stop >/dev/null 2>&1 || true
  for i in $(seq 30); do up || break; sleep 1; done
  ! up || { echo 'MariaDB did not stop' >&2; exit 1; }
  rm -rf /var/lib/mysql/*
  mariadb-install-db --user=mysql --datadir=/var/lib/mysql >/dev/null
  start
fi
# cMisc writes INTO OUTFILE 'c://geymir/skra.sql': relative to the datadir
D=$(mariadb -NBe 'select @@datadir')
install -d -o mysql -g mysql "$D/c:" "$D/c:/geymir"
mariadb <<'SQL'
CREATE USER IF NOT EXISTS 'geymir'@'localhost' IDENTIFIED BY 'geymir';
CREATE USER IF NOT EXISTS 'geymir'@'%' IDENTIFIED BY 'geymir';
CREATE USER IF NOT EXISTS 'geymir'@'127.0.0.1' IDENTIFIED BY 'geymir';
GRANT ALL PRIVILEGES ON *.* TO 'geymir'@'localhost' WITH GRANT OPTION;
GRANT ALL PRIVILEGES ON *.* TO 'geymir'@'%' WITH GRANT OPTION;
GRANT ALL PRIVILEGES ON *.* TO 'geymir'@'127.0.0.1' WITH GRANT OPTION;
CREATE DATABASE IF NOT EXISTS domabaekur;
SQL
[ "$1" = --reload ] && mariadb -e 'DROP DATABASE IF EXISTS `geymsluskrá`'
if [ -z "$(mariadb -NBe "show databases like 'geymsluskrá'")" ]; then
  mariadb --default-character-set=utf8mb4 < geymsluskrá.sql
fi
echo "MariaDB ready (datadir $D)"
