#!/usr/bin/env bash
# Starts TrigLevelling under Mono with the simulated instruments and the serial-device stand-ins.
# Builds if needed, prepares the program's output folder (its working folder) and runs the program there.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
dotnet build -nologo -v q "$root/002_TrigLevelling/TrigLevelling.csproj"
cd "$root/002_TrigLevelling/bin/Debug"

# Under Mono each Windows path of Properties/Resources is one literal file name in the working folder.
[ -e 'C:\TrigLevelling\Init_Original.txt' ] || cp Init.txt 'C:\TrigLevelling\Init_Original.txt'
[ -e 'C:\TrigLevelling\Init.txt' ] || cp Init.txt 'C:\TrigLevelling\Init.txt'
[ -e 'C:\TrigLevelling\DB\geo_ref.sqlite' ] || sqlite3 'C:\TrigLevelling\DB\geo_ref.sqlite' < geo_ref.sql

# The thermometer and the GPS receiver on the ports the settings name (Mono opens "COM3" as a path).
setting() { sed -n "s/^$1=\([0-9]*\).*/\1/p" 'C:\TrigLevelling\Init.txt'; }
gcc -shared -fPIC -o modemlines.so "$root/stubs/serial/modemlines.c" -ldl
python3 "$root/stubs/serial/serialdevice.py" thermometer "COM$(setting portTermometer)" "${TEMPERATURE:-21.3}" &
python3 "$root/stubs/serial/serialdevice.py" gps "COM$(setting gpsPort)" "${GPS_LATITUDE:-55.6761}" "${GPS_LONGITUDE:-12.5683}" &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
sleep 1

run=()
[ -n "${DISPLAY:-}" ] || run=(xvfb-run -a)
LD_PRELOAD="$PWD/modemlines.so" ALSA_CONFIG_PATH=/usr/share/alsa/alsa.conf:"$root/stubs/sound/asound.conf" "${run[@]}" mono TrigLevelling.exe
