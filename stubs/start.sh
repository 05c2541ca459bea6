#!/usr/bin/env bash
# Starts the web-service stand-in and the host stand-in on a copy of the sample model, with the
# add-in pointed at the stand-in (the README's start command). Without a display it runs in Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build DraveRioRevitTools.slnx -nologo -v q
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH" QUAVOVEX_BASE_URL="http://127.0.0.1:${QUAVOVEX_PORT:-8765}/"
export XDG_OPEN_LOG="${XDG_OPEN_LOG:-$PWD/build/xdg-open.log}"
mono build/QuavovexServer.exe --port "${QUAVOVEX_PORT:-8765}" --data stubs/QuavovexServer/data.json &
server=$!
trap 'kill $server' EXIT
# The add-in asks the service at start, so the host waits for it to listen
for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/${QUAVOVEX_PORT:-8765}") 2>/dev/null && break; sleep 0.2; done
model="${1:-build/model.json}"
[ -f "$model" ] || cp stubs/sample-model.json "$model"
if [ -n "${DISPLAY:-}" ]; then run=(); else run=(xvfb-run -a); fi
"${run[@]}" env LD_PRELOAD="$PWD/build/urlopen.so" mono build/RevitHost.exe "$model"
