/*
 * Drives the site's file manager end to end with a client signed in through SiteClient.SignedIn.
 * Each test gets its own randomly named folder under the help-text images and sets up files there
 * on disk. It then issues page commands by postback, uploads through the upload page, or scripts a
 * headless browser. Results are checked on disk, in the BASE_FileItems tables and in the returned
 * HTML. Postback commands rely on Open having loaded the test folder first, while browser runs
 * find the same folder and user by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The file manager on the site: NBFileManagerPage.aspx with its commands (postbacks of hfCmd/hfValue),
    /// the upload page, NBImage.axd and GetFilesModule.
    /// </summary>
    public class FileManagerTests
    {
        /// <summary>
        /// Six hex characters of a new GUID give each test instance its own folder name and a
        /// marker for file contents and search terms, so runs don't see each other's files.
        /// </summary>
        private readonly string tag = "t" + Guid.NewGuid().ToString("N").Substring(0, 6);
        /// <summary>
        /// The physical folder behind the app-relative path that Virtual builds.
        /// </summary>
        private readonly string root = Path.Combine(TestDatabase.SiteFolder, "HelpTexts", "Images", "HelpTexts");
        private readonly string folder;
        /// <summary>
        /// Signed in once per test instance; its cookies are also handed to the upload client and
        /// its login to the browser script.
        /// </summary>
        private readonly SiteClient site = SiteClient.SignedIn("NBFMMayEdit");

        public FileManagerTests()
        {
            TestDatabase.UseRequest();
            folder = Path.Combine(root, tag);
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Builds the app-relative path the commands take; an empty name gives the test folder
        /// itself with no trailing slash, e.g. ~/HelpTexts/Images/HelpTexts/t1a2b3c.
        /// </summary>
        private string Virtual(string name)
        {
            return "~/HelpTexts/Images/HelpTexts/" + tag + (name == "" ? "" : "/" + name);
        }

        /// <summary>
        /// The page must load with parent=fm, and loadFiles then points the manager at the test
        /// folder so that later commands act there.
        /// </summary>
        private void Open()
        {
            site.Get("NBFileManagerPage.aspx?parent=fm");
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Command("loadFiles", Virtual(""));
        }

        /// <summary>
        /// The page reads the command from the hfCmd and hfValue hidden fields, posted with btnCmd
        /// as the submitting button; caller fields go in the same post. A failing status puts the
        /// body into the assert message.
        /// </summary>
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

        /// <summary>
        /// A white image with a red top-left pixel, so a flip or turn can be detected by where the
        /// red pixel lands.
        /// </summary>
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

        /// <summary>
        /// Only the dimensions are read; disposing the image releases the file so later steps can
        /// overwrite or delete it.
        /// </summary>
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
            // A second client shares the signed-in cookies so the upload page sees the same
            // session and user.
            SiteClient upload = new SiteClient();
            upload.Cookies.Add(site.Cookies.GetCookies(new Uri(TestDatabase.SiteUrl)));
            upload.Get("NBFileManagerUpload.aspx?folder=" + HttpUtility.UrlEncode(Virtual("")));
            Dictionary<string, string> fields = new Dictionary<string, string> { { "btnUpload", "Upload" } };
            if (extractZip) fields["cbxExtractZip"] = "on";
            upload.PostFile(fields, "fuFile", name, content);
            // The upload page answers with a script call to parent.cmd carrying a command name and
            // a quoted value; the test replays that command on the manager page, undoing the
            // script string's doubled backslashes first.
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
            // The uploaded file is expected to be registered once in BASE_FileItems under the hash
            // CreateHash gives for the stored file.
            Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar("SELECT COUNT(*) FROM BASE_FileItems WHERE fileName = 'notes.txt' AND fileHash = '"
                + Rentara.FileManager.Domain.NBFileItem.CreateHash(Path.Combine(folder, "notes.txt")) + "'")));

            // An upload named .aspx is expected to be refused, so no such file appears in the
            // folder.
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
                // With cbxExtractZip on, the entries land in the current folder with their inner
                // folders kept, and the new docs folder shows in the listing.
                Upload("docs.zip", zip.ToArray(), true);
            }
            Assert.Equal("A", File.ReadAllText(Path.Combine(folder, "docs", "a.txt")));
            Assert.Equal("B", File.ReadAllText(Path.Combine(folder, "b.txt")));
            Assert.Contains(Virtual("docs"), site.Body);
        }

        [Fact]
        public void FoldersAndFilesAreCreatedCopiedAndDeleted()
        {
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "hello");
            Open();
            Command("addFolder", "renamed");
            Assert.True(Directory.Exists(Path.Combine(folder, "renamed")));
            Command("addFolder", "other");

            // The clipboard is a hidden field posted on its own before the paste; its value is the
            // operation, then kind:path entries separated by semicolons.
            site.PostBack(new Dictionary<string, string> { { "hfClipboard", "copy:file:" + Virtual("notes.txt") + ";folder:" + Virtual("other") } });
            // Paste targets the folder loaded last, here renamed, so both the file and the other
            // folder are copied into it.
            Command("loadFiles", Virtual("renamed"));
            Command("paste", "");
            Assert.Equal("hello", File.ReadAllText(Path.Combine(folder, "renamed", "notes.txt")));
            Assert.True(Directory.Exists(Path.Combine(folder, "renamed", "other")));
            // A copy leaves the source in place.
            Assert.True(File.Exists(Path.Combine(folder, "notes.txt")));

            // Pasting the same clipboard again into a folder that already holds notes.txt is
            // expected to add a second file rather than overwrite, which gives two files.
            Command("paste", "");
            Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "renamed")).Length);

            // Delete takes the same semicolon-separated kind:path list as the clipboard.
            Command("delete", "file:" + Virtual("renamed/notes.txt") + ";folder:" + Virtual("renamed/other"));
            Assert.False(File.Exists(Path.Combine(folder, "renamed", "notes.txt")));
            Assert.False(Directory.Exists(Path.Combine(folder, "renamed", "other")));

            // Cut into a folder that has a file of that name: the moved file comes in as a copy beside it.
            File.WriteAllText(Path.Combine(folder, "renamed", "notes.txt"), "kept");
            site.PostBack(new Dictionary<string, string> { { "hfClipboard", "cut:file:" + Virtual("notes.txt") } });
            Command("paste", "");
            Assert.False(File.Exists(Path.Combine(folder, "notes.txt")));
            // Sorting by content makes the check independent of the names the copies get: the copy
            // left from the second paste, the newly moved one, and the kept file.
            Assert.Equal(new[] { "hello", "hello", "kept" }, Array.ConvertAll(Directory.GetFiles(Path.Combine(folder, "renamed")), File.ReadAllText).OrderBy(t => t));
        }

        /// <summary>
        /// Runs Browser/filemanager.js: the page in headless Chromium, signed in through /login/ as this test's user, in
        /// this test's folder; the steps go through the page's links and its script. Returns what the steps printed.
        /// </summary>
        private string InBrowser(params string[] steps)
        {
            // The browser script lives in the test project beside the site folder; its package is
            // installed only when missing, so later runs skip the download.
            string dir = Path.Combine(TestDatabase.SiteFolder, "..", "tests", "Enterprise.Tests", "Browser");
            if (!Directory.Exists(Path.Combine(dir, "node_modules", "playwright-core")))
                Run(dir, "npm", "install --no-save --no-package-lock --silent playwright-core@1.65.2");
            // The tag tells the script which folder to open; each step is passed as one quoted
            // argument so that steps with spaces or apostrophes stay whole.
            return Run(dir, "node", "filemanager.js " + tag + " \"" + string.Join("\" \"", steps) + "\"");
        }

        /// <summary>
        /// Runs a program in dir and passes the site address, the signed-in client's login and its
        /// password through environment variables.
        /// </summary>
        private string Run(string dir, string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments)
            {
                WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            start.EnvironmentVariables["SITE_URL"] = TestDatabase.SiteUrl;
            start.EnvironmentVariables["FM_USER"] = site.User.LoginName;
            start.EnvironmentVariables["FM_PASSWORD"] = "pw";
            using (Process process = Process.Start(start))
            {
                // Standard output is read to the end before standard error; the joined text is
                // both the return value and the message when the exit code is not 0.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, output);
                return output;
            }
        }

        [Fact]
        public void FilesAndFoldersAreRenamedAndLockedFromTheirControls()
        {
            File.WriteAllText(Path.Combine(folder, "readme.txt"), "hello " + tag);
            Directory.CreateDirectory(Path.Combine(folder, "old"));
            // Steps name items by their listing text. The file is ticked and renamed to a name
            // with an apostrophe and a space, the folder is selected and renamed, then the renamed
            // file is opened and locked.
            InBrowser("tick:readme.txt", "rename:Tom's notes.txt", "select:old", "rename:new", "open:Tom's notes.txt", "link:Lock");
            Assert.Equal("hello " + tag, File.ReadAllText(Path.Combine(folder, "Tom's notes.txt")));
            Assert.True(Directory.Exists(Path.Combine(folder, "new")));
            Assert.False(Directory.Exists(Path.Combine(folder, "old")));
            // Locks are counted through the file row whose hash matches the renamed file on disk.
            string locks = "SELECT COUNT(*) FROM BASE_FileItems_Locks l, BASE_FileItems f WHERE l.fileId = f.fileId AND f.fileHash = '"
                + Rentara.FileManager.Domain.NBFileItem.CreateHash(Path.Combine(folder, "Tom's notes.txt")) + "'";
            Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar(locks)));

            // A second browser run unlocks the file, and the count falling back to zero shows the
            // lock row is gone.
            InBrowser("open:Tom's notes.txt", "link:Unlock");
            Assert.Equal(0, Convert.ToInt32(TestDatabase.Scalar(locks)));
        }

        [Fact]
        public void ImagesAreCroppedAndTurnedInTheEditorAndKeepTheirOwnSizes()
        {
            File.WriteAllBytes(Path.Combine(folder, "pic.png"), Png(20, 40));
            using (Bitmap bmp = new Bitmap(30, 10))
            {
                bmp.SetPixel(0, 0, Color.Red);
                bmp.Save(Path.Combine(folder, "wide.bmp"), ImageFormat.Bmp);
            }
            // The crop to 8x6 saved as new is expected to propose pic_8x6.png and leave the source
            // alone. Turning pic.png right and overwriting swaps 20x40 to 40x20. The horizontal
            // flip of wide.bmp keeps it at 30x10 and moves the red pixel from x 0 to x 29.
            string output = InBrowser("open:pic.png", "crop:0,0,8,6", "save:new", "open:pic.png", "edited:btnFlipRight", "save:overwrite",
                "open:wide.bmp", "edited:btnFlipHorizontal", "save:overwrite");
            Assert.Contains("proposed pic_8x6.png", output);
            Assert.Equal(new Size(8, 6), SizeOf(Path.Combine(folder, "pic_8x6.png")));
            Assert.Equal(new Size(40, 20), SizeOf(Path.Combine(folder, "pic.png")));
            using (Bitmap wide = new Bitmap(Path.Combine(folder, "wide.bmp")))
            {
                Assert.Equal(new Size(30, 10), wide.Size);
                Assert.Equal(Color.Red.ToArgb(), wide.GetPixel(29, 0).ToArgb());
            }
        }

        [Fact]
        public void FilesAreReplacedArchivedFoundAndUploadedWithAPreview()
        {
            File.WriteAllText(Path.Combine(folder, "old.txt"), "old " + tag);
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "copy.txt"), "old " + tag);
            File.WriteAllText(Path.Combine(folder, "new.txt"), "new " + tag);
            File.WriteAllBytes(Path.Combine(folder, "new.png"), Png(6, 6));
            File.WriteAllBytes(Path.Combine(folder, "pic.png"), Png(7, 7));
            File.WriteAllText(Path.Combine(folder, tag + "-report.txt"), "report");
            string upload = Path.Combine(Path.GetTempPath(), tag + "-up.png");
            File.WriteAllBytes(upload, Png(9, 4));

            // In one run, ticking old.txt, choosing Replace and opening new.txt as the replacement
            // is expected to overwrite old.txt and also sub/copy.txt, which holds the same text.
            // The print steps capture the image-archive panel around adding new.png and editing
            // pic.png. Carriage returns are removed so the multi-line checks match.
            string output = InBrowser("tick:old.txt", "link:Replace", "open:new.txt", "replace",
                "open:new.png", "print:updImgArchive", "link:Add to the archive", "print:updImgArchive", "open:pic.png", "button:btnEdit",
                "print:updImgArchive", "tab:Meta", "visible:imgMeta", "search:" + tag + "-rep", "print:listFiles", "button:btnCancel",
                "print:displayPath", "upload:" + upload).Replace("\r", "");
            Assert.Equal("new " + tag, File.ReadAllText(Path.Combine(folder, "old.txt")));
            Assert.Equal("new " + tag, File.ReadAllText(Path.Combine(folder, "sub", "copy.txt")));
            Assert.Contains("updImgArchive: Image archive Show Not in the archive.", output);
            // The output has a step line before each step's printed text, so these checks tie each
            // panel text to the step that came just before it.
            Assert.Contains("step link:Add to the archive\nstep print:updImgArchive\nupdImgArchive: Image archive Show new.png", output);
            Assert.Contains("step button:btnEdit\nstep print:updImgArchive\nupdImgArchive: Image archive Show pic.png", output);
            Assert.Contains("imgMeta visible: true", output);
            // Searching for part of the report's name lists it, and the six-byte file is shown as
            // 1 kB.
            Assert.Contains("listFiles: " + tag + "-report.txt 1 kB\n", output);
            // After cancelling the search, the display path is the test folder without the leading
            // tilde.
            Assert.Contains("displayPath: /HelpTexts/Images/HelpTexts/" + tag + "\n", output);
            // The file uploaded through the page keeps its name and its 9x4 size.
            Assert.Equal(new Size(9, 4), SizeOf(Path.Combine(folder, tag + "-up.png")));
        }

        [Fact]
        public void TheImageHandlerShowsOnlyTheSessionsWorkingCopies()
        {
            File.WriteAllBytes(Path.Combine(folder, "pic.png"), Png(5, 5));
            Open();
            // The handler is asked for a file on disk by its full path; an empty 200 answer is
            // expected, since the file is not a working copy of this session.
            site.Get("NBImage.axd?img=" + HttpUtility.UrlEncode(Path.Combine(folder, "pic.png")));
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Equal("", site.Body);
        }

        [Fact]
        public void TheTextsAreThoseOfTheUserInterfaceLanguage()
        {
            string key = "Key" + tag;
            // One key gets a text for the empty language and one for sv, and ResetResources is
            // called after the writes so AllResources reflects them: en-GB is expected to get the
            // empty-language text and sv-SE the sv text.
            Rentara.Repository.NBResourceRepository.Current.SetResource("NBFileManager", key, "", "Folder");
            Rentara.Repository.NBResourceRepository.Current.SetResource("NBFileManager", key, "sv", "Mapp");
            Rentara.FileManager.NBFileManager.ResetResources();
            // The UI culture belongs to the thread, so it is put back in finally for whatever runs
            // next on this thread.
            System.Globalization.CultureInfo ui = System.Threading.Thread.CurrentThread.CurrentUICulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-GB");
                Assert.Equal("Folder", Rentara.FileManager.NBFileManager.AllResources[key]);
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("sv-SE");
                Assert.Equal("Mapp", Rentara.FileManager.NBFileManager.AllResources[key]);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = ui;
            }
        }

        [Fact]
        public void TheProtectedFolderNeedsASignedInUser()
        {
            // The file under Storage/Users is asked for without cookies and then with the
            // signed-in client; only the second may get its content.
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
