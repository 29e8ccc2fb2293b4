#!/usr/bin/env bash
# Builds the VIDraw stand-in as libVIDraw.so beside the tests, where Mono looks for "VIDraw".
set -euo pipefail
cd "$(dirname "$0")/../.."
mkdir -p tests/bin
g++ -shared -fPIC -O2 -o tests/bin/libVIDraw.so stubs/VIDraw/VIDraw.cpp -Wl,--no-as-needed -lc
