#!/usr/bin/env bash
# Builds, then starts the stand-ins (stubs/Servers: r_keeper on 8086, loyalty backend on 8087, Valvatix on 8088)
# and the agent against them (FarCards endpoint on http://127.0.0.1:8085/farcards). Ctrl+C stops both.
set -e
cd "$(dirname "$0")"
dotnet build -v q -nologo
mono stubs/Servers/bin/Debug/net48/StandIns.exe &
standins=$!
trap 'kill $standins' EXIT
cd VelmerixAgent/bin/Debug/net48
mono VelmerixAgent.exe
