#!/usr/bin/env bash
# Builds the solution, starts the backend stand-in (stubs/server) on this machine and runs the
# xunit tests against it.
set -euo pipefail
cd "$(dirname "$0")"
export WELLEVIA_API_URL="${WELLEVIA_API_URL:-http://127.0.0.1:5080}"
dotnet build Wellevia.sln -c Release
dotnet stubs/server/bin/Release/net10.0/Wellevia.Server.dll --urls "$WELLEVIA_API_URL" > server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for _ in $(seq 1 60); do
  curl -s -o /dev/null "$WELLEVIA_API_URL/" && break
  sleep 1
done
log=$(mktemp)
set +e
dotnet test Wellevia.sln -c Release --no-build 2>&1 | tee "$log"
status=${PIPESTATUS[0]}
set -e
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+), Skipped: +([0-9]+).*/\2 passed, \1 failed, \3 skipped/p' "$log"
exit "$status"
