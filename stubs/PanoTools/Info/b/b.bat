#!/bin/sh
# Stand-in for the cube tool Info\b\b.bat (equirectangular panorama -> six cube faces), for the
# project's runs and tests. Called as  b.bat " <dir>\<name>.jpg"  (a shebang script named .bat runs
# under Mono's Process.Start); writes <name>_u/_d/_b/_f/_l/_r.jpg beside the image. It runs
# PanoTools.exe from this folder or, when this sits in <base>/Info/b/, from <base>.
d=$(dirname "$0")
exe="$d/PanoTools.exe"; [ -f "$exe" ] || exe="$d/../../PanoTools.exe"
exec mono "$exe" cube "$@"
