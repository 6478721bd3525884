#!/usr/bin/env bash
# Starts the program: builds it, starts the server stand-in (stubs/server) on 127.0.0.1 at the port of
# src/Assets/Resources/GameSetting.json, then runs the player (stubs/player) on the first scene of the scene list, or
# on the scene named as the first argument; stops the server when the player ends.
# Commands on standard input: show, click NAME, press/release NAME, drag NAME DX DY, type NAME TEXT, wait SECONDS, quit.
set -euo pipefail
cd "$(dirname "$0")"
out=$( (dotnet build stubs/player -v q -nologo && dotnet build stubs/server -v q -nologo) 2>&1) || { echo "$out" >&2; exit 1; }
mkdir -p stubs/player/data
port=$(grep -o '127\.0\.0\.1:[0-9]*' src/Assets/Resources/GameSetting.json | head -1 | cut -d: -f2)
settings=stubs/player/bin/Debug/net10.0/Assets/Resources/GameSetting.json
cp src/Assets/Resources/GameSetting.json "$settings"
if [ -n "${MU_PORT:-}" ] && [ "$MU_PORT" != "$port" ]; then
	# another port for this run: the player's copy of the game's settings points there
	sed -i "s/127\.0\.0\.1:$port/127.0.0.1:$MU_PORT/" "$settings"
	port=$MU_PORT
fi
if (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null; then
	echo "port $port is in use (another run?): stop it, or choose another with MU_PORT=<port> ./run.sh" >&2; exit 1
fi
dotnet stubs/server/bin/Debug/net10.0/MUServerStandIn.dll --port "$port" > stubs/player/data/server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; wait $server 2>/dev/null || true' EXIT
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
dotnet stubs/player/bin/Debug/net10.0/player.dll --data stubs/player/data "$@"
