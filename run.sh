#!/usr/bin/env bash
# Starts the SQL Server stand-in (schema, then the data files given), the site under
# fastcgi-mono-server4 and nginx on 127.0.0.1:8080; stops all three when it ends.
root=$(cd "$(dirname "$0")" && pwd)
python3 "$root/stubs/sqlserver.py" 14330 "$root/src/App_Data/Manager.sql" "$@" & pids=$!
cd "$root"
(cd src && exec fastcgi-mono-server4 /applications=/:. /socket=tcp:127.0.0.1:9000 </dev/null) & pids="$pids $!"
nginx -p "$root" -e stderr -c nginx.conf & pids="$pids $!"
trap 'kill $pids 2>/dev/null' EXIT
trap exit INT TERM
curl -sf -o /dev/null --retry 90 --retry-all-errors --retry-delay 1 "http://127.0.0.1:8080/Default.aspx?mg_level=5" || exit 1
echo "Serving http://127.0.0.1:8080/Default.aspx?mg_level=5"
wait
