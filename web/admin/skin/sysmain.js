// 后台主界面脚本：菜单打开页面，每分钟检查登录状态
function mgoto() {
}
function murl(link, url) {
    document.getElementById("divMain").src = url;
}
function mget(url, done) {
    var xhr = new XMLHttpRequest();
    xhr.onreadystatechange = function () {
        if (xhr.readyState == 4) {
            done(xhr.status == 200 ? xhr.responseText.replace(/^\s+|\s+$/g, "") : "");
        }
    };
    xhr.open("GET", url + "&t=" + new Date().getTime(), true);
    xhr.send(null);
}
function mcheck() {
    mget("SecurityUpdate.aspx?id=1", function () {
        var done = function (code) {
            if (code != "") {
                alert("登录状态已失效，请重新登录。(" + code + ")");
                window.location.href = "Default.aspx";
            }
        };
        mget("SecurityOnlines.aspx?id=1", done);
        mget("SecurityURL.aspx?id=1&sUrl=" + encodeURIComponent(window.location.href), done);
    });
}
window.onload = function () {
    mcheck();
    setInterval(mcheck, 60000);
};
