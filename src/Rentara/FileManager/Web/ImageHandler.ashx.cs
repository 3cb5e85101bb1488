/*
 * Serves images over HTTP. It can return a small or larger thumbnail looked up by hash, or a temp
 * image from the caller's session folder that can be resized, rotated, flipped or cropped before
 * it is returned. ProcessRequest hands off to ProcessInfo, which picks one path from the request
 * parameters, and every path ends by encoding an Image into the response. Thumbnails are generated
 * through NBFileManager.CurrentManager when missing. An edited temp image is also written back
 * over its file, and the lock mark is drawn into what is sent but never into that saved file.
 */
using System;
using System.IO;
using System.Text;


using System.Web;
using System.Web.SessionState;
using System.Web.Hosting;
using System.Web.Handlers;
using System.Web.Script.Serialization;
using System.Web.Caching;

using System.Drawing;
using System.Drawing.Imaging;


using Ionic.Zip;
using Rentara.FileManager.Web;

using System.Drawing.Drawing2D;

namespace Rentara.FileManager.Web
{
    /// <summary>
    /// Implements IReadOnlySessionState so ProcessInfo can read Session["CurrentTempFile"] without
    /// taking a writable session lock.
    /// </summary>
    public class ImageHandler : IHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        public ImageHandler()
        {
        }

         #region IHttpHandler Members

        public bool IsReusable
        {
            // Returns false, so ASP.NET does not pool this handler between requests.
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            ProcessInfo(context);
        }
        #endregion

        #region Provider Functions

        private string SessionId(HttpContext context)
        {
            // Takes the session id from the request cookie rather than from Session; the value
            // selects the per-session temp folder used by ProcessImage.
            return context.Request.Cookies["ASP.NET_SessionId"].Value;
        }
        private void ProcessInfo(System.Web.HttpContext context)
        {
            // Parameters are checked in a fixed order, and only the first non-empty one is acted
            // on: img, thumb, thumbbigger, then the session's current temp file.
            if (!String.IsNullOrEmpty(context.Request["img"]))
            {
                ProcessImage(context, context.Request["img"]);
            }
            else if (!String.IsNullOrEmpty(context.Request["thumb"]))
            {
                ProcessThumb(context, context.Request["thumb"]);
            }
            else if (!string.IsNullOrEmpty(context.Request["thumbbigger"]))
            {
                ProcessThumbBigger(context, context.Request["thumbbigger"]);
            }
            else if (context.Session["CurrentTempFile"] != null && !String.IsNullOrEmpty(context.Session["CurrentTempFile"].ToString()))
            {
                ProcessImage(context, context.Session["CurrentTempFile"].ToString());
            }
        }
        private void ProcessThumbBigger(System.Web.HttpContext context, string hash)
        {

            // The thumbnail path comes from the hash alone; when that file is absent, the source
            // is searched for and the first match is used to build thumbnails. If nothing exists
            // afterwards, no body is written.
            FileInfo fi = new FileInfo(NBFileManager.CurrentManager.GetThumbBiggerFileName(hash));
            if (!fi.Exists)
            {
                var fileNames = NBFileManager.CurrentManager.FindFileOnHD(hash);
                if (fileNames.Count > 0)
                {
                    NBFileManager.CurrentManager.CreateThumbnails(hash, new FileInfo(fileNames[0]));
                    // FileInfo caches its Exists state from the first check, so Refresh is needed
                    // to see the thumbnail just created.
                    fi.Refresh();
                }
            }

            if (fi.Exists)
            {
                using (Image img = Image.FromFile(fi.FullName))
                {
                    ParseImage(context, img, fi.Extension);
                }
            }
        }
        private void ProcessThumb(System.Web.HttpContext context, string hash)
        {

            // Same flow as ProcessThumbBigger, using the smaller thumbnail's file name.
            FileInfo fi = new FileInfo(NBFileManager.CurrentManager.GetThumbFileName(hash));
            if (!fi.Exists)
            {
                var fileNames = NBFileManager.CurrentManager.FindFileOnHD(hash);
                if (fileNames.Count > 0)
                {
                    NBFileManager.CurrentManager.CreateThumbnails(hash, new FileInfo(fileNames[0]));
                    fi.Refresh();
                }
            }

            if (fi.Exists)
            {
                using (Image img = Image.FromFile(fi.FullName))
                {
                    ParseImage(context, img, fi.Extension);
                }
            }
        }
        private void ParseImage(HttpContext context, Image img, string extension)
        {
            SetIsLocked(context, img);

            // The header type and the encoder below are both chosen from the same extension, so
            // the bytes match the declared type; unknown extensions become PNG.
            string contentType = GetContentType(extension);

            context.Response.Clear();
            context.Response.ContentType = contentType;

            // Let the client cache the image for a month.
            context.Response.Cache.SetExpires(DateTime.Now.AddMonths(1));
            context.Response.Cache.SetCacheability(HttpCacheability.Public);

            // Save the original bitmap to a memory stream
            MemoryStream ms = new MemoryStream();

            // The lock mark, if any, exists only in this in-memory copy; the thumbnail file on
            // disk is not rewritten.
            img.Save(ms, GetFormat(extension));

            // Read the Memory Stream back out and write it
            // to the Response OutputStream
            ms.WriteTo(context.Response.OutputStream);
            // Flush the buffer to the client
            context.Response.Flush();
            ms.Close();
        }

