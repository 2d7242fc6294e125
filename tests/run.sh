#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono in a virtual X display, with
# the pseudo-terminal serial library of stubs/ preloaded.
set -e
cd "$(dirname "$0")/.."
dotnet build tests -v q -nologo
mkdir -p stubs/bin
gcc -shared -fPIC -o stubs/bin/ptyioctl.so stubs/ptyioctl.c -ldl
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
LD_PRELOAD="$PWD/stubs/bin/ptyioctl.so" xvfb-run -a mono "$runner" tests/bin/Debug/net48/DataCollection.Tests.dll "$@"
