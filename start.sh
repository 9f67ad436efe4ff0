#!/usr/bin/env bash
# Starts the game server's stand-in on 127.0.0.1 and the player (the Unity editor's play-mode part) against it.
# Usage: bash start.sh --user tester --password secret [--frames N]
set -e
cd "$(dirname "$0")"
port=${PORT:-6006}
dotnet build player/Player.csproj -v q -nologo
dotnet build stubs/WorldServer/WorldServer.csproj -v q -nologo
dotnet stubs/WorldServer/bin/Debug/net10.0/WorldServer.dll --port "$port" --data stubs/WorldServer/data.xml &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.2; done
dotnet player/bin/Debug/net10.0/Player.dll --server "http://127.0.0.1:$port" "$@"
