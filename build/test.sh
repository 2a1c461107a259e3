#!/usr/bin/env bash
# Builds everything and runs all tests under Mono; the last line is "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build build/Tests/Tests.csproj -nologo -v q || exit 1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" build/Tests/bin/Debug/net48/Tests.dll -parallel none -xml /tmp/xunit-results.xml
rc=$?
total=$(grep -o 'total="[0-9]*"' /tmp/xunit-results.xml | head -1 | grep -o '[0-9]*')
failed=$(grep -o 'failed="[0-9]*"' /tmp/xunit-results.xml | head -1 | grep -o '[0-9]*')
errors=$(grep -o 'errors="[0-9]*"' /tmp/xunit-results.xml | head -1 | grep -o '[0-9]*')
skipped=$(grep -o 'skipped="[0-9]*"' /tmp/xunit-results.xml | head -1 | grep -o '[0-9]*')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $rc
