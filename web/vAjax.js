// The browser side of vAjax: loadControl and postControl, called by the markup of the vAjax.UI controls.
var vAjaxPage = 'vAjax.aspx';

function vAjaxSend(method, query, body, phId) {
    var request = new XMLHttpRequest();
    request.open(method, vAjaxPage + query, true);
    request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    request.onreadystatechange = function () {
        if (request.readyState == 4)
            document.getElementById(phId).innerHTML = request.responseText;
    };
    request.send(body);
}

function loadControl(ucName, phId, extraParams) {
    var query = '?mode=0&ucName=' + encodeURIComponent(ucName) + '&phId=' + encodeURIComponent(phId);
    if (extraParams)
        query += '&' + extraParams;
    vAjaxSend('GET', query, null, phId);
}

function postControl(button, ucName, ctrlId, phId) {
    var body = 'mode=1&ucName=' + encodeURIComponent(ucName) + '&phId=' + encodeURIComponent(phId) + '&ctrlId=' + encodeURIComponent(ctrlId);
    var fields = document.getElementById(phId).querySelectorAll('input, select, textarea');
    for (var i = 0; i < fields.length; i++) {
        var field = fields[i];
        if (!field.id)
            continue;
        var value = field.value;
        if ((field.type == 'checkbox' || field.type == 'radio') && !field.checked)
            value = '';
        body += '&' + encodeURIComponent(field.id) + '=' + encodeURIComponent(value);
    }
    vAjaxSend('POST', '', body, phId);
}
