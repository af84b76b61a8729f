#!/usr/bin/env bash
# Builds both libraries, their examples and the tests, then runs every test under Mono in a
# virtual X display. Arguments are handed to the xunit console runner (e.g. -method NAME).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Garnet.sln -nologo -v quiet
# The stand-ins of stubs/ (see README): the Windows DLLs of the LPT and USB protocols beside the
# POS library of the tests and of the receipt example, the serial port's modem lines, and a
# CUPS printer for the GDI protocol.
tests=tests/bin/Debug/net48
for out in $tests PririTor.PosDevices/example/bin/Debug/net48; do
  gcc -shared -fPIC -o $out/libwin32stub.so stubs/win32.c
  gcc -shared -fPIC -o $out/libptyioctl.so stubs/ptyioctl.c -ldl
  cp stubs/PririTor.PosDevices.dll.config $out/
done
stubs/cups-printer
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
# A virtual X display, on the first free number, which Xvfb writes once it takes connections.
display=$(mktemp)
Xvfb -displayfd 3 -screen 0 1280x1024x24 -nolisten tcp 3>"$display" 2>/dev/null &
trap "kill $!; rm -f $display" EXIT
while [ ! -s "$display" ]; do sleep 0.1; done
export DISPLAY=:$(cat "$display")
MONO_VISUAL_STYLES=gtkplus LD_PRELOAD="$PWD/$tests/libptyioctl.so" mono "$runner" $tests/Tests.dll -noshadow "$@"
