#!/usr/bin/env bash
# Installs with apt-get what the build and tests need and this machine lacks, then builds and runs
# the tests; dotnet test starts Mono for net48.
set -euo pipefail
cd "$(dirname "$0")"

missing=()
for package in mono-devel libgdiplus; do
    dpkg-query -W -f='${Status}' "$package" 2>/dev/null | grep -q 'ok installed' || missing+=("$package")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}"
fi

dotnet test tests/VocaTest.Tests.csproj
