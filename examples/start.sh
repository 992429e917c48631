#!/usr/bin/env bash
# Starts the game: the leaderboard stand-in on loopback, then the host with http_proxy pointing the
# game's server addresses at it. Arguments go to the host (--data FOLDER).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/Leaderboard -v q --nologo > /dev/null
dotnet build examples/Play -v q --nologo > /dev/null
port=${LEADERBOARD_PORT:-5099}
dotnet stubs/Leaderboard/bin/Debug/net10.0/Leaderboard.dll --urls "http://127.0.0.1:$port" > /dev/null 2>&1 &
server=$!
trap 'kill $server 2> /dev/null' EXIT
for _ in $(seq 100); do (echo > "/dev/tcp/127.0.0.1/$port") 2> /dev/null && break; sleep 0.1; done
http_proxy="http://127.0.0.1:$port" dotnet examples/Play/bin/Debug/net10.0/Play.dll "$@"
