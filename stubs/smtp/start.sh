#!/bin/bash
# Starts the stand-in SMTP server for the order e-mail (smtp_stub.py) on 127.0.0.1:2525, for tests on this machine.
# Idempotent: installs python3-aiosmtpd/openssl if missing, makes and trusts a self-signed certificate for localhost once,
# starts the server unless 2525 already listens, waits until it accepts. Messages: /tmp/geymir-smtp/*.eml, log /tmp/geymir-smtp.log.
set -e
cd "$(dirname "$0")"
if ! /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || ! command -v openssl >/dev/null; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq python3-aiosmtpd openssl ca-certificates >/dev/null
fi
D=/etc/geymir-smtp
if [ ! -s $D/cert.pem ]; then
  mkdir -p $D
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
    -addext subjectAltName=DNS:localhost,IP:127.0.0.1 -keyout $D/key.pem -out $D/cert.pem 2>/dev/null
fi
if ! cmp -s $D/cert.pem /usr/local/share/ca-certificates/geymir-smtp.crt; then
  cp $D/cert.pem /usr/local/share/ca-certificates/geymir-smtp.crt && update-ca-certificates >/dev/null 2>&1
fi
up() { (exec 3<>/dev/tcp/127.0.0.1/2525) 2>/dev/null; }
if ! up; then
  nohup /usr/bin/python3 smtp_stub.py >>/tmp/geymir-smtp.log 2>&1 &
  for i in $(seq 50); do up && break; sleep 0.2; done
fi
up || { echo "SMTP stand-in did not start, see /tmp/geymir-smtp.log" >&2; exit 1; }
