// Script of the help pages (EditHelp, Statistics, RenderHelp, ViewHelp): commands are postbacks of hidden fields.
function postCommand(nameField, valueField, name, value, button) {
    document.getElementById(nameField).value = name;
    document.getElementById(valueField).value = value;
    document.getElementById(button).click();
}

// EditHelp: a link to another help text, inserted into the editor.
function insertLink(url) {
    nbeHelpText.Command('createLink', url);
}

// EditHelp: ticking two versions of the history shows their diff, one shows that version.
function bindHistoryDiff() {
    var boxes = document.getElementsByClassName('cbDiff');
    for (var i = 0; i < boxes.length; i++) {
        boxes[i].onclick = function () {
            var ticked = [];
            for (var j = 0; j < boxes.length; j++) if (boxes[j].checked) ticked.push(boxes[j].value);
            if (ticked.length == 2) postCommand('hfCmdName', 'hfCmdValue', 'diffDraft', ticked.join(','), 'btnCmd');
            else if (ticked.length == 1) postCommand('hfCmdName', 'hfCmdValue', 'showDraft', ticked[0], 'btnCmd');
        };
    }
}

function helpIndexHoverNode(key, el) {
    el.title = el.title || key;
}

function helpIndexEditNode(key, el, e) {
    window.location = 'EditHelp.aspx?key=' + key.replace(/_\d+$/, '') + '&lang=' + (new RegExp('[?&]lang=([^&]*)').exec(window.location.search) || [0, 'uk'])[1];
}

function loadHelpText(key, menuKey, lang) {
    window.location = 'ViewHelp.aspx?key=' + key + '&m=' + menuKey + '&lang=' + lang;
}

// Statistics.
function viewDiff(el, key, version) {
    postCommand('hfCmd', 'hfVal', 'diff', key + ':' + version, 'btnCmd');
}

function view(key) {
    window.open('ViewHelp.aspx?key=' + key);
}

function edit(key) {
    window.open('EditHelp.aspx?key=' + key);
}
