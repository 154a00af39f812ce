#!/bin/sh
# The program's start on this machine (README: Start): the servers stand-in, the language files for
# the device stand-in's serial, one device stand-in, then nordara.exe under Xvfb with the pty shim
# and the proxy. Run after `dotnet build nordara.sln` and 003_nordara/src/Database/create-databases.sh.
# Overrides: PORT (8089), SMTP (2525), TTY (/dev/ttyUSB70), TYPE (BinaryFreq), DEVICE_STANDIN_DIR.
set -eu
cd "$(dirname "$0")"
PORT=${PORT:-8089}; SMTP=${SMTP:-2525}; TTY=${TTY:-/dev/ttyUSB70}; TYPE=${TYPE:-BinaryFreq}
export DEVICE_STANDIN_DIR=${DEVICE_STANDIN_DIR:-/tmp/device-standin}
grep -q mailhost.example /etc/hosts || echo "127.0.0.1 mailhost.example" >> /etc/hosts

servers=stubs/Servers/bin/Debug/net48
mono $servers/Servers.exe $servers/data "$PORT" "$SMTP" & pids=$!
mono stubs/LanguageFiles/bin/Debug/net48/LanguageFiles.exe SIM0000001 $servers/data

# the device stand-in runs until its standard input ends: a fifo kept open here
fifo=$(mktemp -u); mkfifo "$fifo"
mono stubs/DeviceStandIn/bin/Debug/net48/DeviceStandIn.exe "$TTY" "$TYPE" < "$fifo" & pids="$pids $!"
exec 3>"$fifo"; rm "$fifo"
trap 'exec 3>&-; kill $pids 2>/dev/null' EXIT
while [ ! -e "$DEVICE_STANDIN_DIR/$(basename "$TTY").device" ]; do sleep 0.2; done

# on the display given in DISPLAY, else on a new Xvfb
export LD_PRELOAD="$PWD/stubs/ptyshim/libptyshim.so" http_proxy="http://127.0.0.1:$PORT"
# from its own directory, as on Windows: Firebird's client library (libfbembed.so) and log.pwd are found there
cd 003_nordara/src/bin/Debug/net48
# the program, then a program it restarted (Application.Restart starts one with its environment): the
# display and the stand-ins stay until no process carries the mark given to the first
run='START_SH=$$ mono nordara.exe; while grep -qsxz "START_SH=$$" /proc/[0-9]*/environ; do sleep 1; done'
if [ -n "${DISPLAY:-}" ]; then sh -c "$run"; else xvfb-run -a -s "-screen 0 1280x1024x24" sh -c "$run"; fi
