#!/bin/bash
# Builds the example (examples/) and runs it under the 32-bit Mono runtime with the given arguments.
set -e
cd "$(dirname "$0")/.."
bash .ci/install-mono32.sh
dotnet build examples/evveVanExample.csproj -nologo -v q -clp:ErrorsOnly >&2
MONO_CFG_DIR=/opt/mono32/root/etc /opt/mono32/root/usr/bin/mono-sgen examples/bin/Debug/net48/evveVanExample.exe "$@"
