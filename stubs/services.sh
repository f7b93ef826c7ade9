#!/usr/bin/env bash
# Starts what the app needs for local runs and tests, as root on Debian:
#   MariaDB (installed with apt-get when missing) with a fresh `minotec` database holding
#   src/Database/schema.sql and stubs/sample-data.sql, and the server stand-in (stubs/server) on
#   127.0.0.1:$PORT (default 5001; log in /tmp/minotec-server.log). Safe to run again: the
#   database is recreated and an earlier server started by this script is replaced.
# Usage: bash stubs/services.sh    (prints the settings the app reads at the end)
set -e

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
PORT="${PORT:-5001}"
LOG=/tmp/minotec-server.log
PIDFILE=/tmp/minotec-server.pid
export PATH="$PATH:/usr/sbin:/sbin"

# ---- MariaDB: install, start, fresh database ----
pkgs=""
command -v mariadbd >/dev/null || command -v mysqld >/dev/null || pkgs="mariadb-server mariadb-client"
command -v curl >/dev/null || pkgs="$pkgs curl"
if [ -n "$pkgs" ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update
  apt-get install -y $pkgs
fi

if ! mariadb-admin ping --silent >/dev/null 2>&1; then
  mkdir -p /run/mysqld
  chown mysql:mysql /run/mysqld
  [ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql --datadir=/var/lib/mysql >/dev/null
  SAFE="$(command -v mariadbd-safe || command -v mysqld_safe)"
  setsid "$SAFE" --user=mysql </dev/null >/tmp/minotec-mariadb.log 2>&1 &
  for _ in $(seq 60); do
    mariadb-admin ping --silent >/dev/null 2>&1 && break
    sleep 1
  done
  if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    echo "MariaDB did not start; see /tmp/minotec-mariadb.log and /var/log/mysql" >&2
    exit 1
  fi
fi

mariadb <<'SQL'
DROP DATABASE IF EXISTS minotec;
CREATE DATABASE minotec CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'minotec'@'localhost' IDENTIFIED BY 'minotec';
CREATE USER IF NOT EXISTS 'minotec'@'127.0.0.1' IDENTIFIED BY 'minotec';
ALTER USER 'minotec'@'localhost' IDENTIFIED BY 'minotec';
ALTER USER 'minotec'@'127.0.0.1' IDENTIFIED BY 'minotec';
GRANT ALL PRIVILEGES ON minotec.* TO 'minotec'@'localhost';
GRANT ALL PRIVILEGES ON minotec.* TO 'minotec'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL
mariadb minotec < "$ROOT/src/Database/schema.sql"
mariadb minotec < "$ROOT/stubs/sample-data.sql"

# ---- Server stand-in ----
cd "$ROOT/stubs/server"
[ -d node_modules ] || npm ci --no-audit --no-fund

if [ -f "$PIDFILE" ]; then
  old="$(cat "$PIDFILE")"
  if [ -n "$old" ] && grep -q server.js "/proc/$old/cmdline" 2>/dev/null; then
    kill "$old"
    for _ in $(seq 50); do kill -0 "$old" 2>/dev/null || break; sleep 0.1; done
  fi
  rm -f "$PIDFILE"
fi

PORT="$PORT" setsid node server.js </dev/null >"$LOG" 2>&1 &
echo $! > "$PIDFILE"

for _ in $(seq 60); do
  code="$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/api/test-db" || true)"
  [ "$code" = 200 ] && break
  sleep 0.5
done
if [ "$code" != 200 ]; then
  echo "The server stand-in did not answer on port $PORT; log:" >&2
  tail -n 20 "$LOG" >&2
  exit 1
fi

echo "Services are up. Settings for the app:"
echo "ApiBaseUrl=http://127.0.0.1:$PORT/api/"
echo "RealTimeServerUrl=http://127.0.0.1:$PORT"
echo "ConnectionStrings__Providers=\"Server=127.0.0.1;Port=3306;Database=minotec;User ID=minotec;Password=minotec;SslMode=None\""
