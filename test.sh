#!/usr/bin/env bash
# Builds everything in ReportingSuite.slnx and runs all test projects (under Xvfb for the WinForms parts).
# The last line reads "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# PostgreSQL with a test database and its ODBC driver, for the ReportingServices tests (installs them if missing; needs root).
bash .ci/services.sh
dotnet build ReportingSuite.slnx 2>&1 | tail -n 5
build=${PIPESTATUS[0]}
if [ "$build" -ne 0 ]; then
  dotnet build ReportingSuite.slnx 2>&1 | grep -E 'error' | sort -u | head -n 50
  echo "0 passed, 1 failed"
  exit 1
fi
xvfb-run -a dotnet test ReportingSuite.slnx --no-build 2>&1 | tee test-output.txt
rc=${PIPESTATUS[0]}
awk '/(Passed|Failed)! +- +Failed:/ { gsub(",",""); for(i=1;i<=NF;i++){ if($i=="Failed:")f+=$(i+1); if($i=="Passed:")p+=$(i+1) } }
     END { printf "%d passed, %d failed\n", p, f }' test-output.txt
exit $rc
