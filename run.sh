#!/usr/bin/env bash
# Starts the AR server stand-in, then the app in the example host; the host reads commands from
# standard input (see README.md). Options after the script name go to the host (--data DIR, --log).
set -e
cd "$(dirname "$0")"
dotnet build example/ArViewerHost.csproj -nologo -v q >/dev/null
dotnet build stubs/ArServer/ArServer.csproj -nologo -v q >/dev/null
dotnet stubs/ArServer/bin/Debug/net10.0/ArServer.dll > "${TMPDIR:-/tmp}/arserver.log" 2>&1 &
server=$!
trap 'kill $server' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/ArViewerHost.dll "$@"
