#!/usr/bin/env bash
# Starts MariaDB (installed with apt-get install mariadb-server) when it is not running, creates the
# database and user that Light.config names, and the tables of schema.sql.
set -euo pipefail
if ! mysqladmin ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mysqld_safe --user=mysql >/dev/null 2>&1 &)
  for _ in $(seq 1 60); do
    mysqladmin ping >/dev/null 2>&1 && break
    sleep 1
  done
fi
mysql -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS light CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'light'@'localhost' IDENTIFIED BY 'light';
CREATE USER IF NOT EXISTS 'light'@'127.0.0.1' IDENTIFIED BY 'light';
GRANT ALL ON light.* TO 'light'@'localhost';
GRANT ALL ON light.* TO 'light'@'127.0.0.1';
SQL
mysql -uroot light < "$(dirname "$0")/schema.sql"
