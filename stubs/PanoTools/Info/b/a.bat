#!/bin/sh
# Stand-in for the cube tool Info\b\a.bat (six cube faces -> equirectangular panorama), for the
# project's runs and tests. Called with six face files ( <dir>\<name>_b.jpg ... _d _f _l _r _u; a
# face is known by its _x suffix); writes <name>_sphere.jpg beside the first. It runs PanoTools.exe
# from this folder or, when this sits in <base>/Info/b/, from <base>.
d=$(dirname "$0")
exe="$d/PanoTools.exe"; [ -f "$exe" ] || exe="$d/../../PanoTools.exe"
exec mono "$exe" sphere "$@"
