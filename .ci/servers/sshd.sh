#!/usr/bin/env bash
# OpenSSH server on 127.0.0.1:2222 for the SSH tunnel tests: user sshtest / password sshtest, port forwarding on.
set -euo pipefail
if ! command -v sshd >/dev/null 2>&1 && [ ! -x /usr/sbin/sshd ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq openssh-server >/dev/null
fi
id sshtest >/dev/null 2>&1 || { useradd -m -s /bin/sh sshtest; echo 'sshtest:sshtest' | chpasswd; }
mkdir -p /run/sshd
[ -f /etc/ssh/ssh_host_rsa_key ] || ssh-keygen -A >/dev/null
if ! (exec 3<>/dev/tcp/127.0.0.1/2222) 2>/dev/null; then
  /usr/sbin/sshd -p 2222 -o ListenAddress=127.0.0.1 -o PasswordAuthentication=yes \
    -o KbdInteractiveAuthentication=yes -o AllowTcpForwarding=yes -o UsePAM=no -o PidFile=/run/sshd-test.pid
fi
