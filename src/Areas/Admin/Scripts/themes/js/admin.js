// Calls of the admin list pages to their JSON actions, without a library.
// post(url, data, done): sends data (an object) as a form, with the layout's anti-forgery token,
// and hands done the parsed answer.
function post(url, data, done) {
    var xhr = new XMLHttpRequest();
    xhr.open('POST', url);
    xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    xhr.onload = function () {
        var answer = null;
        try { answer = JSON.parse(xhr.responseText); } catch (e) { }
        done(answer, xhr.status);
    };
    var body = [];
    var token = document.querySelector('input[name=__RequestVerificationToken]');
    if (token && !(token.name in data)) body.push(token.name + '=' + encodeURIComponent(token.value));
    for (var k in data) body.push(encodeURIComponent(k) + '=' + encodeURIComponent(data[k]));
    xhr.send(body.join('&'));
}
// showAlert(answer): shows the alert text of an AlertModel answer.
function showAlert(answer) {
    var box = document.getElementById('alert');
    if (!box || !answer || !answer.alert) return;
    box.innerHTML = answer.alert;
    box.style.display = '';
}
// A button with data-toggle answers its new CSS class; a button with data-delete removes its
// row when the answer is true or an AlertModel with result true; data-confirm asks first.
document.addEventListener('click', function (e) {
    var b = e.target.closest('[data-toggle],[data-delete],[data-post]');
    if (!b) return;
    e.preventDefault();
    if (b.getAttribute('data-confirm') && !confirm(b.getAttribute('data-confirm'))) return;
    var url = b.getAttribute('data-toggle') || b.getAttribute('data-delete') || b.getAttribute('data-post');
    post(url, { id: b.getAttribute('data-id') }, function (answer) {
        if (b.hasAttribute('data-toggle') && typeof answer === 'string') { b.className = answer; return; }
        showAlert(answer);
        if (b.hasAttribute('data-delete') && (answer === true || (answer && answer.result))) {
            var row = b.closest('tr'); if (row) row.parentNode.removeChild(row);
        }
        if (b.hasAttribute('data-post') && answer && answer.html) b.outerHTML = answer.html;
    });
});
// A form with data-json posts by script and shows the AlertModel answer.
document.addEventListener('submit', function (e) {
    var f = e.target;
    if (!f.hasAttribute('data-json')) return;
    e.preventDefault();
    var xhr = new XMLHttpRequest();
    xhr.open('POST', f.action);
    xhr.onload = function () {
        var answer = null;
        try { answer = JSON.parse(xhr.responseText); } catch (x) { }
        showAlert(answer);
    };
    xhr.send(new FormData(f));
});
