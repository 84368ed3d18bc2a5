#!/bin/bash
# 启动程序：SQL Server 替身（stubs/SqlServer）、fastcgi-mono-server4 和 nginx，Ctrl-C 或 TERM 时一并停止。
# 环境变量：RUN_DIR（运行目录，默认 run/）、PORT（默认 8080）、DB_PORT（默认 1433）、FCGI_PORT（默认 9000）
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN_DIR="${RUN_DIR:-$ROOT/run}"
PORT="${PORT:-8080}"
DB_PORT="${DB_PORT:-1433}"
FCGI_PORT="${FCGI_PORT:-9000}"
DB_DLL="$ROOT/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll"

# 缺少时编译
[ -f "$ROOT/web/bin/Ralnelia.CMS.dll" ] || dotnet build "$ROOT/src/Ralnelia.CMS.csproj" -nologo -v q
[ -f "$DB_DLL" ] || dotnet build "$ROOT/stubs/SqlServer" -c Release -nologo -v q

# 缺少时从 npm 取得页面用到的 jQuery 和 CodeMirror 5（不提交）
if [ ! -f "$ROOT/web/common/jquery.js" ] || [ ! -f "$ROOT/web/admin/tcode/css.js" ]; then
    NPM_DIR="$(mktemp -d)"
    npm install --prefix "$NPM_DIR" --no-save --no-package-lock --no-audit --no-fund jquery@3 codemirror@5.65
    cp "$NPM_DIR/node_modules/jquery/dist/jquery.min.js" "$ROOT/web/common/jquery.js"
    mkdir -p "$ROOT/web/admin/tcode"
    cat "$NPM_DIR/node_modules/codemirror/lib/codemirror.js" "$NPM_DIR/node_modules/codemirror/mode/css/css.js" > "$ROOT/web/admin/tcode/css.js"
    cp "$NPM_DIR/node_modules/codemirror/lib/codemirror.css" "$ROOT/web/admin/tcode/codemirror.css"
    rm -rf "$NPM_DIR"
fi

# 运行目录：首次启动时复制 web/，每次启动刷新 bin/ 和 npm 取得的文件
mkdir -p "$RUN_DIR/nginx/tmp"
RUN_DIR="$(cd "$RUN_DIR" && pwd)"
[ -d "$RUN_DIR/web" ] || cp -r "$ROOT/web" "$RUN_DIR/web"
rm -rf "$RUN_DIR/web/bin" "$RUN_DIR/web/admin/tcode"
cp -r "$ROOT/web/bin" "$RUN_DIR/web/bin"
cp -r "$ROOT/web/admin/tcode" "$RUN_DIR/web/admin/tcode"
mkdir -p "$RUN_DIR/web/common"
cp "$ROOT/web/common/jquery.js" "$RUN_DIR/web/common/jquery.js"
sed -i "s|<DbServer>.*</DbServer>|<DbServer>127.0.0.1,$DB_PORT</DbServer>|" "$RUN_DIR/web/xml/dbconfig.config"
sed -e "s|@RUN@|$RUN_DIR|g" -e "s|@PORT@|$PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" "$ROOT/conf/nginx.conf" > "$RUN_DIR/nginx/nginx.conf"
if [ "$(id -u)" = 0 ]; then
    # 以 root 运行时，nginx 的工作进程也须能读取运行目录
    sed -i '1i user root;' "$RUN_DIR/nginx/nginx.conf"
fi

PIDS=""
stop()
{
    trap - INT TERM EXIT
    kill $PIDS 2>/dev/null || true
    wait
    exit 0
}
trap stop INT TERM EXIT

dotnet "$DB_DLL" --port "$DB_PORT" --db "$RUN_DIR/Ralnelia.db" --init "$ROOT/db/Ralnelia.sql" &
PIDS="$PIDS $!"
fastcgi-mono-server4 /applications=/:"$RUN_DIR/web" /socket=tcp:127.0.0.1:"$FCGI_PORT" &
PIDS="$PIDS $!"
nginx -p "$RUN_DIR/nginx" -c "$RUN_DIR/nginx/nginx.conf" -g "daemon off;" &
PIDS="$PIDS $!"

echo "后台地址：http://127.0.0.1:$PORT/admin/Default.aspx"
echo "默认帐号：admin@example.com  密码：admin888"
wait
