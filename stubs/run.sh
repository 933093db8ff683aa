#!/usr/bin/env bash
# Starts the program as a user would: the game server stand-in (left running, so a restart of the program
# finds the same accounts) and the Player, which reads the user's commands from standard input.
set -eu
cd "$(dirname "$0")/.."
port=${GAME_SERVER_PORT:-8080}
dotnet build -v q -nologo stubs/GameServer >/dev/null
dotnet build -v q -nologo stubs/Player >/dev/null
if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
  GAME_SERVER_PORT=$port nohup dotnet run --no-build --project stubs/GameServer >"${TMPDIR:-/tmp}/108monsters-server.log" 2>&1 &
  for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
fi
export SERVER_ADDRESS=${SERVER_ADDRESS:-http://127.0.0.1:$port/}
exec dotnet run --no-build --project stubs/Player
