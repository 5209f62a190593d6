#!/bin/bash
# Builds the site, serves a copy of src/ on a fresh database at 127.0.0.1:8090 and checks each job over HTTP.
cd "$(dirname "$0")"
dotnet build src -v q -nologo > /tmp/zendebex-build.log || { cat /tmp/zendebex-build.log; exit 1; }
T=$(mktemp -d) U=http://127.0.0.1:8090 pass=0 fail=0
cp -r src $T; rm -f $T/src/App_Data/Database1.db; printf GIF89a > $T/pic.gif
PORT=8090 ROOT=$T/src setsid ./start.sh > $T/log 2>&1 & P=$!
trap 'kill -- -$P; rm -rf $T' EXIT
for i in $(seq 90); do curl -sf $U/Account/Availability?u=x > /dev/null && break; sleep 2; done
check() { # a job's name, then a command that succeeds when the job works
    if eval "$2" > /dev/null 2>&1; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi
}
as() { local jar=$T/$1.jar; shift; curl -s -b $jar -c $jar "$@"; } # a request with a user's cookies
goes() { [ "$(as $1 -o /dev/null -w %{redirect_url} "${@:3}")" = $U$2 ]; } # as user $1, it redirects to $2
signin() { goes $1 $3 -d "username=$1&pwd=$2" $U/Account/validateSignin; }
upload() { as bob -F name=$1 -F category=wear -F price=$2 -F "file=@$T/pic.gif;filename=$1.gif" $U/Admin/confirmUpload; }
for u in ann bob cid dan; do as $u -F username=$u -F pwd=p -F code=c$u -F "file=@$T/pic.gif;filename=pic.gif" $U/Account/validateSignup > /dev/null; done
db() { sqlite3 $T/src/App_Data/Database1.db "$1"; }

check "sign up stores the account, a hashed password and its picture under a new name; no file or no image is refused" '[ $(db "select count(distinct path) from login where pwd <> '"'p'"' and path like '"'../Images/%.gif'"'") = 4 ] && [ $(ls $T/src/Images | wc -l) = 4 ] && goes eve /Account/signup -F username=eve -F pwd=p -F "file=@$T/pic.gif;filename=x.aspx" $U/Account/validateSignup && goes eve /Account/signin -F username=eve -F pwd=p $U/Account/validateSignup && [ $(db "select count(*) from login") = 4 ]'
check "Availability: true when taken, false when free" '[ "$(as x $U/Account/Availability?u=ann)$(as x $U/Account/Availability?u=nobody)" = truefalse ]'
check "sign in: a user, the admins Id 2 and 4, a wrong password" 'signin ann p /Account/Index && signin bob p /Admin/Index && signin dan p /Admin/Index && signin cid bad /Account/signin'
check "the profile shows the user; signed out it goes to sign in" 'as ann $U/Account/Index | grep "<h1>ann</h1>" && goes x /Account/signin $U/Account/Index'
check "the admin adds items; an empty name shows the error page" 'upload hat 5 | grep added && upload cap 7 && upload "" 9 | grep Error && [ $(as x $U/ | grep -c itemName=) = 2 ] && [ -f $T/src/Images/$(db "select substr(path, 11) from upload where price = 5") ]'
check "the home page lists the items" 'as x $U/ | grep "hat</td><td>wear</td><td>5</td>" && as x $U/ | grep "addToCart?itemName=cap"'
check "signed out, add to cart goes to sign in" 'goes x /Account/signin $U/Admin/addToCart?itemName=hat'
check "add to cart twice lists both with their total" 'as ann $U/Admin/addToCart?itemName=hat && as ann $U/Admin/addToCart?itemName=cap | tr -d "\n " | grep "hat</td><td>5.*cap</td><td>7.*Total:12"'
check "history lists what was added to the cart" 'as ann $U/Account/history | tr -d "\n " | grep "hat</td><td>wear.*cap</td><td>wear"'
check "checkout empties the cart" 'as ann $U/Admin/checkout | grep done && as ann $U/Admin/addToCart?itemName=cap | grep "Total: 7"'
check "forgot: the right code shows a new password, a wrong one 404" 'pw=$(as x -d "username=cid&code=ccid" $U/Account/forgot1 | sed -n "s/.*now \([0-9a-f]*\)\..*/\1/p") && signin cid $pw /Account/Index && signin cid 1234 /Account/signin && signin cid p /Account/signin && [ $(as x -o /dev/null -w %{http_code} -d "username=cid&code=bad" $U/Account/forgot1) = 404 ]'
check "log out ends the session" 'goes ann /Home/Index $U/Account/logout && goes ann /Account/signin $U/Account/Index'
check "a user who is no admin adds, deletes no item and deletes no user" 'signin ann p /Account/Index && goes ann /Account/signin -F name=cup -F price=1 -F "file=@$T/pic.gif" $U/Admin/confirmUpload && goes ann /Account/signin -d "name=hat&category=wear" $U/Admin/confirmDelete && goes ann /Account/signin $U/Account/confirmDeleteUser?username=cid && [ $(db "select count(*) from login")$(db "select count(*) from upload") = 42 ]'
check "the admin page shows the admin" 'as bob $U/Admin/Index | grep "Admin bob"'
check "the admin deletes an item" 'as bob -d "name=cap&category=wear" $U/Admin/confirmDelete | grep deleted && ! as x $U/ | grep itemName=cap'
check "the user list hides admins; deleting a user removes it" 'as bob $U/Account/deleteUser | grep "ann <a" && ! as bob $U/Account/deleteUser | grep -E "(bob|dan) <a" && goes bob /Admin/Index $U/Account/confirmDeleteUser?username=ann && ! as bob $U/Account/deleteUser | grep "ann <a"'
echo "$pass passed, $fail failed"
[ $fail = 0 ]
