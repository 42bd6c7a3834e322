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
mono "$runner/xunit.console.exe" Tests.dll -parallel none -noshadow "$@"
