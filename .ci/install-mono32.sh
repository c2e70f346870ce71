#!/bin/bash
# Installs the 32-bit (i386) Mono runtime at /opt/mono32 where it is missing, as root.
# The library is 32-bit only; Debian's i386 mono-runtime-sgen runs it, reading the class
# libraries of the 64-bit mono-devel through a link. Idempotent.
set -e
M=/opt/mono32
if [ -x $M/root/usr/bin/mono-sgen ] && [ -e /usr/lib/mono/4.5/mscorlib.dll ]; then exit 0; fi
export DEBIAN_FRONTEND=noninteractive
dpkg --add-architecture i386
apt-get update -qq
apt-get install -y -qq --no-install-recommends mono-devel libc6:i386 zlib1g:i386 libgssapi-krb5-2:i386 >/dev/null
mkdir -p $M && cd $M
apt-get download -qq mono-runtime-sgen:i386 mono-runtime-common:i386
for d in *.deb; do dpkg -x "$d" root; done
ln -sfn /usr/lib/mono root/usr/lib/mono
