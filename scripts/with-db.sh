#!/usr/bin/env bash
# Starts a throwaway PostgreSQL 15 on 127.0.0.1, loads sql/TaskMaster.sql (and any further SQL
# files named in TASKMASTER_EXTRA_SQL, space separated), sets TASKMASTER_DB to it, runs the
# command it is given, and stops the server afterwards, also on failure.
# Usage: scripts/with-db.sh <command> [args...]
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)

pgbin=/usr/lib/postgresql/15/bin
if [ ! -x "$pgbin/initdb" ]; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -qq >/dev/null
    apt-get install -y -qq postgresql-15 >/dev/null || apt-get install -y -qq postgresql >/dev/null
    pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
fi

dir=$(mktemp -d /tmp/taskmaster-pg.XXXXXX)
as_pg=()
if [ "$(id -u)" = 0 ]; then
    chown postgres "$dir"
    as_pg=(runuser -u postgres --)
fi
port=${TASKMASTER_DB_PORT:-$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1",0)); print(s.getsockname()[1])')}

cleanup() {
    "${as_pg[@]}" "$pgbin/pg_ctl" -D "$dir/data" -m fast stop >/dev/null 2>&1 || true
    rm -rf "$dir"
}
trap cleanup EXIT

"${as_pg[@]}" "$pgbin/initdb" -D "$dir/data" -U postgres --auth=trust -E UTF8 --locale=C.UTF-8 >/dev/null
"${as_pg[@]}" "$pgbin/pg_ctl" -D "$dir/data" -l "$dir/server.log" -w \
    -o "-h 127.0.0.1 -p $port -k $dir -c fsync=off" start >/dev/null

psql=("$pgbin/psql" -X -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p "$port" -U postgres)
"${psql[@]}" -d postgres -c "CREATE DATABASE taskmaster"
for f in "$root/sql/TaskMaster.sql" ${TASKMASTER_EXTRA_SQL:-}; do
    "${psql[@]}" -d taskmaster -f "$f" >/dev/null
done

export TASKMASTER_DB="Host=127.0.0.1;Port=$port;Username=postgres;Database=taskmaster"
"$@"
