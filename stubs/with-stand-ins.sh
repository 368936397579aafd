#!/usr/bin/env bash
# Runs COMMAND with the stand-in for the outside message services up (gateways.py): makes a
# CA and a certificate for the https hosts in a new temporary folder, has Mono trust that CA
# for this run only, starts the stand-in on a free port, runs COMMAND under xvfb-run with the
# proxy variables at that port and GATEWAYS_LOG at the stand-in's log, stops the stand-in and
# exits with COMMAND's code. It changes nothing outside its folder, where the log stays.
# Usage: stubs/with-stand-ins.sh COMMAND...
set -e
here=$(cd "$(dirname "$0")" && pwd)
dir=$(mktemp -d)
openssl req -x509 -newkey rsa:2048 -nodes -days 2 -subj "/CN=FenveRen stand-in CA" \
  -keyout "$dir/ca.key" -out "$dir/ca.crt" 2>/dev/null
openssl req -newkey rsa:2048 -nodes -subj "/CN=FenveRen stand-in" \
  -keyout "$dir/host.key" -out "$dir/host.csr" 2>/dev/null
printf 'subjectAltName=DNS:api.textmebot.com,DNS:mshastra.com,DNS:www.mora-sa.com,DNS:www.gateway-portal.example,DNS:www.sms-provider.example\n' > "$dir/host.ext"
openssl x509 -req -days 2 -in "$dir/host.csr" -CA "$dir/ca.crt" -CAkey "$dir/ca.key" -CAcreateserial \
  -extfile "$dir/host.ext" -out "$dir/host.crt" 2>/dev/null
export XDG_CONFIG_HOME="$dir/config"
cert-sync --user --quiet "$dir/ca.crt" >/dev/null
python3 "$here/gateways.py" "$dir/port" "$dir/host.crt" "$dir/host.key" "$here/accounts.json" > "$dir/gateways.log" 2>&1 &
pid=$!
for _ in $(seq 100); do [ -s "$dir/port" ] && break; sleep 0.1; done
port=$(cat "$dir/port")
set +e
GATEWAYS_LOG="$dir/gateways.log" http_proxy="http://127.0.0.1:$port" https_proxy="http://127.0.0.1:$port" no_proxy="localhost,127.0.0.1" \
  xvfb-run -a "$@"
code=$?
kill "$pid"
echo "with-stand-ins.sh: the stand-in's log is $dir/gateways.log" >&2
exit $code
