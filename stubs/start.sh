#!/usr/bin/env bash
# Starts astroGodzilla on a machine without the observatory: builds it, starts the PHD2 stand-in,
# points the program's tune.ini at the stand-ins in stubs/, and runs the program (under xvfb-run
# when there is no display). The PHD2 stand-in stops when the program ends.
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
out="$root/001_astroGodzilla/bin/Debug/net48"
dotnet build "$root/001_astroGodzilla/astroGodzilla.csproj" -v q -nologo
port=$(sed -n '/^\[phd\]/,/^\[/s/^port *= *//p' "$out/tune.ini")
mkdir -p "$out/ASTRO" "$root/stubs/cygwin/tmp" "$out/temp"
sed -i -e "s|^cygwin *=.*|cygwin = $root/stubs/cygwin/|" -e "s|^path *=.*|path = $out/ASTRO/|" "$out/tune.ini"
python3 "$root/stubs/phd2.py" --port "${port:-4400}" &
phd=$!
trap 'kill $phd 2>/dev/null' EXIT
export PATH="$root/stubs/bin:$PATH" TEMP="$out/temp" MONO_IOMAP=all
cd "$out"
if [ -n "${DISPLAY:-}" ]; then mono astroGodzilla.exe; else xvfb-run -a mono astroGodzilla.exe; fi
