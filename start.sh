#!/usr/bin/env bash
# Starts the program as a user starts it: the back end's stand-in (stubs/BillServer, in the background)
# and the phone (stubs/AndroidHost) launching the app; type the phone's actions on stdin (see README).
# Arguments go to the phone, e.g. ./start.sh --fresh   or   ./start.sh --intent "NO_MAGASIN=1431 NO_CARTE_FIDELITE=2950972719579"
set -euo pipefail
cd "$(dirname "$0")"
.ci/hosts
dotnet build stubs/BillServer -v quiet -nologo -clp:NoSummary
dotnet build stubs/AndroidHost -v quiet -nologo -clp:NoSummary
log=$(mktemp)
dotnet run --project stubs/BillServer --no-build >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/5000) 2>/dev/null; do
  kill -0 $server 2>/dev/null || { cat "$log"; exit 1; }
  sleep 0.2
done
dotnet run --project stubs/AndroidHost --no-build -- "$@"
