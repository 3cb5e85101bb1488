/*
 * Renders a text string as a PNG tag image and writes it straight to the HTTP response. A
 * throwaway bitmap is used first to measure the text, and the size and padding come from that
 * measurement and the tag type. The text is then drawn on a freshly sized bitmap. The outer rows
 * and corner pixels are made transparent before the image is streamed with caching disabled and
 * the response is ended.
 */
using System;
using System.Web;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace TELVIRIX.HelpModule.Web.Handlers
{
    public class ImageHandler
    {
        public void GetTagImage(string text, int tagType, HttpResponse Response)
        {
            // A 1x1 bitmap exists only to obtain a Graphics for measuring the text; it is replaced
            // by a correctly sized bitmap further down.
            Bitmap img = new Bitmap(1, 1);

            int fontSize = 11;
            FontStyle ffs = FontStyle.Regular;
            float c = 3;
            float r = 2;
            Color backGround = Color.FromArgb(221, 221, 238);
            // Tag type 1 renders larger bold text; every other value keeps 11 px regular text.
            switch (tagType)
            {
                case 1:
                    fontSize = 14;
                    ffs = FontStyle.Bold;
                    break;
            }

            Font font = new Font("Arial", fontSize, ffs, GraphicsUnit.Pixel);
            Graphics gfx = Graphics.FromImage(img);
            SizeF w = gfx.MeasureString(text, font);
            // Width is the truncated measured width plus 8 px and height plus 5. For example, text
            // measuring 40.7 x 13.2 gives 48 x 18, and tag type 1 then adds 100 and 20 for 148 x
            // 38, with the text drawn at (50, 10) instead of (3, 2).
            int wi = (int)w.Width + 2 + 6;
            int hi = (int)gfx.MeasureString(text, font).Height + 5;
            switch (tagType)
            {
                case 1:
                    wi += 100;
                    hi += 20;
                    c = 50;
                    r = 10;
                    backGround = Color.FromArgb(218, 160, 160);
                    break;
            }

            gfx.Dispose();
            Bitmap measured = img;
            // The new bitmap is built from the measuring one at the final size, after which the
            // old one can be released; Clear then overwrites its whole content with the
            // background.
            img = new Bitmap(measured, wi, hi);
            measured.Dispose();
            gfx = Graphics.FromImage(img);
            gfx.Clear(backGround);
            gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            using (SolidBrush brush = new SolidBrush(Color.Black))
                gfx.DrawString(text, font, brush, c, r);

            gfx.Flush();
            gfx.Dispose();
            font.Dispose();
            // make bounding box invisible...
            Color trans = Color.FromArgb(0, 0, 0, 0);
            // The top and bottom rows are cleared fully, and each corner loses a stepped group of
            // six pixels (three, two, then one per column), giving rounded-looking corners; hi is
            // at least 5 through the +5 above, so hi-4 stays inside the image.
            for (var x = 0; x < wi; x++)
            {
                img.SetPixel(x, 0, trans);
                img.SetPixel(x, hi-1, trans);
            }
            img.SetPixel(0, 1, trans);
            img.SetPixel(0, 2, trans);
            img.SetPixel(0, 3, trans);
            img.SetPixel(1, 1, trans);
            img.SetPixel(1, 2, trans);
            img.SetPixel(2, 1, trans);

            img.SetPixel(0, hi-2, trans);
            img.SetPixel(0, hi-3, trans);
            img.SetPixel(0, hi-4, trans);
            img.SetPixel(1, hi-2, trans);
            img.SetPixel(1, hi-3, trans);
            img.SetPixel(2, hi-2, trans);

            img.SetPixel(wi-1, 1, trans);
            img.SetPixel(wi-1, 2, trans);
            img.SetPixel(wi-1, 3, trans);
            img.SetPixel(wi - 2, 1, trans);
            img.SetPixel(wi - 2, 2, trans);
            img.SetPixel(wi - 3, 1, trans);

            img.SetPixel(wi - 1, hi - 2, trans);
            img.SetPixel(wi - 1, hi - 3, trans);
            img.SetPixel(wi - 1, hi - 4, trans);
            img.SetPixel(wi - 2, hi - 2, trans);
            img.SetPixel(wi - 2, hi - 3, trans);
            img.SetPixel(wi - 3, hi - 2, trans);
 
            // The output is marked no-cache and no-store so the image is regenerated on each
            // request; End stops further page processing after the PNG bytes are flushed.
            Response.Clear();
            Response.Buffer = true;
            Response.ContentType = "image/png";
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.Cache.SetNoStore();

            MemoryStream memoryStream = new MemoryStream();
            img.Save(memoryStream, ImageFormat.Png);
            img.Dispose();
            memoryStream.WriteTo(Response.OutputStream);
            memoryStream.Close();
            Response.Flush();
            Response.End();
        }
    }
}
