#!/bin/sh
# Builds the stand-ins into stubs/bin: the serial preload library (gcc), the simulated instrument
# Instrument.exe and the NI-488.2 stand-in NationalInstruments.NI4882.dll (dotnet build).
set -e
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -o bin/libserialpreload.so serialpreload.c -ldl
dotnet build Instrument/Instrument.csproj -nologo -v q
dotnet build NI4882/NationalInstruments.NI4882.csproj -nologo -v q
