#!/usr/bin/env bash
# Builds and starts the site: the SQL Server stand-in (stubs/sqlserver) on its data file, then
# fastcgi-mono-server4 and nginx. Ctrl-C stops all three.
# Usage: ./start.sh [datafile]   (default src/App_Data/sunlight.db; a new file gets the schema)
# SUNLIGHT_PORT sets the web port (8080).
set -eu
here=$(cd "$(dirname "$0")" && pwd)
data=${1:-$here/src/App_Data/sunlight.db}
port=${SUNLIGHT_PORT:-8080}
fastcgi=9000
run=$here/.run
mkdir -p "$run/tmp"

dotnet build "$here/src/sunlight.csproj" -nologo -v q
dotnet build "$here/stubs/sqlserver/sqlserver.csproj" -nologo -v q

pids=""
stop() {
    trap - EXIT INT TERM
    [ -n "$pids" ] && kill $pids 2>/dev/null
    wait
}
trap stop EXIT INT TERM

dotnet "$here/stubs/sqlserver/bin/Debug/net10.0/sqlserver.dll" "$data" "$here/src/App_Data/schema.sql" &
pids="$pids $!"
fastcgi-mono-server4 /applications=/:"$here/src/" /socket=tcp:127.0.0.1:$fastcgi &
pids="$pids $!"
sed -e "s#@SITE@#$here/src#" -e "s#@PORT@#$port#" -e "s#@FASTCGI@#$fastcgi#" "$here/host/nginx.conf" > "$run/nginx.conf"
nginx -p "$run/" -c "$run/nginx.conf" &
pids="$pids $!"

echo "Sunlight: open http://127.0.0.1:$port/default.aspx (admin: http://127.0.0.1:$port/admin.aspx); Ctrl-C stops it"
wait
