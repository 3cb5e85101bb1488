using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The file manager (005) on the site: NBFileManagerPage.aspx with its commands (postbacks of hfCmd/hfValue),
    /// the upload page, NBImage.axd and GetFilesModule.
    /// </summary>
    public class FileManagerTests
    {
        private readonly string tag = "t" + Guid.NewGuid().ToString("N").Substring(0, 6);
        private readonly string root = Path.Combine(TestDatabase.SiteFolder, "HelpTexts", "Images", "HelpTexts");
        private readonly string folder;
        private readonly SiteClient site = SiteClient.SignedIn("NBFMMayEdit");

        public FileManagerTests()
        {
            TestDatabase.UseRequest();
            folder = Path.Combine(root, tag);
            Directory.CreateDirectory(folder);
        }

        private string Virtual(string name)
        {
            return "~/HelpTexts/Images/HelpTexts/" + tag + (name == "" ? "" : "/" + name);
        }

        private void Open()
        {
            site.Get("NBFileManagerPage.aspx?parent=fm");
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Command("loadFiles", Virtual(""));
        }

        private string Command(string name, string value, Dictionary<string, string> fields = null)
        {
            Dictionary<string, string> all = fields ?? new Dictionary<string, string>();
            all["hfCmd"] = name;
            all["hfValue"] = value;
            all["btnCmd"] = "";
            site.PostBack(all);
            Assert.True(site.Status == HttpStatusCode.OK, site.Body);
            return site.Body;
        }

        private byte[] Png(int width, int height)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.White);
                bitmap.SetPixel(0, 0, Color.Red);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        private static Size SizeOf(string file)
        {
            using (Image image = Image.FromFile(file))
                return image.Size;
        }

        /// <summary>
        /// Uploads through NBFileManagerUpload.aspx and hands the file to the manager with the command the upload page sends.
        /// </summary>
        private void Upload(string name, byte[] content, bool extractZip)
        {
            SiteClient upload = new SiteClient();
            upload.Cookies.Add(site.Cookies.GetCookies(new Uri(TestDatabase.SiteUrl)));
            upload.Get("NBFileManagerUpload.aspx?folder=" + HttpUtility.UrlEncode(Virtual("")));
            Dictionary<string, string> fields = new Dictionary<string, string> { { "btnUpload", "Upload" } };
            if (extractZip) fields["cbxExtractZip"] = "on";
            upload.PostFile(fields, "fuFile", name, content);
            Match call = Regex.Match(upload.Body, @"parent\.cmd\('(\w+)', ""(.*)""\);");
            Assert.True(call.Success, upload.Body);
            Command(call.Groups[1].Value, call.Groups[2].Value.Replace(@"\\", @"\"));
        }

        [Fact]
        public void TheRootFolderListsFoldersAndFiles()
        {
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "readme.txt"), "hello");
            Open();
            Assert.Contains(Virtual("sub"), site.Body);
            Assert.Contains("readme.txt", site.Body);
        }

        [Fact]
        public void FilesAndZipsAreUploaded()
        {
            Open();
            Upload("notes.txt", System.Text.Encoding.UTF8.GetBytes("my notes"), false);
            Assert.Equal("my notes", File.ReadAllText(Path.Combine(folder, "notes.txt")));
            Assert.Contains("notes.txt", site.Body);
            Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar("SELECT COUNT(*) FROM BASE_FileItems WHERE fileName = 'notes.txt' AND fileHash = '"
                + Rentara.FileManager.Domain.NBFileItem.CreateHash(Path.Combine(folder, "notes.txt")) + "'")));

            Upload("page.aspx", System.Text.Encoding.UTF8.GetBytes("<%@ Page %>"), false);
            Assert.False(File.Exists(Path.Combine(folder, "page.aspx")));

            using (MemoryStream zip = new MemoryStream())
            {
                using (Ionic.Zip.ZipFile archive = new Ionic.Zip.ZipFile())
                {
                    archive.AddEntry("docs/a.txt", "A");
                    archive.AddEntry("b.txt", "B");
                    archive.Save(zip);
                }
                Upload("docs.zip", zip.ToArray(), true);
            }
            Assert.Equal("A", File.ReadAllText(Path.Combine(folder, "docs", "a.txt")));
            Assert.Equal("B", File.ReadAllText(Path.Combine(folder, "b.txt")));
            Assert.Contains(Virtual("docs"), site.Body);
        }

        [Fact]
        public void FoldersAndFilesAreCreatedRenamedCopiedAndDeleted()
        {
            File.WriteAllText(Path.Combine(folder, "readme.txt"), "hello");
            Open();
            Command("addFolder", "new");
            Assert.True(Directory.Exists(Path.Combine(folder, "new")));
            Command("addFolder", "other");

            Command("rename", "folder:new¤renamed");
            Assert.True(Directory.Exists(Path.Combine(folder, "renamed")));
            Assert.False(Directory.Exists(Path.Combine(folder, "new")));
            Command("rename", "file:readme.txt¤notes.txt");
            Assert.Equal("hello", File.ReadAllText(Path.Combine(folder, "notes.txt")));

            site.PostBack(new Dictionary<string, string> { { "hfClipboard", "copy:file:" + Virtual("notes.txt") + ";folder:" + Virtual("other") } });
            Command("loadFiles", Virtual("renamed"));
            Command("paste", "");
            Assert.Equal("hello", File.ReadAllText(Path.Combine(folder, "renamed", "notes.txt")));
            Assert.True(Directory.Exists(Path.Combine(folder, "renamed", "other")));
            Assert.True(File.Exists(Path.Combine(folder, "notes.txt")));

            Command("paste", "");
            Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "renamed")).Length);

            Command("delete", "file:" + Virtual("renamed/notes.txt") + ";folder:" + Virtual("renamed/other"));
            Assert.False(File.Exists(Path.Combine(folder, "renamed", "notes.txt")));
            Assert.False(Directory.Exists(Path.Combine(folder, "renamed", "other")));
        }

        [Fact]
        public void ImagesAreShownTurnedCroppedAndResized()
        {
            File.WriteAllBytes(Path.Combine(folder, "pic.png"), Png(40, 20));
            string hash = Rentara.FileManager.Domain.NBFileItem.CreateHash(Path.Combine(folder, "pic.png"));
            Open();
            Command("refresh", ""); // listed once, the file is in the archive
            Assert.Contains("NBImage.axd?thumb=" + hash, site.Body);

            SiteClient images = new SiteClient();
            images.Cookies.Add(site.Cookies.GetCookies(new Uri(TestDatabase.SiteUrl)));
            images.Get("NBImage.axd?thumb=" + hash);
            Assert.Equal(HttpStatusCode.OK, images.Status);

            using (Bitmap jpg = new Bitmap(8, 8))
                jpg.Save(Path.Combine(folder, "photo.jpg"), ImageFormat.Jpeg);
            Command("manageImage", Virtual("photo.jpg"));
            Assert.Contains("photo.jpg", site.Body);

            Command("manageImage", Virtual("pic.png"));
            Func<string> temp = () => Regex.Match(site.Body, @"NBImage\.axd\?img=([^""&]+)").Groups[1].Value;
            Assert.NotEqual("", temp());

            images.Get("NBImage.axd?img=" + temp() + "&mode=fh");
            Assert.Equal(HttpStatusCode.OK, images.Status);
            Command("saveQMngrOverwrite", "");
            using (Bitmap bitmap = new Bitmap(Path.Combine(folder, "pic.png")))
                Assert.Equal(new[] { Color.White.ToArgb(), Color.Red.ToArgb() }, new[] { bitmap.GetPixel(0, 0).ToArgb(), bitmap.GetPixel(39, 0).ToArgb() });

            images.Get("NBImage.axd?img=" + temp() + "&mode=fr");
            Command("saveQMngrOverwrite", "");
            Assert.Equal(new Size(20, 40), SizeOf(Path.Combine(folder, "pic.png")));

            images.Get("NBImage.axd?img=" + temp() + "&mode=crop&val=" + HttpUtility.UrlEncode("0,0,10,12"));
            Command("saveQMngrOverwrite", "");
            Assert.Equal(new Size(10, 12), SizeOf(Path.Combine(folder, "pic.png")));

            Command("saveQMngrOverwrite", "", new Dictionary<string, string> { { "tbxWidth", "5" }, { "tbxHeight", "6" } });
            Assert.Equal(new Size(5, 6), SizeOf(Path.Combine(folder, "pic.png")));
        }

        [Fact]
        public void FilesAreLockedUnlockedAndFound()
        {
            File.WriteAllText(Path.Combine(folder, tag + "-report.txt"), "report " + tag);
            Open();
            Command("manageFile", Virtual(tag + "-report.txt"));
            Command("lockFile", "");
            string locks = "SELECT COUNT(*) FROM BASE_FileItems_Locks l, BASE_FileItems f WHERE l.fileId = f.fileId AND f.fileName = '" + tag + "-report.txt'";
            Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar(locks)));
            Command("refresh", "");
            Assert.Contains("locked", site.Body);
            Command("unlockFile", "");
            Assert.Equal(0, Convert.ToInt32(TestDatabase.Scalar(locks)));

            Command("search", tag + "-rep");
            Assert.Contains("title=\"" + tag + "-report.txt [", site.Body);
            Command("search", "nothing" + tag);
            Assert.DoesNotContain("title=\"" + tag + "-report.txt [", site.Body);
        }

        [Fact]
        public void TheProtectedFolderNeedsASignedInUser()
        {
            string file = Path.Combine(TestDatabase.SiteFolder, "Storage", "Users", tag + ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "secret " + tag);

            SiteClient anonymous = new SiteClient();
            anonymous.Get("Storage/Users/" + tag + ".txt");
            Assert.Contains("Missing credentials", anonymous.Body);
            Assert.DoesNotContain("secret", anonymous.Body);

            site.Get("Storage/Users/" + tag + ".txt");
            Assert.Equal("secret " + tag, site.Body);
        }
    }
}
