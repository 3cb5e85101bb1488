// Helpers of the NBEditor control.
var NBEditorUtils = {
    byId: function (id) { return document.getElementById(id); }
};
