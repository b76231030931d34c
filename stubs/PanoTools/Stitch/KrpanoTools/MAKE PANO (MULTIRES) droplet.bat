#!/bin/sh
# Stand-in for krpano's "MAKE PANO (MULTIRES) droplet.bat", for the project's runs and tests.
# Called with one image "<dir>\<name>.jpg"; writes <name>.xml, <name>.tiles/ and <name>.html beside
# it and prints "success" (or "error", exit 1). It runs PanoTools.exe from this folder or, when this
# sits in <base>/Stitch/KrpanoTools/, from <base>.
d=$(dirname "$0")
exe="$d/PanoTools.exe"; [ -f "$exe" ] || exe="$d/../../PanoTools.exe"
exec mono "$exe" multires "$@"
