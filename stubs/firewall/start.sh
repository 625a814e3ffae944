#!/bin/bash
# Starts the stand-in firewall, not the real device: Debian's OpenSSH sshd on 127.0.0.1:2222,
# user admin / fw-admin, whose PATH finds the stand-in commands (spcli, syslog, reboot), with a
# state folder seeded from data/. Run as root. A second start reuses the running one and keeps
# its state (stop.sh first for a fresh state).
set -e
here=$(cd "$(dirname "$0")" && pwd)
D=/tmp/fw-standin
id admin >/dev/null 2>&1 || useradd -m -s /bin/bash admin
echo admin:fw-admin | chpasswd
mkdir -p /data/securepoint && echo Cl0udBackup-2024 > /data/securepoint/backup.passwd
chgrp admin /data/securepoint/backup.passwd && chmod 640 /data/securepoint/backup.passwd
mkdir -p /tmp/fw-tool && cp --remove-destination "$here/fw-scrpt.sh" /tmp/fw-tool/ && chown -R admin /tmp/fw-tool
p=$(cat "$D/sshd.pid" 2>/dev/null) || true
if [ -n "$p" ] && [ "$(cat /proc/$p/comm 2>/dev/null)" = sshd ]; then
  cp --remove-destination "$here"/bin/* "$D/bin/"
else
  rm -rf "$D" && mkdir -p -m 755 "$D" /run/sshd
  # Copies, so that the login reaches them wherever the clone sits.
  cp -r "$here/bin" "$D/bin" && cp -r "$here/data" "$D/state" && chown -R admin "$D/state"
  ssh-keygen -q -t ed25519 -N '' -f "$D/host_key"
  cat > "$D/sshd_config" <<CFG
ListenAddress 127.0.0.1
Port 2222
HostKey $D/host_key
PidFile $D/sshd.pid
AllowUsers admin
PasswordAuthentication yes
KbdInteractiveAuthentication yes
UsePAM no
Subsystem sftp internal-sftp
SetEnv PATH=$D/bin:/usr/local/bin:/usr/bin:/bin FW_STATE=$D/state
CFG
  /usr/sbin/sshd -f "$D/sshd_config"
fi
chmod 755 "$D"/bin/*
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/2222) 2>/dev/null && break; sleep 0.2; done
(exec 3<>/dev/tcp/127.0.0.1/2222) 2>/dev/null || { echo "stand-in firewall did not start" >&2; exit 1; }
echo "Stand-in firewall: ssh -p 2222 admin@127.0.0.1, password fw-admin (host 127.0.0.1, port 2222, user admin)"
