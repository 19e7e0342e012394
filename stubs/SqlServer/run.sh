#!/usr/bin/env bash
# Runs one command beside the SQL Server stand-in (not SQL Server): starts a PostgreSQL cluster of
# Debian's package in a temporary folder, creates the database "shop" from schema.sql (then loads
# the file named by SEED_SQL, where set), starts the TDS stand-in on 127.0.0.1:1433 (as App.config
# says), runs the command, and stops and removes all of it again.
# Usage: stubs/SqlServer/run.sh COMMAND [ARGS...]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
data=$(mktemp -d)
standin=
as_owner() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
cleanup() {
    [ -n "$standin" ] && kill "$standin" 2>/dev/null
    as_owner "$pgbin/pg_ctl" -D "$data/db" -m fast stop >/dev/null 2>&1 || true
    rm -rf "$data"
}
trap cleanup EXIT
[ "$(id -u)" = 0 ] && chown postgres "$data"

as_owner "$pgbin/initdb" -D "$data/db" -U postgres -A trust -E UTF8 --locale=C.UTF-8 >/dev/null
as_owner "$pgbin/pg_ctl" -D "$data/db" -l "$data/db/log" -w -o "-k $data -c listen_addresses=''" start >/dev/null
export PGHOST=$data PGUSER=postgres PGCLIENTENCODING=UTF8
psql -q -d postgres -c "CREATE DATABASE shop"
psql -q -d shop -v ON_ERROR_STOP=1 -f "$here/schema.sql"
if [ -n "${SEED_SQL:-}" ]; then psql -q -d shop -v ON_ERROR_STOP=1 -f "$SEED_SQL"; fi

dotnet build "$here/SqlServerStandIn.csproj" -c Release -o "$data/standin" -nologo -v q >/dev/null
dotnet "$data/standin/SqlServerStandIn.dll" 1433 "Host=$data;Username=postgres;Database=shop" &
standin=$!
for _ in $(seq 100); do (: </dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 0.2; done

"$@"
