#!/usr/bin/env bash
# Installs what a new machine lacks (Debian: mono-complete, xvfb, libgdiplus), builds every project
# and runs all tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null \
    || ! command -v gcc >/dev/null || ! ldconfig -p | grep libgdiplus >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth libgdiplus gcc
fi

dotnet build ExportISO.slnx

packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
results=$(mktemp -d)
# MONO_IOMAP lets the code's backslash paths work; the tests' settings and logs go to a fresh folder.
export MONO_IOMAP=all
export XDG_CONFIG_HOME="$results/config"
status=0
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Debug/net48/Tests.dll -noshadow -xml "$results/results.xml" || status=$?
python3 - "$results/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find('assembly')
print(f"{int(a.get('passed'))} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {int(a.get('skipped'))} skipped")
PY
exit $status
