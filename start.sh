#!/usr/bin/env bash
# Builds the program and starts it here: under Mono, with MONO_IOMAP=all, on Xvfb :99 when there
# is no display, and with the case links that the code's two spellings of its folders need.
set -e
cd "$(dirname "$0")"
dotnet build WindowsApplication1/WindowsApplication1.csproj -v q -nologo
cd WindowsApplication1/bin/Debug/net48
mkdir -p Settings Config Temp
ln -sfn Settings settings
ln -sfn Config config
ln -sfn Temp temp
if [ -z "$DISPLAY" ]; then
    export DISPLAY=:99
    x99() { python3 -c "import socket; socket.socket(socket.AF_UNIX).connect('/tmp/.X11-unix/X99')" 2>/dev/null; }
    x99 || { rm -f /tmp/.X99-lock /tmp/.X11-unix/X99; Xvfb :99 -screen 0 1024x768x24 >/dev/null 2>&1 & for i in $(seq 50); do x99 && break; sleep 0.2; done; }
fi
MONO_IOMAP=all exec mono WindowsApplication1.exe
