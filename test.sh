#!/usr/bin/env bash
# Builds the whole solution and runs the core's tests under Mono with xunit's console runner.
# Tests run one at a time: libgdiplus measures text through pango, which is not thread-safe.
# The last line is "N passed, N failed"; the exit code is non-zero on any failure.
set -uo pipefail
cd "$(dirname "$0")"

dotnet build JalvoRia.VBReport.sln -nologo -v quiet || { echo "0 passed, 1 failed"; exit 1; }

packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results=$(mktemp)
mono "$runner" tests/JalvoRia.VBReport.Tests/bin/Debug/net48/JalvoRia.VBReport.Tests.dll -noshadow -parallel none -xml "$results"
status=$?

total=$(grep -o '<assembly [^>]*' "$results" | grep -o ' total="[0-9]*"' | grep -o '[0-9]*')
failed=$(grep -o '<assembly [^>]*' "$results" | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*')
errors=$(grep -o '<assembly [^>]*' "$results" | grep -o ' errors="[0-9]*"' | grep -o '[0-9]*')
skipped=$(grep -o '<assembly [^>]*' "$results" | grep -o ' skipped="[0-9]*"' | grep -o '[0-9]*')
rm -f "$results"
total=${total:-0}; skipped=${skipped:-0}
passed=$(( total - ${failed:-0} - skipped )); failed=$(( ${failed:-0} + ${errors:-0} ))
[ "$status" -ne 0 ] && [ "$failed" -eq 0 ] && failed=1
[ "$total" -eq 0 ] && failed=1
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
