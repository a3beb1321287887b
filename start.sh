#!/usr/bin/env bash
# Starts the app: the back-end stand-in (stubs/Server) and the player (stubs/Player) with it.
# Usage: ./start.sh [--data DIR] [SCRIPT]   (player commands come from SCRIPT or standard input)
# The server's log (it stands in for the phone: SMS codes are printed there) goes to stderr. The server keeps
# its accounts and tokens in server-state.json in the player's data folder (--data, else the player's default).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -nologo -v q >&2
port=${SERVER_PORT:-8765}
data=${TMPDIR:-/tmp}/game-player-data
for ((i = 1; i < $#; i++)); do j=$((i + 1)); [[ ${!i} == --data ]] && data=${!j}; done
fifo=$(mktemp -u); mkfifo "$fifo"
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --port "$port" --state "$data/server-state.json" > "$fifo" &
server=$!
trap 'kill $server 2>/dev/null || true; rm -f "$fifo"' EXIT
while read -r line; do echo "[server] $line" >&2; [[ $line == listening* ]] && break; done < "$fifo"
sed 's/^/[server] /' < "$fifo" >&2 &
http_proxy=http://127.0.0.1:$port dotnet stubs/Player/bin/Debug/net10.0/Player.dll "$@"
