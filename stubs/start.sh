#!/usr/bin/env bash
# Starts the built updater here with its stand-ins, all state kept in run/ (delete it to start over):
# the adapter's registry values that its installer writes on Windows (seeded once into a Mono registry),
# the payments server stand-in on 127.0.0.1:8517 serving a copy of stubs/data, and msiexec.exe's
# stand-in on PATH. The event log goes to run/eventlog, the updater's log to run/Updater.log.
set -u
cd "$(dirname "$0")/.."
run=$PWD/run
mkdir -p "$run"
export MONO_REGISTRY_PATH=$run/registry MONO_EVENTLOG_TYPE=local:$run/eventlog ProgramData=$run PATH=$PWD/stubs/bin:$PATH
[ -d "$run/data" ] || cp -r stubs/data "$run/data"
[ -d "$run/registry" ] || csharp -e '
  var key = @"HKEY_LOCAL_MACHINE\SOFTWARE\Mivolin\Terminal Adapter";
  Microsoft.Win32.Registry.SetValue(key, "UpdateServiceLoggingFileLocation", "%ProgramData%/Updater.log");
  Microsoft.Win32.Registry.SetValue(key, "IntegrationServerUrl", "https://integration.payments.example/terminal");
  Microsoft.Win32.Registry.SetValue(key, "Version", "2.0.0");'
python3 stubs/server.py 8517 "$run/data" &
server=$!
for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/8517) 2>/dev/null && break; sleep 0.1; done
(cd "$run" && mono ../src/bin/Debug/net48/Updater.exe)
code=$?
kill $server
echo "Updater exit code: $code"
exit $code
