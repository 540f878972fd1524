#!/bin/bash
# End-to-end checks of the shop's jobs, driven over HTTP as a browser sends them, against a built copy of the
# site with a fresh database, served by start.sh on free loopback ports; stops only the server it started.
cd "$(dirname "$0")/.."
dotnet build src -nologo -v q -clp:ErrorsOnly || exit 1
T=$(mktemp -d)
cp -r src/bin src/Views src/App_Data src/Global.asax src/Web.config $T/
rm -f $T/App_Data/Database1.sqlite && mkdir $T/images
port() { local p; while p=$((20000 + RANDOM % 20000)); (: < /dev/tcp/127.0.0.1/$p) 2>/dev/null; do :; done; echo $p; }
export PORT=$(port) FCGI_PORT=$(port) SITE=$T
./start.sh > $T/server.log 2>&1 & SERVER=$!
trap 'kill $SERVER; wait $SERVER; rm -rf $T' EXIT
U=http://127.0.0.1:$PORT DB=$T/App_Data/Database1.sqlite PASSED=0 FAILED=0
for i in $(seq 120); do [ "$(curl -s -o /dev/null -w '%{http_code}' $U/)" = 200 ] && break; sleep 1; done

ok() { if eval "$2"; then PASSED=$((PASSED+1)); else FAILED=$((FAILED+1)); echo "FAIL: $1"; fi; }
sql() { sqlite3 $DB "$1"; }
# get JAR PATH: the page, with the cookies of the browser JAR; go JAR PATH [curl args]: where it redirects to
get() { curl -s -b $T/$1 -c $T/$1 "$U/$2"; }
go() { curl -s -o /dev/null -w '%{redirect_url}' -b $T/$1 -c $T/$1 "${@:3}" "$U/$2" | sed "s|^$U||"; }
token() { get $1 $2 | grep -m1 -o 'Token" type="hidden" value="[^"]*' | sed 's/.*"//'; }
signup() { go $1 User/Create -F __RequestVerificationToken=$(token $1 User/Signup) -F Username=$2 -F Password=$3 "${@:4}"; }
signin() { go $1 User/CheckUserNamePassword -d __RequestVerificationToken=$(token $1 User/Signin) -d Username=$2 -d Password=$3; }
NOFILE='Picture=@/dev/null;filename=;type=application/octet-stream'
pic() { sql "SELECT Picture FROM Users WHERE Username = '$1'"; }
mkdir $T/d; printf 'one' > $T/ann.png; printf 'bee' > $T/d/ann.png; printf 'text' > $T/notes.txt; printf 'two' > $T/tv.png; printf 'new' > $T/tv2.png
sql "INSERT INTO Products (Name, Category, Price, Picture) VALUES ('Phone X', 'phones', 300, 'p.png'), ('Laptop Pro', 'laptops', 900, 'l.png')"
signup r root rootpw -F "$NOFILE" > /dev/null; sql "UPDATE Users SET AccType = 'Admin' WHERE Username = 'root'"

