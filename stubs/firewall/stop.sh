#!/bin/bash
# Stops the stand-in firewall (the sshd that stubs/firewall/start.sh started) by its pid file.
p=$(cat /tmp/fw-standin/sshd.pid 2>/dev/null) || exit 0
[ "$(cat /proc/$p/comm 2>/dev/null)" = sshd ] && kill "$p" && while kill -0 "$p" 2>/dev/null; do sleep 0.1; done
rm -f /tmp/fw-standin/sshd.pid
