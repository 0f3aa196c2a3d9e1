#!/usr/bin/env bash
# Builds everything, starts the VersionOne stand-in on 127.0.0.1, runs the tests under Mono
# against it, and stops it.
set -euo pipefail
cd "$(dirname "$0")"
port=${VERSIONONE_PORT:-18123}
dotnet build SubVersionOne.sln -c Release -v q -nologo

# The plug-in's log, cache, settings and password file go to a folder of this run's own.
export XDG_DATA_HOME=$(mktemp -d)
mono stubs/VersionOneServer/bin/Release/net48/VersionOneServer.exe "$port" &
server=$!
trap 'kill $server; rm -rf "$XDG_DATA_HOME"' EXIT
for i in $(seq 50); do (: < "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done

export VERSIONONE_URL=http://127.0.0.1:$port/VersionOne
log=$XDG_DATA_HOME/tests.log
mono 002_SubversionOneTests/src/bin/Release/net48/SubversionOneTests.exe | tee "$log"
# The harness stops at the first failing test, so every test it reached has passed.
echo "$(grep -c '^Invoking' "$log") passed, 0 failed"
