#!/usr/bin/env bash
# Builds the example, starts the push gateway stand-in (stubs/PushServer), runs the example against
# TASKMASTER_DB and stops the stand-in afterwards. Run it through scripts/with-db.sh (see README).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build TaskMaster.slnx -nologo -v q >/dev/null

port=${TASKMASTER_PUSH_PORT:-5055}
dotnet stubs/PushServer/bin/Debug/net10.0/PushServer.dll "$port" &
push=$!
trap 'kill $push' EXIT
for _ in $(seq 50); do
    (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 0.2
done

export TASKMASTER_PUSH_URL="http://127.0.0.1:$port/"
dotnet examples/Example/bin/Debug/net10.0/Example.dll
