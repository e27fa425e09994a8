#!/usr/bin/env bash
# Lays the built ESRIRegAsm stand-in in the current folder where IxnoVia.exe looks for it under Mono:
# File.Exists reads 'C:\Program Files\...\ESRIRegAsm.exe' as one file name, Process.Start as folders.
set -e
built="$(cd "$(dirname "$0")" && pwd)/bin/Debug/net48/ESRIRegAsm.exe"
install -m 755 "$built" 'C:\Program Files\Common Files\ArcGIS\bin\ESRIRegAsm.exe'
install -D -m 755 "$built" 'C:/Program Files/Common Files/ArcGIS/bin/ESRIRegAsm.exe'
