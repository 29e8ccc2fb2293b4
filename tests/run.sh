#!/usr/bin/env bash
# Runs the xunit tests under Mono and prints the summary as "N passed, N failed".
# Needs a built tests/CALRIVEX.Tests.csproj and the PostgreSQL that .ci/run starts.
set -uo pipefail
cd "$(dirname "$0")"
RUNNER=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
OUT=$(mktemp)
xvfb-run -a mono "$RUNNER" bin/CALRIVEX.Tests.dll -noshadow -noappdomain -parallel none 2>&1 | tee "$OUT"
rc=${PIPESTATUS[0]}
line=$(grep -Eo 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$OUT" | tail -1)
rm -f "$OUT"
if [ -z "$line" ]; then
    echo "0 passed, 1 failed"
    exit 1
fi
read -r total errors failed skipped < <(echo "$line" | grep -Eo '[0-9]+' | tr '\n' ' ')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
exit $rc
