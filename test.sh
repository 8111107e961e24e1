#!/usr/bin/env bash
# Installs with apt-get what the build and tests need and this machine lacks, starts CUPS with a PDF
# printer as the default (the stand-in for a real printer, which Mono needs to print), then builds
# and runs the tests; dotnet test starts Mono for net48.
set -euo pipefail
cd "$(dirname "$0")"

missing=()
for package in mono-devel libgdiplus cups-daemon cups-client printer-driver-cups-pdf; do
    dpkg-query -W -f='${Status}' "$package" 2>/dev/null | grep -q 'ok installed' || missing+=("$package")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}"
fi

if ! lpstat -r | grep -q 'is running'; then
    cupsd
    until lpstat -r | grep -q 'is running'; do sleep 1; done
fi
lpstat -p PDF >/dev/null 2>&1 ||
    lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
lpadmin -d PDF

dotnet test tests/VocaTest.Tests.csproj
