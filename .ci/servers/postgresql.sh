#!/usr/bin/env bash
# PostgreSQL on 127.0.0.1:5432 for the PostgreSQL provider tests (042): user test / password test, database test,
# MD5 password authentication (the provider's protocol code signs in with MD5).
set -euo pipefail
if ! dpkg -s postgresql >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
ver=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$ver main" || pg_createcluster "$ver" main >/dev/null
conf=/etc/postgresql/$ver/main
printf "listen_addresses = '127.0.0.1'\nport = 5432\npassword_encryption = md5\n" > $conf/conf.d/99-test.conf
hba=$conf/pg_hba.conf
if ! grep -q "^host all all 127.0.0.1/32 md5 # test" $hba; then
  sed -i 's/^\(host.*127\.0\.0\.1\/32.*\)$/# \1/' $hba
  echo "host all all 127.0.0.1/32 md5 # test" >> $hba
fi
if pg_lsclusters -h | grep -q "^$ver main .* online"; then
  pg_ctlcluster "$ver" main reload
else
  pg_ctlcluster "$ver" main start
fi
for i in $(seq 1 60); do su postgres -c "pg_isready -q -h 127.0.0.1 -p 5432" && break; sleep 0.5; done
su postgres -c "psql -q -p 5432 -v ON_ERROR_STOP=1" <<'SQL'
SET password_encryption = 'md5';
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'test') THEN CREATE ROLE test LOGIN; END IF;
END $$;
ALTER ROLE test WITH LOGIN PASSWORD 'test';
SELECT 'CREATE DATABASE test OWNER test' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'test') \gexec
SQL
