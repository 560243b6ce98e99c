#!/usr/bin/env bash
# The start, one command: builds, starts the server stand-in on 127.0.0.1, runs the host from the entry scene with
# http_proxy pointed at the web stand-in (the router URL the code names reaches it), and stops the server at the end.
# Usage: ./start.sh [scene]            scene: the entry scene, default Start
#   HOST_MAX_FRAMES=n   stop the host after n frames (about n/30 s); otherwise it runs until Application.Quit or Ctrl+C
#   SFS_PORT, WEB_PORT  the server stand-in's ports (default 9933 and 8080)
set -euo pipefail
cd "$(dirname "$0")"
sfs=${SFS_PORT:-9933}
web=${WEB_PORT:-8080}
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1

dotnet build stubs/Server/Server.csproj -v q -nologo -clp:ErrorsOnly
dotnet build host/Host.csproj -v q -nologo -clp:ErrorsOnly

dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$sfs" "$web" &
server=$!
trap 'kill "$server" 2>/dev/null || true; wait "$server" 2>/dev/null || true' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$web") 2>/dev/null; do
  kill -0 "$server" 2>/dev/null || { echo "start.sh: the server stand-in did not start" >&2; exit 1; }
  sleep 0.2
done

env -u no_proxy -u NO_PROXY http_proxy="http://127.0.0.1:$web" dotnet host/bin/Debug/net10.0/Host.dll "${1:-Start}"
