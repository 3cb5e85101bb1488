using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using TELVIRIX.HelpModule.Web.Handlers;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The help texts of 002/015 on the site: EditHelp (drafts, history, previews, publishing), RenderHelp, ViewHelp,
    /// Statistics, the language drop-down, the help tree; in edit mode (Host help-dev.example).
    /// </summary>
    public class HelpTests
    {
        private readonly string key = "PM1_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly SiteClient site = new SiteClient { Host = "help-dev.example" };

        private const string Text = "<h1>Intro</h1><p>Hello world</p><h2>Details</h2><p>More text</p>";

        private string Edit(string lang, Dictionary<string, string> fields = null)
        {
            site.Get("EZHelp/Dialogs/EditHelp.aspx?key=" + key + "&lang=" + lang);
            Assert.True(site.Status == HttpStatusCode.OK, site.Body);
            if (fields != null)
            {
                site.PostBack(fields);
                Assert.True(site.Status == HttpStatusCode.OK, site.Body);
            }
            return site.Body;
        }

        private void Click(string button, Dictionary<string, string> fields = null)
        {
            Dictionary<string, string> all = fields ?? new Dictionary<string, string>();
            all[button] = "x";
            site.PostBack(all);
            Assert.True(site.Status == HttpStatusCode.OK, site.Body);
        }

        private static object Scalar(string sql)
        {
            return TestDatabase.Scalar(sql);
        }

        private string Published(string lang)
        {
            return (string)Scalar("SELECT HelpText FROM BASE_HelpTexts WHERE AppPrefix = 'PM' AND HelpKey = '" + key + "' AND Language = '" + lang + "'");
        }

        [Fact]
        public void TextsAreSavedRenderedAndViewedInTheirLanguage()
        {
            Edit("uk", new Dictionary<string, string> { { "nbeHelpText$hfContent", Text }, { "btnSave", "Save" } });
            Edit("se", new Dictionary<string, string> { { "nbeHelpText$hfContent", "<h1>Inledning</h1><p>Hej</p>" }, { "btnSave", "Save" } });
            Assert.Equal(Text, Published("uk"));
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM BASE_HelpMenuItems WHERE ParentKey = '" + key + "' AND Language = 'uk'")));

            site.Get("EZHelp/Dialogs/RenderHelp.aspx?lvl=PM1&lang=uk");
            Assert.Contains("Hello world", site.Body);
            Assert.Contains("More text", site.Body);

            site.Get("EZHelp/Dialogs/ViewHelp.aspx?key=" + key + "&lang=se");
            Assert.Contains("<p>Hej</p>", site.Body);
            Assert.Contains(">Inledning</a>", site.Body);
            Assert.DoesNotContain("Hello world", site.Body);

            site.Get("EZHelp/Dialogs/ViewHelp.aspx?key=" + key + "&lang=uk");
            Assert.Contains("href='ViewHelp.aspx?key=" + key + "&m=" + key + "_2&lang=uk'>Details</a>", site.Body);

            // The editor's help tree holds the headings, Details below Intro.
            Edit("uk");
            Assert.Matches("id=\"" + key + "_1\"[^>]*>.*?Intro.*?id=\"" + key + "_2\"", Regex.Replace(site.Body, @"\s+", " "));
        }

        [Fact]
        public void DraftsAreSavedComparedPublishedAndUndone()
        {
            Edit("uk", new Dictionary<string, string> { { "nbeHelpText$hfContent", Text }, { "btnSave", "Save" } });
            Edit("uk");
            Click("btnAddDraft");
            Assert.Contains("name=\"btnPublishDraft\"", site.Body);
            Click("btnSave", new Dictionary<string, string> { { "nbeHelpText$hfContent", Text.Replace("Hello world", "Hello new brave world") } });
            Assert.Equal(Text, Published("uk"));
            Assert.Contains("brave", (string)Scalar("SELECT HelpText FROM BASE_HelpTextDrafts WHERE HelpKey = '" + key + "' AND Language = 'uk' AND IsCurrent = 1"));

            // The history and the previews of the draft language, set to uk.
            Dictionary<string, string> uk = new Dictionary<string, string> { { "ddlLangCtrlDraft$ddl", "uk" } };
            Click("btnViewDraft", uk);
            Assert.Contains("id='trDiff_0'", site.Body);
            Assert.Contains("id='trDiff_1'", site.Body);
            Assert.Contains("Hello new brave world", site.Body);
            Click("btnViewPublished", uk);
            Assert.Contains("Published version", site.Body);
            Click("btnViewDiff", uk);
            Assert.Contains("Hello <ins class=\"diffins\">new brave </ins>world", site.Body);
            Assert.Contains("(2 changed words)", site.Body);

            Click("btnPublishDraft");
            Assert.Contains("brave", Published("uk"));
            Assert.NotNull(Scalar("SELECT PublishDate FROM BASE_HelpTextDrafts WHERE HelpKey = '" + key + "' AND Language = 'uk' AND Version = 1"));
            Assert.Equal("Intro", Scalar("SELECT Title FROM BASE_HelpMenuItems WHERE MenuKey = '" + key + "_1' AND Language = 'uk'"));

            Edit("uk");
            Click("btnAddDraft");
            Click("btnSave", new Dictionary<string, string> { { "nbeHelpText$hfContent", "<h1>Gone</h1>" } });
            Click("btnUndoDraft");
            Assert.Contains("brave", Published("uk"));
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM BASE_HelpTextDrafts WHERE HelpKey = '" + key + "' AND Language = 'uk' AND PublishDate IS NULL AND Version > 0")));
            Assert.Contains("name=\"btnAddDraft\"", site.Body);
        }

        [Fact]
        public void StatisticsCountTheChangedWordsOfDrafts()
        {
            Edit("uk", new Dictionary<string, string> { { "nbeHelpText$hfContent", Text }, { "btnSave", "Save" } });
            Edit("uk");
            Click("btnAddDraft");
            Click("btnSave", new Dictionary<string, string> { { "nbeHelpText$hfContent", Text.Replace("More text", "More and better text here") } });

            site.Get("EZHelp/Dialogs/Statistics.aspx?lang=uk");
            string row = Regex.Match(site.Body, "<tr class='row[^']*'>(?:(?!</tr>).)*" + key + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
            Assert.Contains("<span class='diff'>3</span>", row);
            Assert.Contains("viewDiff(this,\"" + key + "\",1)", row);

            site.PostBack(new Dictionary<string, string> { { "hfCmd", "diff" }, { "hfVal", key + ":1" }, { "btnCmd", "" } });
            Assert.Contains("More <ins class=\"diffins\">and better </ins>text<ins class=\"diffins\"> here</ins>", site.Body);
        }

        [Fact]
        public void TheLanguageListShowsTheActiveLanguagesAndKeepsTheChoice()
        {
            string body = Edit("se");
            Match edit = Regex.Match(body, "<select name=\"ddlLangCtrlEdit\\$ddl\".*?</select>", RegexOptions.Singleline);
            Assert.Contains("<option value=\"uk\">English</option>", edit.Value);
            Assert.Contains("<option selected=\"selected\" value=\"se\">Swedish</option>", edit.Value);

            Click("btnSave", new Dictionary<string, string> { { "nbeHelpText$hfContent", "<p>Svensk</p>" } });
            Assert.Contains("<option selected=\"selected\" value=\"se\">Swedish</option>", Regex.Match(site.Body, "<select name=\"ddlLangCtrlEdit\\$ddl\".*?</select>", RegexOptions.Singleline).Value);
            Assert.Equal("<p>Svensk</p>", Published("se"));
        }

        /// <summary>
        /// A request whose response body is kept as bytes.
        /// </summary>
        private class CapturingRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            public readonly MemoryStream Body = new MemoryStream();

            public CapturingRequest() : base("tag.png", "", TextWriter.Null) { }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
            }
        }

        [Fact]
        public void ATagImageIsAPng()
        {
            TestDatabase.UseRequest();
            CapturingRequest request = new CapturingRequest();
            HttpContext context = new HttpContext(request);
            try
            {
                new ImageHandler().GetTagImage("Draft", 1, context.Response);
            }
            catch (System.Threading.ThreadAbortException)
            {
                System.Threading.Thread.ResetAbort();
            }
            Assert.Equal("image/png", context.Response.ContentType);
            request.Body.Position = 0;
            using (Image image = Image.FromStream(request.Body))
                Assert.True(image.Width > image.Height && image.Height > 10);
        }
    }
}
