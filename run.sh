#!/bin/bash
# Builds the stand-ins and runs the site: SQL Server stand-in, fastcgi-mono-server4 and nginx on http://127.0.0.1:8080/
#   ./run.sh start   start the site in the background (the database .run/YX_CMS.db is made on first start)
#   ./run.sh stop    stop it
#   ./run.sh test    start the site on a fresh database, run the tests against it, stop it
set -e
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$ROOT/.run

start() {
    mkdir -p "$RUN" src/bin
    mcs -out:"$RUN/SqlServer.exe" -r:Mono.Data.Sqlite -r:System.Data stubs/SqlServer.cs
    mcs -t:library -out:src/bin/FreeTextBox.dll -r:System.Web stubs/FreeTextBox.cs
    cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi;
    server {
        listen 127.0.0.1:8080;
        root $ROOT/src;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
CONF
    setsid mono "$RUN/SqlServer.exe" 1433 "$RUN/YX_CMS.db" src/App_Data/schema.sql > "$RUN/sql.log" 2>&1 < /dev/null & echo $! > "$RUN/sql.pid"
    MONO_IOMAP=all setsid fastcgi-mono-server4 /applications=/:"$ROOT/src/" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 < /dev/null & echo $! > "$RUN/fastcgi.pid"
    setsid nginx -c "$RUN/nginx.conf" > /dev/null 2>&1 < /dev/null & echo $! > "$RUN/nginx.run.pid"
    for i in $(seq 120); do
        curl -sf -o /dev/null "http://127.0.0.1:8080/YX_AddArticleClass.aspx?ChannelID=1" && echo "site: http://127.0.0.1:8080/YX_AddArticleClass.aspx?ChannelID=1" && return
        sleep 1
    done
    echo "the site did not answer; see $RUN/*.log" >&2
    return 1
}

stop() {
    for p in nginx.run sql fastcgi; do
        [ -f "$RUN/$p.pid" ] && kill -- -"$(cat "$RUN/$p.pid")" 2> /dev/null || true
        rm -f "$RUN/$p.pid"
    done
}

case "$1" in
    start) start ;;
    stop) stop ;;
    test)
        stop
        rm -f "$RUN/YX_CMS.db" src/Html/*.htm
        trap stop EXIT
        start
        dotnet test tests
        ;;
    *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
