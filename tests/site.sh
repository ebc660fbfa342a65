#!/bin/bash
# End-to-end tests: starts the site as `make run` does and uses it with curl as a browser would.
set -m
make -s run > /tmp/site.log 2>&1 &
trap "kill -- -$!" EXIT
B=http://127.0.0.1:8080
PAGE="app_frame_changepassword.aspx?mn=changepassword&pgs_id=settings"
jar=$(mktemp)
for i in $(seq 90); do curl -sf -o /dev/null $B/login.aspx && break; sleep 1; done

fetch() { page=$(curl -sL -b $jar -c $jar -w '\n%{url_effective}' "$@"); url=${page##*$'\n'}; }
hidden() { grep -o "id=\"$1\" value=\"[^\"]*" <<< "$page" | sed 's/.*"//'; }
post() { fetch "$url" --data-urlencode __VIEWSTATE=$(hidden __VIEWSTATE) --data-urlencode __EVENTVALIDATION=$(hidden __EVENTVALIDATION) -d "$1"; }
signin() { rm -f $jar; fetch "$B/$PAGE"; post "txtCompany=acme&txtUserId=$1&txtPassword=$2&btnLogin=1"; }
change() { post "txtOldPassword=$1&txtNewPassword=$2&txtConfirmPassword=$3&ddHintQstn=q2&txtAnswer=Paris&btnChangePassword=1"; }
has() { [[ $page == *"$1"* ]]; }

test_session_and_signin() {
    signin admin wrong
    [[ $url == "$B/login.aspx?ReturnUrl="* ]] && has "Wrong company, user or password." || return 1
    post "txtCompany=acme&txtUserId=admin&txtPassword=secret1&btnLogin=1"
    [[ $url == "$B/$PAGE" ]]
}
test_open_page() {
    signin admin secret1
    has "First pet?" && has 'src="Images/changepassword.gif"' || return 1
    fetch "$B/app_frame_changepassword.aspx?pgs_id=settings"; has "First pet?" || return 1
    fetch "$B/app_frame_changepassword.aspx?mn=changepassword&pgs_id=none"
    has "Images/defaulticon.gif"
}
test_menu_access() {
    signin guest secret2
    has "You do not have sufficient access permission." && ! has txtOldPassword
}
test_validate_rules() {
    signin admin secret1
    change secret1 newpass1 newpass2; has "Confirmation Password doesn't match" || return 1
    change secret1 secret1 secret1; has "Current password and New password is same." || return 1
    change secret1 short short; has "Password should be of 6 to 10 characters." || return 1
    signin admin secret1; [[ $url == "$B/$PAGE" ]]
}
test_change_password() {
    signin admin secret1; change secret1 newpass1 newpass1; has "Password changed successfully." || return 1
    signin admin secret1; has "Wrong company" || return 1
    signin admin newpass1; change secret1 other123 other123; has "Current Password is specified wrong."
}

passed=0; failed=0
for t in test_session_and_signin test_open_page test_menu_access test_validate_rules test_change_password; do
    if $t; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL $t"; fi
done
echo "$passed passed, $failed failed"
[ $failed = 0 ]
