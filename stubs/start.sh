#!/usr/bin/env bash
# Starts the program with the charger stand-in: builds if needed, compiles the LD_PRELOAD library,
# starts stubs/charger.py on /dev/ttyUSB9 with the memory given (default: the NE302 BA log) and
# stops it when the window closes.
set -e
cd "$(dirname "$0")/.."
memory="${1:-stubs/ne302-ba.log}"
dotnet build src -v q -nologo
mkdir -p stubs/bin
gcc -shared -fPIC -o stubs/bin/ptyioctl.so stubs/ptyioctl.c -ldl
python3 stubs/charger.py "$memory" &
trap "kill $!" EXIT
sleep 1
LD_PRELOAD="$PWD/stubs/bin/ptyioctl.so" mono src/bin/Debug/net48/DataCollection.exe