ok "landing page links" '[[ $(get a "") == *"/User/Signin"*"/User/Signup"* ]]'
ok "signed out Home_Page goes to Index" '[ "$(go a Home/Home_Page)" = / ]'
ok "free name" '[ "$(get a "User/CheckUserName?UserName=ann")" = false ]'
ok "sign up" '[ "$(signup a ann pw1 -F Picture=@$T/ann.png)" = /Home/Home_Page ] && [ "$(sql "SELECT AccType, Password = '\''pw1'\'' FROM Users WHERE Username = '\''ann'\''")" = "User|0" ] && cmp -s $T/ann.png $T/images/$(pic ann)'
ok "sign up with a picture of a taken name or not a picture" '[ "$(signup b bea pw -F Picture=@$T/notes.txt)" = /User/Signup ] && [ "$(signup b bea pw -F Picture=@$T/d/ann.png)" = /Home/Home_Page ] && cmp -s $T/ann.png $T/images/$(pic ann) && cmp -s $T/d/ann.png $T/images/$(pic bea)'
ok "taken name" '[ "$(get a "User/CheckUserName?UserName=ann")" = true ]'
ok "sign up again" '[ "$(signup b ann pw2 -F "$NOFILE")" = /User/Signup ] && [ $(sql "SELECT COUNT(*) FROM Users WHERE Username = '\''ann'\''") = 1 ]'
ok "sign up without name" '[ "$(signup b "" pw2)" = /User/Signup ]'
ok "sign in as user" '[ "$(signin a ann pw1)" = /Home/Home_Page ]'
ok "sign in as admin" '[ "$(signin r root rootpw)" = /Admin/Home_Page ]'
ok "wrong password" '[ "$(signin b ann nope)" = /User/Signin ]'
ok "unknown name" '[ "$(signin b bob pw1)" = /User/Signin ]'
ok "products listed" '[[ $(get a Home/Home_Page) == *"Phone X, phones, 300"*"Laptop Pro, laptops, 900"* ]]'
ok "product page" '[[ $(get a "Product/shop_item?item_id=2") == *"Laptop Pro, laptops, 900"* ]] && [ "$(go b "Product/shop_item?item_id=2")" = / ]'
ok "search by category" 'R=$(get a "Product/SearchResult?category=phones"); [[ $R == *"Phone X"* && $R != *Laptop* ]]'
ok "search by name" '[ "$(get a "Product/SearchBar?searchtext=top")" = "[{\"Id\":2,\"Name\":\"Laptop Pro\",\"Category\":\"laptops\",\"Price\":900,\"Picture\":\"l.png\"}]" ]'
go a "Product/Add_to_cart?item_id=1" > /dev/null; go a "Product/Add_to_cart?item_id=2" > /dev/null
ok "cart" '[[ $(get a Product/Cart) == *"Phone X"*"Laptop Pro"*"Total: 1200"* && $(get b Product/Cart) == *"Total: 0"* ]]'
ok "logout" '[ "$(go a Product/Logout)" = / ] && [ "$(go a Home/Home_Page)" = / ] && [[ $(get a Product/Cart) == *"Total: 0"* ]]'
signin a ann pw1 > /dev/null
ok "profile" '[[ $(get a User/Edit) == *"value=\"ann\""* ]] && [ "$(go a User/SaveChanges -d Username=ann -d Password=pw9)" = /Home/Home_Page ] && [ "$(signin c ann pw9)" = /Home/Home_Page ] && [ "$(signin b ann pw1)" = /User/Signin ]'
ok "static pages" '[ "$(for p in About Services Contact thankyou; do curl -s -o /dev/null -w "%{http_code} " $U/Home/$p; done)" = "200 200 200 200 " ]'

ok "admin page" '[[ $(get r Admin/Home_Page) == *Add_Admin*Add_Product*Edit_Products*Logout* ]] && [ "$(go a Admin/Add_Admin)" = /User/Signin ]'
admin() { go r Admin/Create -F __RequestVerificationToken=$(token r Admin/Add_Admin) -F Username=$1 -F Password=$2 -F "$NOFILE"; }
ok "add admin" '[ "$(admin boss bosspw)" = /Admin/Home_Page ] && [ "$(sql "SELECT AccType FROM Users WHERE Username = '\''boss'\''")" = Admin ] && [ "$(signin c boss bosspw)" = /Admin/Home_Page ]'
ok "add taken admin" '[ "$(admin boss x)" = /Admin/Add_Admin ] && [ $(sql "SELECT COUNT(*) FROM Users") = 4 ]'
product() { go r Admin/New_Product_Add -F __RequestVerificationToken=$(token r Admin/Add_Product) -F Name=TV -F Category=tvs -F Price=$1 -F Picture=@$T/tv.png; }
ok "add product" '[ "$(product 500)" = /Admin/Home_Page ] && P=$(sql "SELECT Picture FROM Products WHERE Id = 3") && cmp -s $T/tv.png $T/images/$P && [[ $(get a Home/Home_Page) == *"TV, tvs, 500"* && $(get r Admin/Edit_Products) == *DeleteProduct/3*"TV, tvs, 500"*ModifyProduct/3* ]]'
ok "add product without price" '[ "$(product "")" = /Admin/Add_Product ] && [ $(sql "SELECT COUNT(*) FROM Products") = 3 ]'
modify() { go r Admin/Modify_Prod_DB -F __RequestVerificationToken=$(token r Admin/ModifyProduct/3) -F Id=3 -F Name=TV4K -F Category=tvs -F Price=700 -F "$1"; }
ok "modify product" '[[ $(get r Admin/ModifyProduct/3) == *"value=\"TV\""* ]] && [ "$(modify "$NOFILE")" = /Admin/Home_Page ] && [ "$(sql "SELECT Name, Price, Picture FROM Products WHERE Id = 3")" = "TV4K|700|$P" ]'
ok "modify picture" 'modify Picture=@$T/tv2.png > /dev/null; Q=$(sql "SELECT Picture FROM Products WHERE Id = 3"); [ $Q != $P ] && cmp -s $T/tv2.png $T/images/$Q'
ok "delete product" '[ "$(go r Admin/DeleteProduct/3 -d __RequestVerificationToken=$(token r Admin/Edit_Products))" = /Admin/Home_Page ] && [ $(sql "SELECT COUNT(*) FROM Products WHERE Id = 3") = 0 ]'

echo "$PASSED passed, $FAILED failed"
[ $FAILED = 0 ]
