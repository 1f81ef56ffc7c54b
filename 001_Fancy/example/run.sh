#!/usr/bin/env bash
# Starts the app: the server stand-in on a free loopback port, then the player with http_proxy pointing at it.
# Usage: 001_Fancy/example/run.sh [Scene]   (default Logo); typed commands are read from standard input.
set -e
root="$(cd "$(dirname "$0")/../.." && pwd)"
dotnet build "$root/stubs/JokeServer/JokeServer.csproj" -v q -nologo >&2
dotnet build "$root/001_Fancy/example/FancyPlayer.csproj" -v q -nologo >&2
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet run --no-build --project "$root/stubs/JokeServer" -- "$port" >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
http_proxy="http://127.0.0.1:$port" dotnet run --no-build --project "$root/001_Fancy/example" -- "${1:-Logo}"
