#!/usr/bin/env bash
# Starts the site on this machine: installs what it needs, builds, prepares the database and its connection settings,
# then starts fastcgi-mono-server4 and nginx on 127.0.0.1.
# Settings: RENTARA_PORT (nginx, default 8080), RENTARA_FCGI_PORT (default 9000), RENTARA_DB (default rentara;
# created from database/schema.sql when it does not exist), RENTARA_ADMIN_PASSWORD (the sign-in account admin's
# password when .run/htpasswd is made, default admin).
set -euo pipefail
cd "$(dirname "$0")"
top=$(pwd)
port=${RENTARA_PORT:-8080}
fcgi=${RENTARA_FCGI_PORT:-9000}
db=${RENTARA_DB:-rentara}
run=$top/.run
conn="Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=$db;Uid=rentara;Pwd=rentara;"

bash scripts/install.sh
dotnet build Enterprise.csproj -nologo -v q
dotnet build stubs/WindowsAuthentication/WindowsAuthentication.csproj -nologo -v q
mkdir -p site/bin site/App_Data "$run" site/HelpTexts/Images/HelpTexts site/Storage/Users login/bin
cp bin/Debug/net48/*.dll site/bin/
# The login application (/login/): RentaraAuthenticationModule behind the Windows sign-in stand-in.
cp bin/Debug/net48/*.dll stubs/WindowsAuthentication/bin/Debug/net48/WindowsAuthentication.dll login/bin/
# Its accounts (nginx auth_basic): admin is made once; accounts added since are kept.
if [ ! -f "$run/htpasswd" ]; then
  printf 'admin:%s\n' "$(openssl passwd -apr1 "${RENTARA_ADMIN_PASSWORD:-admin}")" > "$run/htpasswd"
fi
# The application class ASP.global_asax is compiled into Enterprise.dll (there is no Global.asax).
cat > site/bin/App_global.asax.compiled <<XML
<preserve resultType="8" virtualPath="/Global.asax" hash="0" filehash="0" flags="150000" assembly="Enterprise" type="ASP.global_asax"><filedeps><filedep name="/Global.asax" /></filedeps></preserve>
XML

# jQuery and jQuery UI from the npm registry: the help editor's pages (~/Common/Javascripts/jquery.js) and the file
# manager's (~/javascript/jquery.js, jquery-ui.js and its theme).
fetch() { # package version path-in-package destination
  [ -e "$4" ] && return 0
  mkdir -p "$run/npm" "$(dirname "$4")"
  if (cd "$run/npm" && { [ -f "$1-$2.tgz" ] || npm pack "$1@$2" --silent >/dev/null; } && tar -xzf "$1-$2.tgz" "package/$3"); then
    cp -r "$run/npm/package/$3" "$4"
  else
    echo "$1 could not be fetched from the npm registry; $4 is missing in the browser" >&2
  fi
}
fetch jquery 3.7.1 dist/jquery.min.js site/Common/Javascripts/jquery.js
fetch jquery 3.7.1 dist/jquery.min.js site/javascript/jquery.js
fetch jquery-ui 1.13.3 dist/jquery-ui.min.js site/javascript/jquery-ui.js
fetch jquery-ui 1.13.3 dist/themes/base/jquery-ui.min.css site/Stylesheet/jquery-ui/NB/jquery-ui-1.7.2.custom.css
fetch jquery-ui 1.13.3 dist/themes/base/images site/Stylesheet/jquery-ui/NB/images

# The art that the first commit lacks, as blank images of its size: the help editor's toolbar buttons (20x20), the file
# manager's lock marks and its icon of other files.
art() { # base64 destination...
  local data=$1; shift
  for f in "$@"; do [ -e "$f" ] || { mkdir -p "$(dirname "$f")"; echo "$data" | base64 -d > "$f"; }; done
}
for name in bgcolor bold center copy cut doc fontcolor hminus hplus hr img indentDec indentInc italic justify left link ol paragraph paste redo right toolbarHeader toolbarspacer ul underline undo unlink; do
  art iVBORw0KGgoAAAANSUhEUgAAABQAAAAUCAYAAACNiR0NAAAAFUlEQVR42mNgGAWjYBSMglEwCqgDAAZUAAEyx8IOAAAAAElFTkSuQmCC "site/NBEditor/Images/$name.png"
done
art iVBORw0KGgoAAAANSUhEUgAAABYAAAAWCAYAAADEtGw7AAAAF0lEQVR42mNgGAWjYBSMglEwCkbB4AQAB6YAAdVbmcQAAAAASUVORK5CYII= site/Images/NBFileManager/locked.png
art iVBORw0KGgoAAAANSUhEUgAAAAgAAAAKCAYAAACJxx+AAAAADUlEQVR42mNgGAXUAQABSgABdcSNzAAAAABJRU5ErkJggg== site/Images/NBFileManager/locked_S.png
art iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAEklEQVR42mNgGAWjYBSMAggAAAQQAAGvRYgsAAAAAElFTkSuQmCC site/Images/NBFileManager/locked_t.png
art R0lGODlhEAAQAIAAAP///wAAACH5BAEAAAAALAAAAAAQABAAAALBBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBEEQBQA7 site/Images/ImgExt/file.gif

pg_ctlcluster 15 main start 2>/dev/null || true
if ! su postgres -c "psql -lqt" | cut -d'|' -f1 | grep -qw "$db"; then
  bash database/setup.sh "$db"
fi
# NBConnectionManager picks the connection whose Host pattern matches the request URL.
cat > site/App_Data/NBConnections.xml <<XML
<?xml version="1.0" encoding="utf-8"?>
<NBConnectionCollection><Connections><NBConnection Host="^https?://" Factory="System.Data.Odbc" ConnectionString="$conn" /></Connections></NBConnectionCollection>
XML

# The TELVIRIX modules (PM.SalaryModule, PM.EcoSyncModule) read their database from HKLM SOFTWARE\TELVIRIX\[<site key>\]PM
# (Mono keeps HKLM under /etc/mono/registry): SERVER names an ODBC DSN, LOGIN/PWD its account. Site key: RENTARA_SITE_KEY.
printf '[telvirix]\nDriver=PostgreSQL Unicode\nServername=127.0.0.1\nPort=5432\nDatabase=%s\n' "$db" > "$run/dsn.ini"
odbcinst -i -s -l -f "$run/dsn.ini" >/dev/null
csharp -e 'foreach (string key in new[] { @"HKEY_LOCAL_MACHINE\SOFTWARE\TELVIRIX\PM", @"HKEY_LOCAL_MACHINE\SOFTWARE\TELVIRIX\'"${RENTARA_SITE_KEY:-rentara}"'\PM" }) {
  Microsoft.Win32.Registry.SetValue(key, "SERVER", "telvirix");
  Microsoft.Win32.Registry.SetValue(key, "LOGIN", "rentara");
  Microsoft.Win32.Registry.SetValue(key, "PWD", "rentara"); }'

# Stop a site started before.
for f in "$run"/*.pid; do [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null || true; rm -f "$f"; done
sleep 1

cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/client_body;
  fastcgi_temp_path $run/fastcgi_temp;
  proxy_temp_path $run/proxy_temp;
  uwsgi_temp_path $run/uwsgi_temp;
  scgi_temp_path $run/scgi_temp;
  client_max_body_size 50m;
  server {
    listen 127.0.0.1:$port;
    root $top/site;
    index Default.aspx;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
    location /login/ {
      root $top;
      auth_basic "Rentara";
      auth_basic_user_file $run/htpasswd;
      fastcgi_pass 127.0.0.1:$fcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF

setsid nohup fastcgi-mono-server4 /applications=/:"$top/site/",/login/:"$top/login/" /socket=tcp:127.0.0.1:$fcgi > "$run/fastcgi.log" 2>&1 < /dev/null &
echo $! > "$run/fastcgi.pid"
setsid nohup nginx -c "$run/nginx.conf" > "$run/nginx.log" 2>&1 < /dev/null &
echo $! > "$run/nginx-master.pid"

for i in $(seq 1 120); do
  code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/Default.aspx" || true)
  [ "$code" = "200" ] && break
  sleep 1
done
if [ "$code" != "200" ]; then
  echo "the site did not answer (last status $code); see $run/fastcgi.log" >&2
  tail -20 "$run/fastcgi.log" >&2
  exit 1
fi
echo "site running: http://127.0.0.1:$port/Default.aspx"
