#!/usr/bin/env bash
# Builds TPREdit and its tests, then runs the tests under Mono (under Xvfb, since forms are made).
set -eo pipefail
cd "$(dirname "$0")"
dotnet build tests/TPREdit.Tests/TPREdit.Tests.csproj -nologo -v q
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
export MONO_IOMAP=all
xvfb-run -a mono "$runner" tests/TPREdit.Tests/bin/Debug/net48/TPREdit.Tests.dll -noshadow -parallel none "$@"
