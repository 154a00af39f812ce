#!/bin/sh
# Creates CYVOTRO_USERDATA.FDB and CYVOTRO_APPDATA.FDB from userdata.sql and appdata.sql with
# isql-fb (embedded engine), replacing any existing files. The default directory is the one
# Db.GetDbPath gives on Mono: "/Cyvotro corporate\Common\Database" (a single directory whose
# name holds the backslashes). Usage: create-databases.sh [directory]
set -eu
here=$(cd "$(dirname "$0")" && pwd)
dest=${1:-'/Cyvotro corporate\Common\Database'}
mkdir -p "$dest"
tmp=$(mktemp -d "$dest/.new.XXXXXX")
trap 'rm -rf "$tmp"' EXIT
for sql in userdata appdata; do
    (cd "$tmp" && isql-fb -q -b -i "$here/$sql.sql")
done
# rename over the old files: connections still open keep the old ones
mv -f "$tmp/CYVOTRO_USERDATA.FDB" "$tmp/CYVOTRO_APPDATA.FDB" "$dest/"
