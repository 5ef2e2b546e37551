#!/bin/bash
# Stand-in for the single-sign-on service: opens a session for a Passport user of the program's
# database and prints the session key, an application key and its secret.
# Usage: stubs/signin.sh LOGIN_NAME [DATABASE]
set -e
LOGIN="$1"
DATABASE="${2:-$(dirname "$0")/../PelbeRex.AdminApi.Server/App_Data/PelbeRex.db}"
[ -n "$LOGIN" ] || { echo "usage: $0 LOGIN_NAME [DATABASE]" >&2; exit 2; }
SESSION="$(cat /proc/sys/kernel/random/uuid)"
NEW_KEY="$(cat /proc/sys/kernel/random/uuid)"
NEW_SECRET="$(head -c 16 /dev/urandom | md5sum | cut -d' ' -f1)"
OUT="$(sqlite3 -batch "$DATABASE" <<SQL
.timeout 10000
.parameter set @login '$(printf '%s' "$LOGIN" | sed "s/'/''/g")'
.parameter set @session '$SESSION'
.parameter set @key '$NEW_KEY'
.parameter set @secret '$NEW_SECRET'
UPDATE Users SET MobileSessionKey = @session WHERE lower(LoginName) = lower(@login) AND DeletionStateCode = 0;
SELECT 'users=' || changes();
INSERT INTO Applications (ApplicationName, UniqueId, Secret)
    SELECT 'admin', @key, @secret WHERE NOT EXISTS (SELECT 1 FROM Applications WHERE DeletionStateCode = 0);
SELECT 'uniqueid=' || @session;
SELECT 'app_key=' || UniqueId || char(10) || 'secret=' || Secret FROM Applications WHERE DeletionStateCode = 0 ORDER BY ApplicationId LIMIT 1;
SQL
)"
case "$OUT" in
    users=0*) echo "no such user: $LOGIN" >&2; exit 1 ;;
esac
printf '%s\n' "$OUT" | tail -n +2
