#!/bin/sh
# Stand-in start script: puts one simulated instrument (bin/Instrument.exe, built by build.sh) on a
# line, in the foreground (the caller backgrounds it and ends it by its process id).
#   instrument.sh MODEL COM<n> [N]            RS-232: a pty link COM<n> in the current directory,
#                                             made by socat (the opener needs
#                                             LD_PRELOAD=<stubs>/bin/libserialpreload.so)
#   instrument.sh MODEL gpib BOARD ADDRESS [N]  GPIB: TCP port NI4882_PORTBASE (default 24000)
#                                             + BOARD * 100 + ADDRESS on this machine's loopback
# N: number of parallel units (Lambda). The process keeps its state until it is ended.
set -e
bin=$(cd "$(dirname "$0")" && pwd)/bin
if [ ! -f "$bin/Instrument.exe" ]; then
    echo "instrument.sh: $bin/Instrument.exe is missing; run $(dirname "$0")/build.sh" >&2
    exit 1
fi
model=$1
case "$2" in
    COM[0-9]*)
        exec socat PTY,link="$2",raw,echo=0 EXEC:"mono $bin/Instrument.exe $model ${3:-1}"
        ;;
    gpib)
        port=$(( ${NI4882_PORTBASE:-24000} + ${3:?board} * 100 + ${4:?address} ))
        exec mono "$bin/Instrument.exe" "$model" "${5:-1}" --gpib --port "$port"
        ;;
    *)
        echo "usage: $0 MODEL COM<n> [N] | $0 MODEL gpib BOARD ADDRESS [N]" >&2
        exit 2
        ;;
esac
