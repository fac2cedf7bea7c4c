#!/usr/bin/env bash
# Installs what is missing (Debian's packages), builds RFSExplorer.exe, the rfstool stand-in and
# the tests into bin/, and runs the tests under Xvfb. Ends with a line "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
packages="mono-runtime mono-devel libmono-system-windows-forms4.0-cil libnunit-cil-dev nunit-console xvfb xauth"
if ! dpkg -s $packages > /dev/null 2>&1
then
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -y -q $packages
fi
dotnet build stubs/rfstool/rfstool.csproj
dotnet build tests/RFSExplorer.Tests.csproj

# The code joins paths with a backslash; this lets Mono take them.
export MONO_IOMAP=all
status=0
xvfb-run -a -s "-screen 0 1024x768x24" nunit-console -nologo -noshadow bin/RFSExplorer.Tests.dll -xml=bin/TestResult.xml | tee bin/tests.log || status=$?
awk '/^Tests run:/ { gsub(",", ""); print $3 - $5 - $7 " passed, " $5 + $7 " failed" }' bin/tests.log
exit $status
