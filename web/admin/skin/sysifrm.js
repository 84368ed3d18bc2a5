// 后台内容页（框架内）通用脚本
function igoto() {
}
function iurl(url) {
    window.location.href = url;
}
function itip(text, url) {
    if (confirm(text)) {
        window.location.href = url;
    }
}
function tGoto() {
}
function tRedirect(url) {
    window.location.href = url;
}
