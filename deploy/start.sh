#!/usr/bin/env bash
# Starts the screen: builds it, lays out the web root .web/ (web.config and bin/), creates the
# database from src/UID02119B.sql when it is absent, and serves http://127.0.0.1:8080/ with
# fastcgi-mono-server4 behind nginx, both on 127.0.0.1 only. Ctrl-C stops both.
set -euo pipefail
cd "$(dirname "$0")/.."
ROOT="$PWD"
WEB="$ROOT/.web"
dotnet build src/UID02119B.csproj -c Release -nologo -v q
mkdir -p "$WEB/bin" "$WEB/nginx"
cp src/bin/Release/net48/UID02119B.dll web/web.config "$WEB/"
mv "$WEB/UID02119B.dll" "$WEB/bin/"
if [ ! -f "$WEB/UID02119B.db" ]; then
    python3 -c 'import sqlite3, sys; sqlite3.connect(sys.argv[1]).executescript(open(sys.argv[2]).read())' "$WEB/UID02119B.db" src/UID02119B.sql
fi
NGINX=(nginx -p "$WEB/nginx/" -c "$ROOT/deploy/nginx.conf")
"${NGINX[@]}" -s stop 2>/dev/null || true
"${NGINX[@]}"
trap '"${NGINX[@]}" -s stop' EXIT
echo "Open http://127.0.0.1:8080/UID02119B.aspx?ZZLiveBlock=LB-ADMIN&UID02119A.XBPN_CODE=C001&lnk_CUSITEM_CUS_CODE=C001"
fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:9000
