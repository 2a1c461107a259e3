#!/usr/bin/env bash
# Builds everything and runs all tests under Mono; the last line is "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
# The DB worker test (App.PrimaryDBWorker) needs PostgreSQL: a local cluster with a role and a database "app".
if [ -z "${APP_PRIMARY_DB:-}" ]; then
  pg_ctlcluster "$(ls /usr/lib/postgresql | sort -V | tail -1)" main start 2>/dev/null || true
  su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'app'\"" | grep -q 1 ||
    su postgres -c "psql -q -c \"CREATE ROLE app LOGIN PASSWORD 'app'\""
  su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname = 'app'\"" | grep -q 1 ||
    su postgres -c "createdb -O app app"
  export APP_PRIMARY_DB="Host=127.0.0.1;Username=app;Password=app;Database=app"
fi
dotnet build build/Tests/Tests.csproj -nologo -v q || exit 1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
rm -f /tmp/xunit-results.xml
xvfb-run -a mono "$runner" build/Tests/bin/Debug/net48/Tests.dll -parallel none -xml /tmp/xunit-results.xml
rc=$?
total=$(grep -o 'total="[0-9]*"' /tmp/xunit-results.xml | head -1 | grep -o '[0-9]*')
failed=$(grep -o 'failed="[0-9]*"' /tmp/xunit-results.xml | head -1 | grep -o '[0-9]*')
errors=$(grep -o 'errors="[0-9]*"' /tmp/xunit-results.xml | head -1 | grep -o '[0-9]*')
skipped=$(grep -o 'skipped="[0-9]*"' /tmp/xunit-results.xml | head -1 | grep -o '[0-9]*')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $rc
