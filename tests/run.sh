#!/usr/bin/env bash
# Starts the site on tests/Manager.sql and checks each job of Default.aspx over HTTP.
cd "$(dirname "$0")/.."
bash run.sh tests/Manager.sql > /tmp/manager-site.log 2>&1 & site=$!
trap 'kill $site; wait' EXIT
U=http://127.0.0.1:8080/Default.aspx
curl -sf -o /dev/null --retry 120 --retry-all-errors --retry-delay 1 "$U?mg_level=5" || { cat /tmp/manager-site.log; exit 1; }
pass=0 fail=0
check() { # NAME EXPECTED ACTUAL
    if [ "$2" = "$3" ]; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL $1: expected '$2', got '$3'"; fi
}
# The mg_sid of each listed row
sids() { sed -n 's|^\s*<td>\([0-9]*\)</td><td>.*|\1|p' <<< "$1" | xargs; }
list() { sids "$(curl -s "$U?mg_level=$1")"; }
field() { sed -n "s|.*id=\"$1\" value=\"\([^\"]*\)\".*|\1|p" <<< "$page"; }
# Posts back a GridView event (Sort$…, Page$…) from $page
post() {
    curl -s "$U?mg_level=5" --data-urlencode __EVENTTARGET=gvManager --data-urlencode "__EVENTARGUMENT=$1" \
        --data-urlencode "__VIEWSTATE=$(field __VIEWSTATE)" --data-urlencode "__EVENTVALIDATION=$(field __EVENTVALIDATION)"
}

first=$(curl -s "$U?mg_level=5")
check "list: first page below level 5" "1 2 3 4 5" "$(sids "$first")"
check "level rule: below 4 or more" "1 3" "$(list '4&mg_unit=Sales')"
check "level rule: exactly under 4" "3 4" "$(list 3)"
check "filter: mg_sid" "4" "$(list '5&mg_sid=4')"
check "filter: mg_name" "3 8" "$(list '5&mg_name=an')"
check "filter: mg_id" "6" "$(list '5&mg_id=06')"
check "filter: mg_unit, btime and etime inclusive" "4 5" "$(list '5&mg_unit=IT&btime=2026-04-20%2012:00:00&etime=2026/05/25%2013:00:00')"
check "filter: blank and unparsable add nothing" "1 2 3 4 5" "$(list '5&mg_sid=x&mg_name=%20&btime=never')"
check "filter: CleanSQL drops a quote" "7" "$(list "5&mg_name=Eve'")"
check "non-numeric mg_level is an error" "500" "$(curl -s -o /dev/null -w '%{http_code}' "$U?mg_level=high")"

page=$first; page=$(post 'Sort$mg_name')
check "sort: by name" "4 6 2 8 7" "$(sids "$page")"
page=$(post 'Sort$mg_name')
check "sort: second click reverses" "5 1 9 3 7" "$(sids "$page")"
check "page: pager counts two pages" "Page\$2" "$(grep -o 'Page\$[0-9]*' <<< "$first" | xargs)"
page=$first
check "page: Page\$2 lists the next rows" "6 7 8 9" "$(sids "$(post 'Page$2')")"

echo "$pass passed, $fail failed"
[ "$fail" = 0 ]
