#!/usr/bin/env bash
# Installs what the build, the tests and the web program need. Safe to run twice.
set -euo pipefail
need=()
for p in mono-complete mono-fastcgi-server4 nginx-light fonts-dejavu-core; do
  dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
done
if [ ${#need[@]} -gt 0 ]; then
  SUDO=""; [ "$(id -u)" -eq 0 ] || SUDO=sudo
  $SUDO apt-get update
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y --no-install-recommends "${need[@]}"
fi
