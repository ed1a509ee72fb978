#!/usr/bin/env bash
# Builds the CGCAPIDLL64.dll stand-in as libCGCAPIDLL64.so next to this script; put this folder on LD_LIBRARY_PATH.
set -eu
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o libCGCAPIDLL64.so CGCAPI.c
