#!/usr/bin/env bash
# Starts the game server stand-in on this machine, then the game; arguments go to the game (e.g. --frames 600).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/GameServer/GameServer.csproj -nologo -v:q
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port 18080 --tls-port 18443 --data stubs/GameServer/data &
server=$!
trap 'kill $server' EXIT
dotnet run --project Game.csproj -- "$@"
