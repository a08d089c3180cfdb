#!/usr/bin/env bash
# Builds brameTro and its stand-ins, starts the stand-ins in the background, runs the program from
# its output folder with the given arguments, and stops the stand-ins when the window closes.
set -e
cd "$(dirname "$0")"
for project in src stubs/ReportServer stubs/SqlServer; do dotnet build -nologo -v q "$project" >/dev/null; done
mono stubs/ReportServer/bin/Debug/net48/ReportServer.exe &
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe stubs/SqlServer/sample.sql &
trap 'kill $(jobs -p)' EXIT
sleep 1
cd src/bin/Debug/net48
MONO_IOMAP=all mono brameTro.exe "$@"
