// Script of the file manager page (NBFileManagerPage.aspx): every action is a command that the page runs on postback.
var localized = {};
var lastCmd = '';
// The upload that is previewed ("name" + U+00A4 + "temp file"), for its Save (saveUpload).
var uploaded = '';

function cmd(name, value, el) {
    value = value == null ? '' : value;
    switch (name) {
        // The property tabs and a single click on a folder are the browser's own: the page's code has no case for them.
        case 'propOrg':
        case 'propMeta':
        case 'properties':
            showTab(name, el);
            return;
        case 'showFolderProperties':
            var box = el.getElementsByTagName('input')[0];
            if (box) box.checked = !box.checked;
            return;
        case 'edit':
        case 'imageArchive':
            value = 'true';
            break;
        case 'search':
            if (!value && document.getElementById('findString')) value = document.getElementById('findString').value;
            break;
        case 'previewUploadedImg':
            var file = value.split(',');
            uploaded = file[1] + '\u00a4' + file[0];
            break;
        case 'saveUpload':
            if (!value) value = uploaded;
            break;
        case 'crop':
            if (!value) value = dragresize.area();
            if (!value) return;
            break;
        case 'cancelReplace':
            setHtml(['fileReplacerFiles', 'fileReplacerSrc', 'fileReplacerTrg'], '');
            break;
    }
    // A command that a key sends (Enter in the search box) does not submit the form as well.
    if (window.event && window.event.type == 'keypress') window.event.preventDefault();
    lastCmd = name;
    document.getElementById('saveDialog').style.display = 'none';
    document.getElementById('hfCmd').value = name;
    document.getElementById('hfValue').value = value;
    document.getElementById('btnCmd').click();
}

function setHtml(ids, html) {
    for (var i = 0; i < ids.length; i++) document.getElementById(ids[i]).innerHTML = html;
}

function stopPropagation(e) {
    e = e || window.event;
    if (e.stopPropagation) e.stopPropagation(); else e.cancelBubble = true;
}

function selFile(e, box) {
    stopPropagation(e);
}

// The ticked files and folders: "file:~/path;folder:~/path".
function selectedItems() {
    var items = [];
    var boxes = document.getElementsByTagName('input');
    for (var i = 0; i < boxes.length; i++) {
        if (boxes[i].type == 'checkbox' && boxes[i].checked && (boxes[i].name == 'file' || boxes[i].name == 'folder'))
            items.push(boxes[i].name + ':' + boxes[i].value);
    }
    return items.join(';');
}

// The one ticked item as [kind, name in the current folder], or null.
function selectedItem() {
    var items = selectedItems();
    if (!items || items.indexOf(';') >= 0) return null;
    var kind = items.substring(0, items.indexOf(':'));
    return [kind, items.substring(items.lastIndexOf('/') + 1)];
}

function renameItem(el) {
    var item = selectedItem();
    var name = item && prompt('New name', item[1]);
    if (name) cmd('rename', item[0] + ':' + item[1] + '\u00a4' + name, el);
}

function replaceItem(el) {
    var item = selectedItem();
    if (item && item[0] == 'file') cmd('replace', item[1], el);
}

// The files whose copies are replaced: the ticked boxes of the replacer.
function saveReplace(el) {
    var targets = [];
    var boxes = document.getElementsByName('cbxReplaceFile');
    for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) targets.push('cbxReplaceFile:' + boxes[i].value);
    cmd('saveReplace', targets.join(';'), el);
}

function copyItems(mode) {
    document.getElementById('hfClipboard').value = mode + ':' + selectedItems();
}

function showTab(name, el) {
    var tabs = el.parentNode.getElementsByTagName('li');
    for (var i = 0; i < tabs.length; i++) tabs[i].className = tabs[i] == el ? 'propTab tabSelected' : 'propTab';
    var panels = { properties: 'fileProperties', propMeta: 'imgMeta' };
    for (var tab in panels) {
        var panel = document.getElementById(panels[tab]);
        if (panel) panel.style.display = tab == name ? '' : 'none';
    }
}

function toggleDivider(id, state, width) {
    var el = document.getElementById(id);
    if (el) el.style.display = el.style.display == 'none' ? '' : 'none';
}

// The size boxes hold the size of the image that is shown (the edits resize to them).
function InitManagerWidthHeight() {
    var img = document.getElementById('imgContentImage');
    var w = document.getElementById('tbxWidth'), h = document.getElementById('tbxHeight');
    if (img && w && h) {
        w.value = img.naturalWidth;
        h.value = img.naturalHeight;
    }
}

function markCropArea() {
    dragresize.attach(document.getElementById('imgContentImage'), function (w, h) {
        document.getElementById('tbxCropperWidth').value = w;
        document.getElementById('tbxCropperHeight').value = h;
    });
}

// After each command: "Save" (saveQMngr) answers with the proposed name and whether the file is locked.
function afterCommand() {
    dragresize.detach();
    var hasReplacer = document.getElementById('fileReplacerFiles').innerHTML.replace(/\s/g, '') != '';
    document.getElementById('replaceButtons').style.display = hasReplacer ? '' : 'none';
    if (lastCmd == 'saveQMngr') {
        document.getElementById('tbxSaveAsName').value = document.getElementById('htmlResult1').innerHTML;
        document.getElementById('btnOverwrite').style.display = document.getElementById('htmlResult2').innerHTML == 'True' ? 'none' : '';
        document.getElementById('saveDialog').style.display = '';
    }
}

window.addEventListener('load', function () {
    afterCommand();
    if (window.Sys && Sys.WebForms) Sys.WebForms.PageRequestManager.getInstance().add_endRequest(afterCommand);
});
