#!/bin/bash
# Builds the library and its tests, then runs every test under the 32-bit Mono runtime.
set -e
cd "$(dirname "$0")/.."
bash .ci/install-mono32.sh
dotnet build tests/evveVanNetApi4.Tests.csproj -nologo -v q -clp:ErrorsOnly
dotnet build examples/evveVanExample.csproj -nologo -v q -clp:ErrorsOnly
RUNNER=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)
MONO_CFG_DIR=/opt/mono32/root/etc /opt/mono32/root/usr/bin/mono-sgen "$RUNNER/xunit.console.x86.exe" \
  tests/bin/Debug/net48/evveVanNetApi4.Tests.dll -noshadow -parallel none "$@" | tee /tmp/evvevan-tests.log
PIPESTATUS0=${PIPESTATUS[0]}
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/evvevan-tests.log |
  awk 'END { if (NF == 4) print $1-$3-$4 " passed, " $2+$3 " failed, " $4 " skipped" }'
exit $PIPESTATUS0
