#!/usr/bin/env bash
# Starts the program: builds it, then runs the player (stubs/player) on the first scene of the scene list, or on the
# scene named as the first argument. Commands on standard input: show, click NAME, type NAME TEXT, wait SECONDS, quit.
set -euo pipefail
cd "$(dirname "$0")"
out=$(dotnet build stubs/player -v q -nologo 2>&1) || { echo "$out" >&2; exit 1; }
exec dotnet stubs/player/bin/Debug/net10.0/player.dll --data stubs/player/data "$@"
