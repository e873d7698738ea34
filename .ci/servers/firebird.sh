#!/usr/bin/env bash
# Firebird 3 on 127.0.0.1:3050 for the InterBase/Firebird DAC tests (030): user test / password test, database test
# (an alias of a UTF8 database), made by SYSDBA with the password the package set (SYSDBA.password).
set -euo pipefail
missing=""
for p in firebird3.0-server firebird3.0-utils libfbclient2; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
conf=/etc/firebird/3.0
db=/var/lib/firebird/3.0/data/test.fdb
sed -i 's/^#\?RemoteBindAddress =.*/RemoteBindAddress = 127.0.0.1/; s/^#\?RemoteServicePort =.*/RemoteServicePort = 3050/' $conf/firebird.conf
grep -q '^test = ' $conf/databases.conf || echo "test = $db" >> $conf/databases.conf
if ! (exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null; then
  mkdir -p /run/firebird3.0 /tmp/firebird
  chown firebird:firebird /run/firebird3.0 /tmp/firebird
  chmod 770 /tmp/firebird
  runuser -u firebird -- nohup /usr/sbin/firebird >/var/log/firebird-test.log 2>&1 &
  for i in $(seq 1 60); do (exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null && break; sleep 0.5; done
fi
set -a; . $conf/SYSDBA.password; set +a
[ -f $db ] || echo "CREATE DATABASE '127.0.0.1/3050:test' DEFAULT CHARACTER SET UTF8;" | isql-fb -q
# Firebird 3 grants DDL by privilege: the test user makes (and drops) tables of its own.
echo "CREATE OR ALTER USER TEST PASSWORD 'test' USING PLUGIN Srp; COMMIT;
GRANT CREATE TABLE TO USER TEST; COMMIT;" | isql-fb -q 127.0.0.1/3050:test
