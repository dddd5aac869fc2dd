#!/bin/bash
# NorneRia: ./run.sh build | start | stop | test
#   start: builds, then starts PostgreSQL, the SQL Server stand-in, the KC service stand-in,
#          fastcgi-mono-server4 and nginx, prints the address, and stops all on Ctrl-C.
#   stop:  stops what start started.   test: builds, starts in the background, runs the tests, stops.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
export NORNERIA_RUN=${NORNERIA_RUN:-/tmp/norneria}; RUN=$NORNERIA_RUN
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
export MONO_IOMAP=all NORNERIA_PG="Host=127.0.0.1;Port=5433;Username=postgres;Database=norneria"

build() {
    dotnet build -nologo -v q "$ROOT/src/NorneRia/NorneRia.csproj"
    dotnet build -nologo -v q "$ROOT/examples/NorneRia.Example/NorneRia.Example.csproj"
    dotnet build -nologo -v q -c Release "$ROOT/stubs/SqlServer/SqlServer.csproj"
    dotnet build -nologo -v q -c Release "$ROOT/stubs/KCService/KCService.csproj"
}

wait_port() {
    for i in $(seq 1 120); do (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0; sleep 0.5; done
    echo "port $1 did not open" >&2; return 1
}

start_all() {
    stop_site
    mkdir -p $RUN && chown postgres $RUN
    [ -d $RUN/pg ] || su postgres -c "$PGBIN/initdb -D $RUN/pg -A trust -U postgres" > $RUN/initdb.log
    su postgres -c "$PGBIN/pg_ctl -D $RUN/pg status" > /dev/null ||
        su postgres -c "$PGBIN/pg_ctl -D $RUN/pg -o '-p 5433 -k $RUN -c listen_addresses=127.0.0.1' -l $RUN/pg.log -w start" > /dev/null
    psql -q -h 127.0.0.1 -p 5433 -U postgres -c 'DROP DATABASE IF EXISTS norneria' -c 'CREATE DATABASE norneria'
    psql -q -h 127.0.0.1 -p 5433 -U postgres -c 'DROP DATABASE IF EXISTS oracle' -c 'CREATE DATABASE oracle'
    psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p 5433 -U postgres -d oracle -f "$ROOT/stubs/Oracle.ManagedDataAccess/oracle.sql" > /dev/null
    for f in "$ROOT"/stubs/SqlServer/sql/*.sql; do [ -f "$f" ] && psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p 5433 -U postgres -d norneria -f "$f" > /dev/null; done
    dotnet "$ROOT/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll" > $RUN/sqlserver.log 2>&1 & echo $! > $RUN/sqlserver.pid
    mono "$ROOT/stubs/KCService/bin/Release/net48/KCService.exe" > $RUN/kcservice.log 2>&1 & echo $! > $RUN/kcservice.pid
    wait_port 1433; wait_port 9998
    fastcgi-mono-server4 /applications=/:"$ROOT/src/NorneRia" /socket=tcp:127.0.0.1:9000 > $RUN/fastcgi.log 2>&1 & echo $! > $RUN/fastcgi.pid
    sed "s#@ROOT@#$ROOT/src/NorneRia#; s#@RUN@#$RUN#" "$ROOT/.ci/nginx.conf" > $RUN/nginx.conf
    nginx -c $RUN/nginx.conf
    wait_port 9000; wait_port 8080
    echo "NorneRia is at http://127.0.0.1:8080/"
}

stop_site() {
    [ -f $RUN/nginx.pid ] && nginx -c $RUN/nginx.conf -s stop 2>/dev/null || true
    for p in fastcgi sqlserver kcservice; do
        if [ -f $RUN/$p.pid ]; then kill $(cat $RUN/$p.pid) 2>/dev/null || true; rm -f $RUN/$p.pid; fi
    done
}

stop_all() {
    stop_site
    if [ -d $RUN/pg ] && su postgres -c "$PGBIN/pg_ctl -D $RUN/pg status" > /dev/null; then
        su postgres -c "$PGBIN/pg_ctl -D $RUN/pg -m fast -w stop" > /dev/null
    fi
}

case "$1" in
    build) build ;;
    start) build; start_all; trap 'stop_all; exit 0' INT TERM; echo "Ctrl-C (or ./run.sh stop) stops it."; while sleep 3600; do :; done ;;
    stop) stop_all ;;
    test) build; dotnet build -nologo -v q "$ROOT/tests/NorneRia.Tests/NorneRia.Tests.csproj"; start_all
          set +e; dotnet test --no-build "$ROOT/tests/NorneRia.Tests/NorneRia.Tests.csproj" | tee $RUN/test.log; rc=${PIPESTATUS[0]}
          stop_all; sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/\2 passed, \1 failed/p' $RUN/test.log; exit $rc ;;
    *) echo "usage: $0 build|start|stop|test"; exit 2 ;;
esac
