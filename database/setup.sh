#!/usr/bin/env bash
# Creates (anew) a PostgreSQL database from database/schema.sql, owned by the login role rentara/rentara.
# Usage: bash database/setup.sh [database name]   (default rentara_test)
set -euo pipefail
db=${1:-rentara_test}
here=$(cd "$(dirname "$0")" && pwd)
pg_ctlcluster 15 main start 2>/dev/null || true
su postgres -c "psql -q -tc \"SELECT 1 FROM pg_roles WHERE rolname='rentara'\" | grep -q 1 || psql -q -c \"CREATE ROLE rentara LOGIN PASSWORD 'rentara'\""
su postgres -c "dropdb --force --if-exists $db && createdb -O rentara $db"
PGPASSWORD=rentara psql -h 127.0.0.1 -U rentara -d "$db" -v ON_ERROR_STOP=1 -q -f "$here/schema.sql"
echo "database $db ready"
