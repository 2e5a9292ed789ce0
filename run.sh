#!/usr/bin/env bash
# Starts the built TPREdit.exe under Mono; the arguments are passed on (e.g. ./run.sh examples/BEISPIEL.RTX).
cd "$(dirname "$0")"
export MONO_IOMAP=all
exec mono bin/Debug/net48/TPREdit.exe "$@"
