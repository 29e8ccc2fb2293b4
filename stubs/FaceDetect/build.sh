#!/usr/bin/env bash
# Builds the eye-detector stand-in (libLib_PointDetect.so) beside the tests' assemblies in
# tests/bin/, where Mono looks for the library that 036 imports as "Lib_PointDetect.dll".
set -euo pipefail
cd "$(dirname "$0")"
out=../../tests/bin
mkdir -p "$out"
gcc -shared -fPIC -O2 -Wall -std=c99 -o "$out/libLib_PointDetect.so" pointdetect.c
