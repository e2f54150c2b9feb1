#!/usr/bin/env bash
# Serves this example page through ASP.NET under Mono: nginx (nginx.conf, http://127.0.0.1:8080/)
# in front of fastcgi-mono-server4 (127.0.0.1:9000). Ctrl-C stops both.
set -euo pipefail
dir="$(cd "$(dirname "$0")" && pwd)"
if ! command -v nginx >/dev/null 2>&1 || ! command -v fastcgi-mono-server4 >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y nginx-light mono-fastcgi-server4
fi
dotnet build "$dir/../../DTPicker/DTPicker.csproj"
mkdir -p "$dir/bin" "$dir/temp"
cp "$dir/../../DTPicker/bin/Debug/net48/DTPicker.dll" "$dir/bin/"
pids=""
trap 'kill $pids 2>/dev/null || true; wait' EXIT
trap 'exit 130' INT TERM
fastcgi-mono-server4 /applications=/:"$dir" /socket=tcp:127.0.0.1:9000 >"$dir/temp/fastcgi.log" 2>&1 &
pids="$!"
nginx -p "$dir/" -c "$dir/nginx.conf" -e "$dir/temp/error.log" &
pids="$pids $!"
echo "Open http://127.0.0.1:8080/Default.aspx (Ctrl-C stops)"
wait -n
