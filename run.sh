#!/usr/bin/env bash
# ./run.sh start: build, start MariaDB with the schema, fastcgi-mono-server4 and nginx; print the page's address.
# ./run.sh test:  install what is missing, start as above, run the tests.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
PORT=${PORT:-8080}
RUN=/tmp/documenttemplate

install() {
    local missing=""
    for cmd in mariadbd:mariadb-server fastcgi-mono-server4:mono-fastcgi-server4 mcs:mono-mcs nginx:nginx-light; do
        command -v "${cmd%%:*}" >/dev/null 2>&1 || [ -x "/usr/sbin/${cmd%%:*}" ] || missing="$missing ${cmd#*:}"
    done
    if [ -n "$missing" ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
    fi
}

start() {
    dotnet build "$ROOT/DocumentTemplate.csproj" -nologo -v q
    mkdir -p "$RUN"
    if ! mariadb -e 'SELECT 1' >/dev/null 2>&1; then
        service mariadb start >/dev/null || service mysql start >/dev/null
    fi
    mariadb < "$ROOT/db/schema.sql"
    pkill -f "fastcgi-mono-server4.exe" || true
    [ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
    sleep 1
    MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 >"$RUN/fastcgi.log" 2>&1 &
    cat > "$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN;
    fastcgi_temp_path $RUN;
    server {
        listen 127.0.0.1:$PORT;
        root $ROOT/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
    nginx -c "$RUN/nginx.conf"
    local url="http://127.0.0.1:$PORT/Inventory/DocumentTemplate_New.aspx?StaffID=1&LangID=1"
    for i in $(seq 1 60); do
        curl -s -o /dev/null "$url" && break
        sleep 2
    done
    echo "$url"
}

case "${1:-start}" in
    start) start ;;
    test)
        install
        start
        dotnet test "$ROOT/tests/DocumentTemplate.Tests.csproj" -nologo
        ;;
    *) echo "usage: $0 [start|test]" >&2; exit 2 ;;
esac
