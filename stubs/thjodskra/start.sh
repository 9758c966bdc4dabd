#!/bin/bash
# Stand-in for the national registry's SQL Server (AMFIL2), for tests on this machine:
# loads amfil2.sql into MariaDB, builds the TDS stand-in and starts it on 127.0.0.1:14330 (log: /tmp/thjodskra.log).
set -e
cd "$(dirname "$0")"
listening() { (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null; }
listening && exit 0
mysql -ugeymir -pgeymir -h127.0.0.1 < amfil2.sql
dotnet build -c Release -v q -nologo thjodskra.csproj > /tmp/thjodskra-build.log 2>&1 || { cat /tmp/thjodskra-build.log >&2; exit 1; }
nohup dotnet bin/Release/net10.0/thjodskra.dll > /tmp/thjodskra.log 2>&1 < /dev/null &
for i in $(seq 60); do listening && exit 0; sleep 0.5; done
echo "thjodskra stand-in did not start, see /tmp/thjodskra.log" >&2
exit 1
