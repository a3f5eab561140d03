#!/bin/sh
# Starts the backend stand-in (stubs/ApiServer) on a free loopback port and the example pointed at it
# (LORVENEX_SERVER_URL); the example then reads commands from standard input. Run from anywhere.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/stubs/ApiServer/ApiServer.csproj" -nologo -v q >/dev/null
dotnet build "$root/example/LorveNex.Example.csproj" -nologo -v q >/dev/null
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet run --no-build --project "$root/stubs/ApiServer" -- --urls "http://127.0.0.1:$port" --Logging:LogLevel:Default=Warning >"${TMPDIR:-/tmp}/lorvenex-server.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT INT TERM
until python3 -c "import socket; socket.create_connection(('127.0.0.1', $port), 1)" 2>/dev/null; do
  kill -0 $server 2>/dev/null || { cat "${TMPDIR:-/tmp}/lorvenex-server.log"; exit 1; }
  sleep 0.2
done
LORVENEX_SERVER_URL="http://127.0.0.1:$port" dotnet run --no-build --project "$root/example/LorveNex.Example.csproj"
