#!/bin/sh
# Starts the backend stand-in (stubs/ApiServer) on a free loopback port, registers a demo angler there
# (demo@example.com / Demo-pass-1), and starts the example pointed at it (LORVENEX_SERVER_URL); the
# example then reads commands from standard input ("help" lists them). Run from anywhere.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
# Sessions started together build one at a time (they share the build's folders); a failed build shows its errors.
exec 9>"${TMPDIR:-/tmp}/lorvenex-build.lock"
flock 9
for project in stubs/ApiServer/ApiServer.csproj example/LorveNex.Example.csproj; do
  out=$(dotnet build "$root/$project" -nologo -v q -clp:ErrorsOnly 9>&-) || { echo "$out" >&2; exit 1; }
done
flock -u 9
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
log="${TMPDIR:-/tmp}/lorvenex-server-$port.log"
dotnet run --no-build --project "$root/stubs/ApiServer" -- --urls "http://127.0.0.1:$port" --Logging:LogLevel:Default=Warning >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT INT TERM
python3 - "$port" "$server" "$log" <<'PY'
import json, os, sys, time, urllib.request
port, server, log = sys.argv[1], int(sys.argv[2]), sys.argv[3]
angler = {"Email": "demo@example.com", "Password": "Demo-pass-1", "UserHandle": "demo_angler", "FirstName": "Demo", "LastName": "Angler"}
request = urllib.request.Request(f"http://127.0.0.1:{port}/api/v3/accounts/users", json.dumps(angler).encode(), {"Content-Type": "application/json"})
for _ in range(300):
    try:
        urllib.request.urlopen(request, timeout=2)
        break
    except OSError:
        try:
            os.kill(server, 0)
        except OSError:
            sys.exit(open(log).read())
        time.sleep(0.2)
else:
    sys.exit("the backend stand-in did not start; see " + log)
PY
echo "backend stand-in: http://127.0.0.1:$port (demo angler: demo@example.com / Demo-pass-1)"
LORVENEX_SERVER_URL="http://127.0.0.1:$port" dotnet run --no-build --project "$root/example/LorveNex.Example.csproj"
