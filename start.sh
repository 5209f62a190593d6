#!/bin/bash
# Builds the site if needed and serves ROOT (default src/) on http://127.0.0.1:$PORT/ (default 8080):
# fastcgi-mono-server4 on PORT+1 behind nginx. Ctrl-C stops both.
cd "$(dirname "$0")"
PORT=${PORT:-8080}; FPORT=$((PORT + 1)) ROOT=${ROOT:-$PWD/src} RUN=/tmp/zendebex.$PORT
[ -f src/bin/ZendeBex.dll ] || dotnet build src -v q || exit 1
[ -f $ROOT/App_Data/Database1.db ] || sqlite3 $ROOT/App_Data/Database1.db < $ROOT/App_Data/Database1.sql || exit 1
mkdir -p $RUN
cat > $RUN/nginx.conf <<CONF
daemon off;
pid nginx.pid;
error_log error.log;
events {}
http {
  access_log off;
  client_max_body_size 4m;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FPORT;
    }
  }
}
CONF
trap 'kill 0' EXIT
fastcgi-mono-server4 /applications=/:$ROOT /socket=tcp:127.0.0.1:$FPORT &
nginx -e $RUN/error.log -p $RUN -c nginx.conf &
wait
