// The NBEditor control (Controls/NBEditor.ascx): edits the HTML of its hidden text box in an editable iframe.
// new NBEditor(clientId, contentCss, { UseBr: bool }); Flush() writes the HTML back before the form is posted.
function NBEditor(clientId, contentCss, flags) {
    this.clientId = clientId;
    this.flags = flags || {};
    this.source = NBEditorUtils.byId(clientId + '_hfContent');
    this.frame = NBEditorUtils.byId(clientId + '_frame');
    var doc = this.frame.contentWindow.document;
    doc.open();
    doc.write('<html><head><link rel="stylesheet" type="text/css" href="' + contentCss + '" /></head><body>' + this.source.value + '</body></html>');
    doc.close();
    doc.designMode = 'on';
    this.doc = doc;
}

NBEditor.prototype.Flush = function () {
    this.source.value = this.doc.body.innerHTML;
};

// Toolbar commands: the browser's editing commands, and the heading commands of the help editor.
NBEditor.prototype.Command = function (name, value) {
    var body = this.doc.body;
    if (name == 'incDisp' || name == 'decDisp') {
        var step = name == 'incDisp' ? -1 : 1;
        body.innerHTML = body.innerHTML.replace(/<(\/?)h([1-6])/gi, function (m, slash, n) {
            return '<' + slash + 'h' + Math.min(6, Math.max(1, parseInt(n, 10) + step));
        });
    } else if (name == 'createlink' && value == null) {
        var url = prompt('URL');
        if (url) this.doc.execCommand('createLink', false, url);
    } else if (name == 'insertimage' || name == 'insertdocument') {
        var src = prompt('URL');
        if (src) this.doc.execCommand(name == 'insertimage' ? 'insertImage' : 'createLink', false, src);
    } else {
        this.doc.execCommand(name, false, value == null ? null : value);
    }
    this.frame.contentWindow.focus();
};

NBEditor.prototype.SelectCmd = function (name, select) {
    if (select.value) this.Command(name, select.value);
    select.selectedIndex = 0;
};

// The colour palette: for the text (forecolor) or its background (backcolor).
NBEditor.prototype.ShowPalette = function (name, el) {
    this.paletteCommand = name;
    var palette = NBEditorUtils.byId(this.clientId + '_colorPalette');
    palette.style.display = palette.style.display == 'none' ? '' : 'none';
};

NBEditor.prototype.SetItemColor = function (color) {
    this.doc.execCommand(this.paletteCommand || 'forecolor', false, color);
    NBEditorUtils.byId(this.clientId + '_colorPalette').style.display = 'none';
};
