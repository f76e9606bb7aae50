#!/usr/bin/env bash
# Builds the POSDLL_W32 stand-in into the POS's embedded resource: a 32-bit Windows DLL that needs only Windows' own DLLs.
set -euo pipefail
cd "$(dirname "$0")"
i686-w64-mingw32-gcc -shared -static-libgcc -O2 -s -Wl,--no-insert-timestamp -o ../../002_Veldevel/src/Resources/POSDLL_W32_prod.dll POSDLL_W32.c
