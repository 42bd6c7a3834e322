#!/usr/bin/env bash
# Builds everything and runs the tests under Mono; exits non-zero when the build or a test fails.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v 7z >/dev/null || [ ! -f /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete p7zip-full libmono-sqlite4.0-cil libgdiplus
fi
dotnet build tests/Tests.csproj -c Release -nologo -v q
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)
cd tests/bin/Release/net48
set +e
mono "$runner/xunit.console.exe" Tests.dll -parallel none -noshadow "$@" | tee xunit.out
status=${PIPESTATUS[0]}
sed -nE 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/p' xunit.out |
  awk '{t+=$1; e+=$2; f+=$3; s+=$4} END {printf "%d passed, %d failed, %d skipped\n", t-e-f-s, f+e, s}'
exit $status
