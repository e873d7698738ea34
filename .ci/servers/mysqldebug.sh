#!/usr/bin/env bash
# After mariadb.sh: the MySQL routine debugger (023) deploys its server side, the cr_debug database, and the
# debugged routines call it, so the test user may create and use that database.
set -euo pipefail
mariadb --protocol=socket -e "GRANT ALL ON cr_debug.* TO 'test'@'127.0.0.1'; GRANT ALL ON cr_debug.* TO 'test'@'localhost';
FLUSH PRIVILEGES;"