        private void SetIsLocked(HttpContext context, Image img)
        {
            bool isLocked = false;
            // Only a value bool.TryParse accepts as true, such as "true" or "True", adds the mark;
            // unparseable text leaves isLocked false.
            if (!string.IsNullOrEmpty(context.Request["isLocked"]))
                bool.TryParse(context.Request["isLocked"], out isLocked);

            if (isLocked)
               AddIsLockedImg(context, img);
        }

        private void AddIsLockedImg(HttpContext context, Image img)
        {
            int lockImgWidth = 22;
            int lockImgHeight = 22;

            // Builds the icon folder from the handler's own path, e.g. "/app/fm/ImageHandler.ashx"
            // gives "/app/fm/Images/NBFileManager/locked.png".
            string appPath = context.Request.FilePath.Substring(0, context.Request.FilePath.LastIndexOf("/"));
            appPath += "/Images/NBFileManager/";
            string lockImage = appPath + "locked.png";

            // Images under 44 pixels in either dimension get the small 8x10 icon, e.g. a 40x100
            // image.
            if (img.Width < lockImgWidth * 2 || img.Height < lockImgHeight * 2)
            {
                lockImgWidth = 8;
                lockImgHeight = 10;
                lockImage = appPath + "locked_S.png";
            }

            using (Graphics gr = Graphics.FromImage(img))
            {
                gr.DrawImage(img, 0, 0);
                using (var lockImg = Image.FromFile(context.Server.MapPath(lockImage)))
                {
                    // Pins the icon to the bottom-right corner: for a 100x80 image and the 22x22
                    // icon it is drawn at (78,58).
                    gr.DrawImage(lockImg, img.Width - lockImgWidth, img.Height - lockImgHeight);
                }
            }
        }

