#!/usr/bin/env bash
# Builds the service and serves src/ at http://127.0.0.1:8080/Service1.svc until stopped.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$PWD/src/" /socket=tcp:127.0.0.1:9000 &
nginx -p "$(mktemp -d)" -e stderr -c "$PWD/nginx.conf" &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap exit INT TERM
wait -n
