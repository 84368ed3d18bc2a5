// 页头日期：写出今天的日期和星期，如 2026年12月14日 星期一
var sysDate = new Date();
document.write(sysDate.getFullYear() + "年" + (sysDate.getMonth() + 1) + "月" + sysDate.getDate() + "日 星期" + "日一二三四五六".charAt(sysDate.getDay()));
