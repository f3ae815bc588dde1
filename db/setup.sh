#!/usr/bin/env bash
# Installs (when missing) and starts MariaDB, which plays the MySQL server, then loads the
# wind_stock schema and the test quotes. Safe to run twice.
set -e
cd "$(dirname "$0")"
PATH="$PATH:/usr/sbin:/sbin"
if ! dpkg -s mariadb-server >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    service mariadb start >/dev/null
fi
for i in $(seq 1 30); do
    mariadb-admin ping --silent >/dev/null 2>&1 && break
    sleep 1
done
mariadb < wind_stock.sql
mariadb wind_stock < ../src/sources/sphq.sql
