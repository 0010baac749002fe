#!/bin/bash
# Builds everything and serves App at http://127.0.0.1:8080/Default.aspx with nginx in front
# of fastcgi-mono-server4, until Ctrl+C stops both.
# "./start.sh test" serves it, with a copy whose web.config has Tracing on at /traced/, runs the tests
# against both and stops both, passing or failing.
set -e
cd "$(dirname "$0")"
dotnet build TraceNet.slnx
apps="/:$PWD/App"
if [ "$1" = test ]; then
    traced=$(mktemp -d)
    cp -r App/. "$traced"
    sed -i 's/key="Tracing" value="false"/key="Tracing" value="true"/' "$traced/web.config"
    apps="$apps,/traced:$traced"
fi
fastcgi-mono-server4 /applications="$apps" /socket=tcp:127.0.0.1:9000 &
fastcgi=$!
nginx -p "$PWD" -c nginx.conf -e stderr -g 'daemon off;' &
web=$!
trap 'kill $fastcgi $web; wait' EXIT
trap 'exit 130' INT TERM
# The first request compiles the page and takes some seconds.
for try in $(seq 60); do
    curl -sf -o /dev/null -H 'Accept-Language: en' http://127.0.0.1:8080/Default.aspx && break
    sleep 1
done
if [ "$1" = test ]; then
    dotnet test Tests --no-build
else
    echo "Serving http://127.0.0.1:8080/Default.aspx (Ctrl+C stops)"
    wait
fi
