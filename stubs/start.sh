#!/usr/bin/env bash
# Starts the server stand-in with its sample data and the app, through the host stand-in, for a
# series (ADC, BAJA, FSAE, AERO, ETS or MFWD; FSAE when none is given). Ctrl+C stops both.
# Usage: stubs/start.sh [SERIES] [more host arguments, such as --open NewsItem <id>]
set -e
cd "$(dirname "$0")/.."
series="${1:-FSAE}"; shift || true
port="${TELVILIX_PORT:-5080}"
dotnet build stubs/TelviLix.Host -v q -nologo
dotnet build stubs/TelviLix.Server -v q -nologo
dotnet stubs/TelviLix.Server/bin/Debug/net10.0/TelviLix.Server.dll --url "http://127.0.0.1:$port/" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet stubs/TelviLix.Host/bin/Debug/net10.0/TelviLix.Host.dll --series "$series" --server "http://127.0.0.1:$port/" "$@"
