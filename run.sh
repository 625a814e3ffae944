#!/usr/bin/env bash
# Build, test and start the parts of FW-SCRPT. Run from the repository's root; see README.md.
set -u
cd "$(dirname "$0")"
ROOT=$(pwd)
OUT=001_FWScript/bin/Debug/net48
RUNNER=$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
export MONO_IOMAP=all PATH="$ROOT/stubs/bin:$PATH"

setup() {
    if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || [ ! -x /usr/sbin/sshd ]; then
        apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth openssh-server || exit 1
    fi
}

build() {
    dotnet build FW-SCRPT.slnx -nologo -v q || { echo "build failed"; return 1; }
}

firewall_start() { bash stubs/firewall/start.sh || exit 1; }
firewall_stop() { bash stubs/firewall/stop.sh; }

# Runs a mono program on the current display, or under xvfb-run when there is none.
on_display() {
    if [ -n "${DISPLAY:-}" ]; then "$@"; else SP_EXAMPLE_HEADLESS=1 xvfb-run -a "$@"; fi
}

case "${1:-}" in
test)
    setup
    build || { echo "0 passed, 1 failed"; exit 1; }
    firewall_start
    log=$(mktemp)
    xvfb-run -a mono "$RUNNER" tests/bin/Debug/net48/Tests.dll -parallel none -noshadow 2>&1 | tee "$log"
    firewall_stop
    summary=$(grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$log" | tail -1)
    rm -f "$log"
    read -r total errors failed skipped <<<"$(echo "$summary" | tr -cd '0-9 ' | xargs)"
    [ -n "${total:-}" ] || { echo "0 passed, 1 failed"; exit 1; }
    failed=$((failed + errors))
    echo "$((total - failed - skipped)) passed, $failed failed"
    [ "$failed" -eq 0 ]
    ;;
firewall)
    setup
    firewall_start
    trap firewall_stop EXIT
    echo "Stand-in firewall is running; Ctrl+C stops it."
    while true; do sleep 3600; done
    ;;
example)
    shift
    setup
    build || exit 1
    firewall_start
    on_display mono examples/SpExample/bin/Debug/net48/SpExample.exe "$@"
    ;;
wizard)
    setup
    build || exit 1
    firewall_start
    cd "$OUT" && on_display mono FW-SCRPT.exe
    ;;
updater)
    setup
    build || exit 1
    cd "$OUT" && mono UpdaterFwTool.exe
    ;;
*)
    echo "Usage: ./run.sh test | firewall | example QUERY [PATH|COMMAND] | wizard | updater"
    exit 2
    ;;
esac
