// The crop selection of the file manager (NBFileManagerPage.aspx): the user drags a rectangle on the image that is
// shown; the area is kept in the image's own pixels, as the crop command wants it ("x,y,width,height").
var dragresize = {
    img: null,
    box: null,
    rect: null,

    attach: function (img, onchange) {
        this.detach();
        if (!img) return;
        var self = this, start = null;
        this.img = img;
        this.box = document.createElement('div');
        this.box.className = 'dragresize';
        this.box.style.position = 'absolute';
        this.box.style.display = 'none';
        document.body.appendChild(this.box);
        var point = function (e) {
            var r = img.getBoundingClientRect();
            var scale = img.naturalWidth / r.width;
            return {
                x: Math.round(Math.max(0, Math.min(r.width, e.clientX - r.left)) * scale),
                y: Math.round(Math.max(0, Math.min(r.height, e.clientY - r.top)) * scale)
            };
        };
        var move = function (e) {
            var p = point(e);
            self.rect = { x: Math.min(start.x, p.x), y: Math.min(start.y, p.y), w: Math.abs(p.x - start.x), h: Math.abs(p.y - start.y) };
            self.show();
            if (onchange) onchange(self.rect.w, self.rect.h);
            e.preventDefault();
        };
        var up = function () {
            document.removeEventListener('mousemove', move);
            document.removeEventListener('mouseup', up);
        };
        img.onmousedown = function (e) {
            start = point(e);
            document.addEventListener('mousemove', move);
            document.addEventListener('mouseup', up);
            e.preventDefault();
        };
    },

    show: function () {
        var r = this.img.getBoundingClientRect();
        var scale = r.width / this.img.naturalWidth;
        this.box.style.left = (r.left + window.pageXOffset + this.rect.x * scale) + 'px';
        this.box.style.top = (r.top + window.pageYOffset + this.rect.y * scale) + 'px';
        this.box.style.width = (this.rect.w * scale) + 'px';
        this.box.style.height = (this.rect.h * scale) + 'px';
        this.box.style.display = '';
    },

    // The marked area, "x,y,width,height", or '' when none is marked.
    area: function () {
        var r = this.rect;
        return r && r.w > 0 && r.h > 0 ? [r.x, r.y, r.w, r.h].join(',') : '';
    },

    detach: function () {
        if (this.img) this.img.onmousedown = null;
        if (this.box) this.box.parentNode.removeChild(this.box);
        this.img = this.box = this.rect = null;
    }
};
