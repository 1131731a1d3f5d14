#!/usr/bin/env bash
# Installs what is missing, starts MariaDB on 127.0.0.1, readies the database, builds and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
need=""
for p in mono-devel libmono-system-windows-forms4.0-cil mariadb-server xvfb xauth fonts-ipafont-gothic; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mariadbd --user=mysql --bind-address=127.0.0.1 >/tmp/mariadbd.log 2>&1 &)
    for i in $(seq 60); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb -u root < setup.sql
dotnet build tests/MasterMaintenance.Tests.csproj -v q -nologo
nuget=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
cd tests/bin/Debug/net48
LANG=ja_JP.UTF-8 xvfb-run -a mono "$nuget/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" MasterMaintenance.Tests.dll "$@"
