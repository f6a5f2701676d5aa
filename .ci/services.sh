#!/usr/bin/env bash
# Services the ReportingServices tests need (run as root on Debian 12; safe to run again):
# PostgreSQL on 127.0.0.1:5432 with database/user "reporting" and a table "calls",
# reached over unixODBC through the driver name "PostgreSQL Unicode" (DSN-less).
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
if ! dpkg -s postgresql odbc-postgresql unixodbc >/dev/null 2>&1; then
  apt-get update -qq
  apt-get install -y -qq postgresql odbc-postgresql unixodbc >/dev/null
fi
odbcinst -q -d -n "PostgreSQL Unicode" >/dev/null
ver=$(ls /usr/lib/postgresql | sort -V | tail -1)
pg_lsclusters -h | awk '{print $1" "$2}' | grep -qx "$ver main" || pg_createcluster "$ver" main >/dev/null
pg_ctlcluster "$ver" main status >/dev/null 2>&1 || pg_ctlcluster "$ver" main start
for i in $(seq 30); do pg_isready -q -h 127.0.0.1 -p 5432 && break; sleep 1; done
psql_pg() { su postgres -c "psql -v ON_ERROR_STOP=1 -tAq -c \"$1\""; }
[ "$(psql_pg "SELECT 1 FROM pg_roles WHERE rolname='reporting'")" = 1 ] || psql_pg "CREATE ROLE reporting LOGIN PASSWORD 'reporting'"
[ "$(psql_pg "SELECT 1 FROM pg_database WHERE datname='reporting'")" = 1 ] || su postgres -c "createdb -O reporting reporting"
PGOPTIONS="-c client_min_messages=warning" PGPASSWORD=reporting psql -q -h 127.0.0.1 -U reporting -d reporting -v ON_ERROR_STOP=1 <<'SQL'
CREATE TABLE IF NOT EXISTS calls (id integer PRIMARY KEY, queue varchar(20) NOT NULL, duration integer NOT NULL);
INSERT INTO calls VALUES (1, 'Sales', 120), (2, 'Sales', 60), (3, 'Support', 300) ON CONFLICT (id) DO NOTHING;
SQL
