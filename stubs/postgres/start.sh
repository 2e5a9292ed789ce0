#!/bin/bash
# Stand-in for the SQLBase database server: starts Debian's PostgreSQL on 127.0.0.1, creates the
# role and the database afresh, loads setup.sql and writes the ODBC DSN (psqlODBC through unixODBC)
# that the SQLBase stand-in provider and the ODBC path connect through.
# Needs root and the Debian packages postgresql, unixodbc, odbc-postgresql.
# Settings: TPREDIT_DB (database and DSN name), TPREDIT_DB_USER, TPREDIT_DB_PASSWORD.
set -euo pipefail

DB="${TPREDIT_DB:-tpredit}"
DBUSER="${TPREDIT_DB_USER:-tpredit}"
DBPASS="${TPREDIT_DB_PASSWORD:-tpredit}"
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"

VER="$(ls /usr/lib/postgresql | sort -n | tail -1)"
if ! pg_lsclusters -h | awk '{print $1" "$2}' | grep -qx "$VER main"; then
	pg_createcluster "$VER" main
fi
mkdir -p "/etc/postgresql/$VER/main/conf.d"
echo "listen_addresses = '127.0.0.1'" > "/etc/postgresql/$VER/main/conf.d/tpredit.conf"
PORT="$(pg_conftool -s "$VER" main show port)"
if [ "$(pg_lsclusters -h | awk -v v="$VER" '$1 == v && $2 == "main" {print $4}')" != "online" ]; then
	pg_ctlcluster "$VER" main start
fi
for i in $(seq 1 30); do
	pg_isready -q -h 127.0.0.1 -p "$PORT" && break
	sleep 1
done

runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 -p "$PORT" -d postgres <<EOF
SET client_min_messages = warning;
SELECT 'CREATE ROLE "$DBUSER"' WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = '$DBUSER') \gexec
ALTER ROLE "$DBUSER" LOGIN PASSWORD '$DBPASS';
DROP DATABASE IF EXISTS "$DB" WITH (FORCE);
CREATE DATABASE "$DB" OWNER "$DBUSER" ENCODING 'UTF8' TEMPLATE template0;
EOF
PGPASSWORD="$DBPASS" psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p "$PORT" -U "$DBUSER" -d "$DB" -f "$HERE/setup.sql"

# DSN named like the database; an older section of that name is replaced.
touch /etc/odbc.ini
awk -v s="[$DB]" '/^\[/ { skip = ($0 == s) } !skip' /etc/odbc.ini > /etc/odbc.ini.new
cat >> /etc/odbc.ini.new <<EOF
[$DB]
Description=TPREdit (PostgreSQL for SQLBase)
Driver=PostgreSQL Unicode
Servername=127.0.0.1
Port=$PORT
Database=$DB
Username=$DBUSER
Password=$DBPASS
EOF
mv /etc/odbc.ini.new /etc/odbc.ini
echo "PostgreSQL $VER on 127.0.0.1:$PORT, database and DSN '$DB', user '$DBUSER'"
