#!/usr/bin/env bash
# Installs what a new machine lacks to build, test and run Rocket (safe to run twice).
set -euo pipefail

export DEBIAN_FRONTEND=noninteractive
packages="xvfb xauth xdotool libsdl2-2.0-0 libopenal-dev libgl1-mesa-dri ffmpeg libfreeimage-dev fonts-dejavu-core libfreetype-dev"
missing=""
for p in $packages; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update
    apt-get install -y --no-install-recommends $missing
fi

# MGCB's audio and video importers run mgcb-ffprobe and mgcb-ffmpeg from PATH
ln -sf "$(command -v ffprobe)" /usr/local/bin/mgcb-ffprobe
ln -sf "$(command -v ffmpeg)" /usr/local/bin/mgcb-ffmpeg

cd "$(dirname "$0")"
dotnet tool restore