        private void ProcessImage(System.Web.HttpContext context, string imgUrl)
        {
            string mode = context.Request["mode"];
            string val = context.Request["val"];
            string wh = context.Request["wh"];

            int width = 0;
            int height = 0;

            // "wh" must be exactly "width,height", e.g. "200,150"; any other form or a
            // non-positive part leaves a zero and skips resizing.
            if (!String.IsNullOrEmpty(wh) && wh.Contains(","))
            {
                string[] dim = wh.Split(',');
                if (dim.Length == 2)
                {
                    int.TryParse(dim[0], out width);
                    int.TryParse(dim[1], out height);
                }
            }

            // only a temporary file of the session's working folder
            string file = Path.Combine(NBFileManager.CurrentManager.GetTempFilePath(SessionId(context)), Path.GetFileName(imgUrl));

            // When the temp file is missing, nothing is written and the response is not ended
            // here.
            if (File.Exists(file))
            {
                FileInfo fi = new FileInfo(file);
                Image img = Image.FromFile(file);

                // Realsize
                int tW = img.Width;
                int tH = img.Height;

                // Resize
                if (width > 0 && height > 0)
                {
                    if (width != tW || height != tH)
                    {
                        // Rotations exchange the axes, so the target is swapped first: wh
                        // "200,100" with mode fr resizes to 100x200, and the rotation then yields
                        // 200x100.
                        if (mode != "fr" && mode != "fl")
                            img = ResizeImage(width, height, img);
                        else 
                            img = ResizeImage(height, width, img);
                    }
                }

                // Only a recognised mode counts as a change; a resize with no mode is sent but not
                // saved back.
                bool modified = true;

                switch (mode)
                {
                    case "fr":
                        img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                    case "fl":
                        img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        break;
                    case "fh":
                        img.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        break;
                    case "fv":
                        // Rotating 180 degrees and then flipping horizontally amounts to a
                        // vertical flip.
                        img.RotateFlip(RotateFlipType.Rotate180FlipX);
                        break;
                    case "crop":
                        // "val" holds "x,y,w,h", e.g. "10,20,100,50" keeps a 100x50 region whose
                        // top-left is (10,20).
                        string[] crop = val.Split(',');
                        int x = int.Parse(crop[0]);
                        int y = int.Parse(crop[1]);
                        int w = int.Parse(crop[2]);
                        int h = int.Parse(crop[3]);

                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(x, y, w, h);

                        // Clone with a rectangle is available on Bitmap, so the image is copied
                        // into one first.
                        System.Drawing.Bitmap bmpImage = new System.Drawing.Bitmap(img);
                        System.Drawing.Bitmap bmpCrop = bmpImage.Clone(rect, bmpImage.PixelFormat);
 
                        img.Dispose();
                        img = bmpCrop;

                        bmpImage.Dispose();
                        break;
                    default:
                        modified = false;
                        break;
                }

                // the lock mark is shown, not saved into a changed file
                Image shown = modified ? new Bitmap(img) : img;
                // A modified image gets the mark on a separate copy, keeping it out of the file
                // saved below; an unmodified image is marked directly, since it is only disposed
                // afterwards.
                SetIsLocked(context, shown);

                string contentType = GetContentType(fi.Extension);
                context.Response.Clear();
                context.Response.ContentType = contentType;

                // Save the original bitmap to a memory stream
                MemoryStream ms = new MemoryStream();

                shown.Save(ms, GetFormat(fi.Extension));
                // The copy is no longer needed once encoded; img itself must survive for the save
                // step.
                if (shown != img) shown.Dispose();

                // Read the Memory Stream back out and write it
                // to the Response OutputStream
                ms.WriteTo(context.Response.OutputStream);

                // Flush failures are swallowed so the write-back of a modified image below still
                // runs.
                try
                {
                    context.Response.Flush();
                }
                catch { }

                ms.Close();

                if (modified)
                {
                    // JPEG and the other built-in types find a matching encoder and are saved at
                    // quality 100; without a match, the plain format save is used.
                    ImageCodecInfo codec = GetEncoderInfo(contentType);
                    if (codec != null)
                    {
                        EncoderParameters ep = new EncoderParameters(1);
                        ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);

                        img.Save(fi.FullName + ".new", codec, ep);
                    }
                    else
                        img.Save(fi.FullName + ".new", GetFormat(fi.Extension));

                    // Image.FromFile keeps its source file open, so the image is disposed and
                    // finalizers are run before the original file is deleted.
                    img.Dispose();

                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();

                    File.Delete(fi.FullName);

                    // The edited copy is saved beside the original with a ".new" suffix and then
                    // copied over it; the ".new" file is left in place.
                    File.Copy(fi.FullName + ".new", fi.FullName, true);
                }
                else
                    img.Dispose();

                // End request
                context.Response.End();
            }
        }

        /// <summary>
        /// Stretches to exactly width x height without keeping the aspect ratio, e.g. 400x300 to
        /// 200x200 distorts. The input image is disposed, so callers must use only the returned
        /// bitmap.
        /// </summary>
        public static Image ResizeImage(int width, int height, Image img)
        {
            Bitmap output = new Bitmap(width, height);

            Graphics render = Graphics.FromImage(output);
            render.InterpolationMode = InterpolationMode.HighQualityBicubic;

            // Draw the image into the target bitmap
            render.DrawImage(img, 0, 0, width, height);
            render.Dispose();

            img.Dispose();
            img = output;

            return img;
        }

        

        /// <summary>
        /// Expects an extension with its leading dot, compared case-insensitively; anything
        /// unlisted is reported as PNG.
        /// </summary>
        private string GetContentType(string ext)
        {
            switch (ext.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".gif":
                    return "image/gif";
                case ".tif":
                case ".tiff":
                    return "image/tiff";
                case ".bmp":
                    return "image/bmp";
                default:
                    return "image/png";
            }
        }

        /// <summary>
        /// Must stay in step with GetContentType so the encoded bytes match the Content-Type
        /// header.
        /// </summary>
        private ImageFormat GetFormat(string ext)
        {
            switch (ext.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".gif":
                    return ImageFormat.Gif;
                case ".tif":
                case ".tiff":
                    return ImageFormat.Tiff;
                case ".bmp":
                    return ImageFormat.Bmp;
                default:
                    return ImageFormat.Png;
            }
        }

        /// <summary>
        /// Scans the installed GDI+ encoders and returns the first whose MIME type matches exactly,
        /// or null when none does.
        /// </summary>
        private ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < encoders.Length; i++)
                if (encoders[i].MimeType == mimeType)
                    return encoders[i];

            return null;
        }

        private bool GetCache<T>(HttpContext context, string key, out T result)
        {
            // Returns true only when the entry exists and is of type T; an absent or differently
            // typed entry yields default(T) and false.
            object o = context.Cache[key];
            if (o is T)
            {
                result = (T)o;
                return true;
            }

            result = default(T);
            return false;
        }

        private void SetCache(HttpContext context, string key, object obj)
        {
            // Uses a sliding 20-minute expiry, so each read of the entry extends its lifetime.
            context.Cache.Insert(key,
                                 obj,
                                 null,
                                 Cache.NoAbsoluteExpiration,
                                 TimeSpan.FromMinutes(20));
        }
        #endregion

    }
}
