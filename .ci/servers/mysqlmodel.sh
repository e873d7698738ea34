#!/usr/bin/env bash
# After mariadb.sh: the MySQL object and security model (020) reads the server's catalog tables
# (mysql.proc for routines, mysql.user/db/tables_priv/... for accounts), so the test user may read them.
set -euo pipefail
mariadb --protocol=socket -e "GRANT SELECT ON mysql.* TO 'test'@'127.0.0.1'; GRANT SELECT ON mysql.* TO 'test'@'localhost';
FLUSH PRIVILEGES;"
