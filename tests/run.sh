#!/usr/bin/env bash
# Builds and runs every test. Starts the ActiveMQ broker of MG.Core/broker when none listens on
# 127.0.0.1:61616, and stops it afterwards. Arguments go to dotnet test.
set -eu
cd "$(dirname "$0")/.."
port_open() { (exec 3<>/dev/tcp/127.0.0.1/61616) 2>/dev/null; }
if ! port_open; then
    base=$(mktemp -d)
    java -Dactivemq.home=/usr/share/activemq -Dactivemq.base="$base" -Dactivemq.data="$base/data" \
        -jar /usr/share/activemq/bin/activemq.jar start "xbean:file:$PWD/MG.Core/broker/activemq.xml" >"$base/broker.log" 2>&1 &
    broker=$!
    trap 'kill $broker; wait $broker 2>/dev/null || true' EXIT
    for _ in $(seq 120); do port_open && break; sleep 0.5; done
    port_open || { cat "$base/broker.log"; exit 1; }
fi
dotnet test BackEnd.slnx "$@"
