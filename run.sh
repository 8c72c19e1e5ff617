#!/usr/bin/env bash
# The site's commands (README):
#   ./run.sh test    install what is missing, start PostgreSQL, build everything, run the tests
#   ./run.sh start   install what is missing, build, start PostgreSQL, the stand-ins, Mono's
#                    FastCGI server and nginx; serves the site at http://127.0.0.1:$PORT/
#   ./run.sh stop    stop what start started
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
SMTP_PORT=${SMTP_PORT:-2525}
RANK_PORT=${RANK_PORT:-2580}
RUN=${RUN:-$ROOT/run}
export MONO_IOMAP=all

install() {
    local missing=()
    for p in mono-complete postgresql mono-fastcgi-server4 nginx-light libgdiplus python3; do
        dpkg -s "$p" >/dev/null 2>&1 || missing+=("$p")
    done
    if [ ${#missing[@]} -gt 0 ]; then
        apt-get update -q
        DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${missing[@]}"
    fi
}

# database NAME: PostgreSQL runs, with the role miretec and database NAME holding the schema
# and the seed rows (applied once, on an empty database).
database() {
    local db=$1
    pg_lsclusters -h | grep -q . || pg_createcluster 15 main
    pg_lsclusters -h | awk '{print $1, $2, $4}' | while read -r ver name status; do
        [ "$status" = online ] || pg_ctlcluster "$ver" "$name" start
    done
    su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname='miretec'\"" | grep -q 1 ||
        su postgres -c "psql -qc \"CREATE ROLE miretec LOGIN CREATEDB PASSWORD 'miretec'\""
    su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname='$db'\"" | grep -q 1 ||
        su postgres -c "psql -qc 'CREATE DATABASE $db OWNER miretec'"
    if ! PGPASSWORD=miretec psql -h 127.0.0.1 -U miretec -d "$db" -tAc "SELECT 1 FROM \"Config\" LIMIT 1" >/dev/null 2>&1; then
        PGPASSWORD=miretec psql -h 127.0.0.1 -U miretec -d "$db" -q -v ON_ERROR_STOP=1 -f src/App_Data/schema.sql -f src/App_Data/seed.sql >/dev/null
    fi
}

# One build at a time: several sites may run from this checkout.
build() {
    flock /tmp/miretec-build.lock dotnet build src/MireTec.csproj -nologo -v q
}

stop() {
    for f in "$RUN"/*.pid; do
        [ -e "$f" ] || continue
        kill "$(cat "$f")" 2>/dev/null || true
        rm -f "$f"
    done
}

start() {
    install
    build
    database miretec
    # The site's mail setting (Config "Server") points at the SMTP stand-in's port.
    echo "UPDATE \"Config\" SET \"Value\" = :'server' WHERE \"Id\" = 'Server'" |
        PGPASSWORD=miretec psql -h 127.0.0.1 -U miretec -d miretec -q -v ON_ERROR_STOP=1 -v server="127.0.0.1:$SMTP_PORT"
    stop
    # Mono compiles the views under TMPDIR: each running site keeps its own.
    mkdir -p "$RUN/mail" "$RUN/nginx" "$RUN/tmp"
    export TMPDIR=$RUN/tmp
    python3 stubs/smtp/smtp_server.py "$SMTP_PORT" "$RUN/mail" >"$RUN/smtp.log" 2>&1 &
    echo $! >"$RUN/smtp.pid"
    # The rank stand-in, with the site's rank service addresses pointed at it (src/rank.config).
    python3 stubs/rank/rank_server.py "$RANK_PORT" >"$RUN/rank.log" 2>&1 &
    echo $! >"$RUN/rank.pid"
    printf '<appSettings>\n  <add key="GoogleRankAddress" value="http://127.0.0.1:%s" />\n  <add key="AlexaRankAddress" value="http://127.0.0.1:%s" />\n</appSettings>\n' \
        "$RANK_PORT" "$RANK_PORT" >src/rank.config
    fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" >"$RUN/fastcgi.log" 2>&1 &
    echo $! >"$RUN/fastcgi.pid"
    sed -e "s|@PORT@|$PORT|g" -e "s|@FASTCGI_PORT@|$FASTCGI_PORT|g" -e "s|@RUN@|$RUN|g" -e "s|@ROOT@|$ROOT|g" \
        nginx.conf >"$RUN/nginx/nginx.conf"
    nginx -c "$RUN/nginx/nginx.conf" -p "$RUN/nginx" >"$RUN/nginx.log" 2>&1 &
    echo $! >"$RUN/nginx.pid"
    # The first request compiles the views (several seconds).
    for _ in $(seq 60); do
        case "$(curl -s -o /dev/null -w "%{http_code}" "http://127.0.0.1:$PORT/")" in 000|502) ;; *) break ;; esac
        sleep 2
    done
    echo "Site: http://127.0.0.1:$PORT/  (admin: http://127.0.0.1:$PORT/tenmien/quan-tri, admin / admin123; mail kept in $RUN/mail)"
}

# ./run.sh test [dotnet test options, e.g. --filter NAME]; one test run at a time.
test() {
    install
    database miretec_test
    flock /tmp/miretec-build.lock dotnet build tests/MireTec.Tests/MireTec.Tests.csproj -nologo -v q
    flock /tmp/miretec-test.lock dotnet test tests/MireTec.Tests/MireTec.Tests.csproj -nologo --no-build "$@"
}

command=${1:-start}
shift || true
"$command" "$@"
