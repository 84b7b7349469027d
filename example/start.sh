#!/usr/bin/env bash
# The start: builds, starts the game's server stand-in on a loopback port, points the game at it,
# runs the game with its log-in screen on this terminal, and stops the server when the game quits.
set -eu
cd "$(dirname "$0")/.."
PORT=${PORT:-5080}
dotnet build SkyVu.slnx -v q -nologo -clp:ErrorsOnly
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" &
SERVER=$!
trap 'kill $SERVER' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; do sleep 0.2; done
export SKYVU_SERVICE_URL=http://127.0.0.1:$PORT SKYVU_DATA_URL=http://127.0.0.1:$PORT/datadev/
dotnet example/bin/Debug/net10.0/Example.dll
