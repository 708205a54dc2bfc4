#!/usr/bin/env bash
# Installs what is missing, builds, starts the S3 stand-in, runs the tests under Mono, stops the
# stand-in. Exits non-zero when the build or a test fails.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete
fi
(cd stubs/s3server && npm ci --no-audit --no-fund)
dotnet build CaoProv.Amazon.AWSS3.slnx

export S3_PORT=${S3_PORT:-4568} S3_BUCKET=${S3_BUCKET:-test-bucket}
data=$(mktemp -d)
node stubs/s3server/server.js "$S3_PORT" "$data" "$S3_BUCKET" &
server=$!
trap 'kill $server; rm -rf "$data"' EXIT
for _ in $(seq 50); do
  (exec 3<>"/dev/tcp/127.0.0.1/$S3_PORT") 2>/dev/null && break
  sleep 0.2
done

runner=$(dotnet nuget locals global-packages --list | sed 's/^[^:]*: *//')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
MONO_IOMAP=all mono "$runner" tests/CaoProv.Amazon.AWSS3.Tests/bin/Debug/net48/CaoProv.Amazon.AWSS3.Tests.dll -noappdomain
