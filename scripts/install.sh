#!/usr/bin/env bash
# Installs the Debian packages that the build, the tests and the site need (Mono, ODBC for PostgreSQL, the web host,
# Chromium for the browser tests).
set -euo pipefail
packages="mono-complete unixodbc odbc-postgresql mono-fastcgi-server4 nginx-light curl openssl chromium"
missing=""
for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
