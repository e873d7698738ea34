#!/usr/bin/env bash
# MariaDB on 127.0.0.1:3306 (TLS on, self-signed) for the MySQL provider tests: user test / password test, database test.
set -euo pipefail
missing=""
for p in mariadb-server libmariadb3 libmariadbd19 openssl; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
dir=/var/lib/mysql-test-tls
if [ ! -f $dir/cert.pem ]; then
  mkdir -p $dir
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
    -keyout $dir/key.pem -out $dir/cert.pem >/dev/null 2>&1
  chown -R mysql:mysql $dir
fi
printf '[mariadbd]\nbind-address=127.0.0.1\nssl-cert=%s/cert.pem\nssl-key=%s/key.pem\n' $dir $dir \
  > /etc/mysql/mariadb.conf.d/99-test-tls.cnf
# A server started before the TLS settings (by the package) is restarted with them.
if mariadb-admin --protocol=socket ping >/dev/null 2>&1 &&
   [ "$(mariadb --protocol=socket -N -e "SELECT @@have_ssl")" != "YES" ]; then
  mariadb-admin --protocol=socket shutdown
fi
if ! mariadb-admin --protocol=socket ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  [ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql --datadir=/var/lib/mysql >/dev/null
  nohup mariadbd --user=mysql --port=3306 >/var/log/mariadb-test.log 2>&1 &
  for i in $(seq 1 60); do mariadb-admin --protocol=socket ping >/dev/null 2>&1 && break; sleep 0.5; done
fi
mariadb --protocol=socket -e "CREATE DATABASE IF NOT EXISTS test;
CREATE USER IF NOT EXISTS 'test'@'127.0.0.1' IDENTIFIED BY 'test';
CREATE USER IF NOT EXISTS 'test'@'localhost' IDENTIFIED BY 'test';
GRANT ALL ON test.* TO 'test'@'127.0.0.1'; GRANT ALL ON test.* TO 'test'@'localhost';
-- The security manager's tests make, grant on test.*, read and drop an account of their own (its scripts end in FLUSH PRIVILEGES).
GRANT ALL ON test.* TO 'test'@'127.0.0.1' WITH GRANT OPTION; GRANT ALL ON test.* TO 'test'@'localhost' WITH GRANT OPTION;
GRANT CREATE USER, RELOAD ON *.* TO 'test'@'127.0.0.1'; GRANT CREATE USER, RELOAD ON *.* TO 'test'@'localhost';
GRANT SELECT ON mysql.* TO 'test'@'127.0.0.1'; GRANT SELECT ON mysql.* TO 'test'@'localhost';
-- The schema export/import wizards' test makes, fills and drops databases of its own (test_schw_*).
GRANT ALL ON \`test\\_schw\\_%\`.* TO 'test'@'127.0.0.1'; GRANT ALL ON \`test\\_schw\\_%\`.* TO 'test'@'localhost';
FLUSH PRIVILEGES;"
