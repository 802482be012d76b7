#!/usr/bin/env bash
# Builds every project, then runs all tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build example/Example.csproj
dotnet build tests/Tests.csproj
# -noshadow: Nt.dll must run beside libshell32.so, the shell32 stand-in, not from a shadow copy.
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
MONO_IOMAP=all mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noshadow
