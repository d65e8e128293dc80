#!/usr/bin/env bash
# Builds everything and runs all tests: bash build.sh
# Installs what it needs first (Mono, libgdiplus, Xvfb, SQLite from Debian; the NuGet packages by restore).
set -euo pipefail
cd "$(dirname "$0")"
need=""
for p in mono-devel libgdiplus xvfb xauth libsqlite3-0 gcc; do dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"; done
if [ -n "$need" ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
fi
dotnet build Zallevan.sln -nologo -v:q -clp:NoSummary || { echo "0 passed, 1 failed"; exit 1; }
gcc -shared -fPIC -O2 -o bin/libzallevan.so stubs/zallevan/zallevan.c
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
set +e
xvfb-run -a env LD_PRELOAD="$PWD/bin/libptyport.so" mono "$runner" bin/Zallevan.Tests.dll -noshadow -parallel none | tee bin/tests.log
rc=${PIPESTATUS[0]}
set -e
line=$(grep -E "Total: [0-9]+" bin/tests.log | tail -n 1 || true)
[ -n "$line" ] || { echo "0 passed, 1 failed"; exit 1; }
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line"); failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line"); skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $rc
