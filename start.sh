#!/bin/bash
# Serves the shop on http://127.0.0.1:$PORT/ (8080 by default) until stopped: nginx in front of fastcgi-mono-server4
# (on $FCGI_PORT, 9000 by default). SITE names a built copy of src/ to serve instead; else src/ is built first.
# The database App_Data/Database1.sqlite is created from App_Data/schema.sql when it is missing.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
[ -n "$SITE" ] || { SITE=$PWD/src; dotnet build src -nologo -v q -clp:ErrorsOnly; }
[ -f "$SITE/App_Data/Database1.sqlite" ] || sqlite3 "$SITE/App_Data/Database1.sqlite" < "$SITE/App_Data/schema.sql"
RUN=$(mktemp -d)
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi;
  access_log off;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    client_max_body_size 20m;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:$SITE/ /socket=tcp:127.0.0.1:$FCGI_PORT & FCGI=$!
nginx -c "$RUN/nginx.conf" & NGINX=$!
trap 'kill $FCGI $NGINX; exit' INT TERM
wait -n || true
kill $FCGI $NGINX
