#!/bin/bash
# The test command: runs the tests with RabbitMQ, which it starts, and stops after, unless one
# already answers.
set -e
cd "$(dirname "$0")/.."
if ! rabbitmq-diagnostics -q ping >/dev/null 2>&1; then
    rabbitmq-server -detached
    trap 'rabbitmqctl -q stop >/dev/null 2>&1 || true' EXIT
    for i in $(seq 60); do rabbitmq-diagnostics -q ping >/dev/null 2>&1 && break; sleep 1; done
fi
dotnet test PelbeRexAdminApi.slnx
