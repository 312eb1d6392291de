#!/usr/bin/env bash
# Starts the game server stand-in on this machine, then the game; arguments go to the game (e.g. --frames 600).
# A second game (with its own --data) joins the server stand-in that a first start left running.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! (exec 3<>/dev/tcp/127.0.0.1/18080) 2>/dev/null; then
dotnet build stubs/GameServer/GameServer.csproj -nologo -v:q
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port 18080 --tls-port 18443 --data stubs/GameServer/data &
server=$!
trap 'kill $server' EXIT
fi
dotnet run --project Game.csproj -- "$@"
