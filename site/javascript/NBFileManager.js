// Script of the file manager page (NBFileManagerPage.aspx): every action is a command that the page runs on postback.
var localized = {};

function cmd(name, value, el) {
    document.getElementById('hfCmd').value = name;
    document.getElementById('hfValue').value = value == null ? '' : value;
    document.getElementById('btnCmd').click();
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

function copyItems(mode) {
    document.getElementById('hfClipboard').value = mode + ':' + selectedItems();
}

function toggleDivider(id, state, width) {
    var el = document.getElementById(id);
    if (el) el.style.display = el.style.display == 'none' ? '' : 'none';
}

function InitManagerWidthHeight() {
    var img = document.getElementById('imgContentImage');
    var w = document.getElementById('tbxWidth'), h = document.getElementById('tbxHeight');
    if (img && w && h && !w.value) {
        w.value = img.naturalWidth;
        h.value = img.naturalHeight;
    }
}
