#!/bin/bash
# Starts the admin API: RabbitMQ, fastcgi-mono-server4 behind nginx, all on 127.0.0.1, and the
# stand-in WMS payment hub. Ctrl-C ends all.
set -e
cd "$(dirname "$0")"
ROOT="$(pwd)"
HTTP_PORT="${HTTP_PORT:-8080}"
FASTCGI_PORT="${FASTCGI_PORT:-9000}"
RUN="$ROOT/.run"
WEB="$ROOT/PelbeRex.AdminApi.Server"
mkdir -p "$RUN"

dotnet build "$WEB/PelbeRex.AdminApi.Server.csproj" -nologo -v q

DATABASE="$WEB/App_Data/PelbeRex.db"
if [ ! -f "$DATABASE" ]; then
    mkdir -p "$WEB/App_Data"
    sqlite3 "$DATABASE" < "$ROOT/Mellatec.Data.SqlClient/Database/schema.sql"
fi

cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
daemon off;
pid $RUN/nginx.pid;
error_log stderr;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi;
    proxy_temp_path $RUN/proxy;
    uwsgi_temp_path $RUN/uwsgi;
    scgi_temp_path $RUN/scgi;
    server {
        listen 127.0.0.1:$HTTP_PORT;
        root $WEB;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF

PIDS=()
RABBITMQ=""
cleanup()
{
    trap - INT TERM EXIT
    kill "${PIDS[@]}" 2>/dev/null || true
    [ -z "$RABBITMQ" ] || rabbitmqctl -q stop >/dev/null 2>&1 || true
    wait 2>/dev/null || true
}
trap cleanup INT TERM EXIT

# RabbitMQ: one server per machine, started here unless one already answers.
if ! rabbitmq-diagnostics -q ping >/dev/null 2>&1; then
    rabbitmq-server -detached
    RABBITMQ=1
    for i in $(seq 60); do rabbitmq-diagnostics -q ping >/dev/null 2>&1 && break; sleep 1; done
fi

HUB_PORT="$(sed -n 's|.*key="WmsApiUrl" value="http://127.0.0.1:\([0-9]*\)/".*|\1|p' "$WEB/Web.config")"
python3 "$ROOT/stubs/paymenthub.py" "$HUB_PORT" > /dev/null &
PIDS+=($!)
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:$FASTCGI_PORT /printlog=false &
PIDS+=($!)
nginx -c "$RUN/nginx.conf" &
PIDS+=($!)
echo "Listening on http://127.0.0.1:$HTTP_PORT"
wait -n
