#!/usr/bin/env bash
# Builds the EvAPI stand-in (libEvAPI.so) and puts it, with its evapi-recorder.txt, beside the tests'
# assemblies in tests/bin/, where Mono looks for the library that UserEvAPI imports as "EvAPI".
set -euo pipefail
cd "$(dirname "$0")"
out=../../tests/bin
mkdir -p "$out"
gcc -shared -fPIC -O2 -Wall -o "$out/libEvAPI.so" evapi.c
cp evapi-recorder.txt "$out/evapi-recorder.txt"
