#!/usr/bin/env bash
# Builds both libraries, their examples and the tests, then runs every test under Mono in a
# virtual X display. Arguments are handed to the xunit console runner (e.g. -method NAME).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Garnet.sln -nologo -v quiet
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
MONO_VISUAL_STYLES=gtkplus xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll "$@"
