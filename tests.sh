#!/bin/bash
# Builds the site, serves a copy of src/ on a fresh database at 127.0.0.1:8090 and checks each job over HTTP.
cd "$(dirname "$0")"
dotnet build src -v q -nologo > /tmp/zendebex-build.log || { cat /tmp/zendebex-build.log; exit 1; }
T=$(mktemp -d) U=http://127.0.0.1:8090 pass=0 fail=0
cp -r src $T; rm -f $T/src/App_Data/Database1.db
PORT=8090 ROOT=$T/src setsid ./start.sh > $T/log 2>&1 & P=$!
trap 'kill -- -$P; rm -rf $T' EXIT
for i in $(seq 90); do curl -sf $U/Account/Availability?u=x > /dev/null && break; sleep 2; done
check() { # a job's name, then a command that succeeds when the job works
    if eval "$2" > /dev/null 2>&1; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi
}
check "Availability of a free name" '[ "$(curl -s $U/Account/Availability?u=nobody)" = false ]'
echo "$pass passed, $fail failed"
[ $fail = 0 ]
