#!/usr/bin/env bash
# Builds the solution and runs the xunit tests.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Wellevia.sln -c Release
dotnet test Wellevia.sln -c Release --no-build
