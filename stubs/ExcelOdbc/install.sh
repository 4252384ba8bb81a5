#!/bin/sh
# Stand-in for the Excel ODBC driver: builds libexcelodbc.so here and registers it with unixODBC
# as "Microsoft Excel Driver (*.xls)". Safe to run again. Needs gcc, unixodbc-dev and odbcinst.
set -e
d=$(cd "$(dirname "$0")" && pwd)
n="Microsoft Excel Driver (*.xls)"
gcc -shared -fPIC -O2 -Wall -o "$d/libexcelodbc.so" "$d/excelodbc.c"
t=$(mktemp)
printf '[%s]\nDescription=Excel sheet stand-in (tab-separated text)\nDriver=%s\n' "$n" "$d/libexcelodbc.so" > "$t"
odbcinst -u -d -n "$n" > /dev/null 2>&1 || true
odbcinst -i -d -f "$t" > /dev/null
rm -f "$t"
