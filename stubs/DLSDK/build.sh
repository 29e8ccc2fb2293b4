#!/usr/bin/env bash
# Builds the DLSDK.dll stand-in as libDLSDK.so into tests/bin, with its data file beside it.
set -euo pipefail
cd "$(dirname "$0")"
OUT=../../tests/bin
mkdir -p "$OUT"
g++ -shared -fPIC -O2 -o "$OUT/libDLSDK.so" DLSDK.cpp -ldl
cp DLSDK.dat "$OUT/"
