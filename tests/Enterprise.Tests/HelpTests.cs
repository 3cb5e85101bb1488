/*
 * Each test uses a fresh PM1_ key and a single client, so each postback goes to the page that
 * client fetched last. Texts saved under the key are found in the help tables with app prefix PM
 * and appear when RenderHelp is asked for level PM1. Results are checked in the returned HTML, in
 * the text, draft and menu-item tables, and in the panel list of partial postbacks. The tag-image
 * test instead runs in-process through a hand-made request that captures the response bytes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using TELVIRIX.HelpModule.Web.Handlers;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The help texts on the site: EditHelp (drafts, history, previews, publishing), RenderHelp, ViewHelp,
    /// Statistics, the language drop-down, the help tree; in edit mode (Host help-dev.example).
    /// </summary>
    public class HelpTests
    {
        private readonly string key = "PM1_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly SiteClient site = new SiteClient { Host = "help-dev.example" };

        /// <summary>
        /// Two headings, so a save is expected to create two menu items: key_1 for Intro and key_2
        /// for Details.
        /// </summary>
        private const string Text = "<h1>Intro</h1><p>Hello world</p><h2>Details</h2><p>More text</p>";

        /// <summary>
        /// Loads the editor for the key and language; with fields, posts them back to that page, so
        /// a save button among them saves whatever hfContent carries.
        /// </summary>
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

        /// <summary>
        /// Posts back the last page with the named button present; the button's value does not
        /// matter.
        /// </summary>
        private void Click(string button, Dictionary<string, string> fields = null)
        {
            Dictionary<string, string> all = fields ?? new Dictionary<string, string>();
            all[button] = "x";
            site.PostBack(all);
            Assert.True(site.Status == HttpStatusCode.OK, site.Body);
        }

        /// <summary>
        /// A partial postback of the last page, as the UpdatePanel of the control sends it; returns the panels sent back.
        /// </summary>
        private string[] PartialPostBack(string panel, string control, Dictionary<string, string> fields)
        {
            // The script manager field names the panel and the control that caused the postback,
            // and __ASYNCPOST marks the request as partial; Partial is reset in finally so later
            // requests are full ones.
            fields["ScriptManager1"] = panel + "|" + control;
            fields["__ASYNCPOST"] = "true";
            fields[control] = "";
            site.Partial = true;
            try
            {
                site.PostBack(fields);
            }
            finally
            {
                site.Partial = false;
            }
            Assert.True(site.Status == HttpStatusCode.OK, site.Body);
            // A partial response is a pipe-delimited stream, and each updatePanel entry carries
            // its panel id right after the type, which is what is collected.
            return Regex.Matches(site.Body, @"\|updatePanel\|([^|]*)\|").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>
        /// Publishes Text in uk, then saves a draft of it with this text.
        /// </summary>
        private void SaveWithDraft(string draft)
        {
            // The first save publishes Text. The page is then reloaded so that the draft is added
            // against the published text, and the last save writes the draft while the published
            // text stays as it was.
            Edit("uk", new Dictionary<string, string> { { "nbeHelpText$hfContent", Text }, { "btnSave", "Save" } });
            Edit("uk");
            Click("btnAddDraft");
            Click("btnSave", new Dictionary<string, string> { { "nbeHelpText$hfContent", draft } });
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
            // Text's two headings give two menu items for the key in uk.
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM BASE_HelpMenuItems WHERE ParentKey = '" + key + "' AND Language = 'uk'")));

            site.Get("EZHelp/Dialogs/RenderHelp.aspx?lvl=PM1&lang=uk");
            Assert.Contains("Hello world", site.Body);
            Assert.Contains("More text", site.Body);

            site.Get("EZHelp/Dialogs/ViewHelp.aspx?key=" + key + "&lang=se");
            Assert.Contains("<p>Hej</p>", site.Body);
            // In the view, the se heading comes back as a link, and the uk text must not appear in
            // the se view.
            Assert.Contains(">Inledning</a>", site.Body);
            Assert.DoesNotContain("Hello world", site.Body);

            site.Get("EZHelp/Dialogs/ViewHelp.aspx?key=" + key + "&lang=uk");
            // The second heading's link carries m=key_2 and the same language.
            Assert.Contains("href='ViewHelp.aspx?key=" + key + "&m=" + key + "_2&lang=uk'>Details</a>", site.Body);

            // The editor's help tree holds the headings, Details below Intro, and links them into the text; after a postback too.
            Edit("uk");
            // Whitespace is collapsed so the pattern can check that node key_1 holds Intro and
            // comes before key_2, whatever the line breaks in the markup.
            Assert.Matches("id=\"" + key + "_1\"[^>]*>.*?Intro.*?id=\"" + key + "_2\"", Regex.Replace(site.Body, @"\s+", " "));
            // Changing the edit language by postback must render the tree again with its
            // insertLink handlers.
            site.PostBack(new Dictionary<string, string> { { "ddlLangCtrlEdit$ddl", "uk" }, { "__EVENTTARGET", "ddlLangCtrlEdit$ddl" } });
            Assert.Matches("class=\"linknode " + key + " linkable\" id=\"" + key + "_1\"[^>]*onclick=\"insertLink\\(&#39;ViewHelp\\.aspx\\?key=" + key, site.Body);

            // A text saved with no heading left has no menu items.
            Edit("uk", new Dictionary<string, string> { { "nbeHelpText$hfContent", "<p>No headings</p>" }, { "btnSave", "Save" } });
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM BASE_HelpMenuItems WHERE ParentKey = '" + key + "' AND Language = 'uk'")));
        }

        [Fact]
        public void TickingVersionsOfTheHistoryShowsThemInAPartialPostback()
        {
            // The draft changes two words of the published text, so version 0 is the published
            // text and version 1 the draft.
            SaveWithDraft(Text.Replace("Hello world", "Hello new brave world"));
            // The draft language chosen in its list; the tree keeps the draft mark.
            site.PostBack(new Dictionary<string, string> { { "ddlLangCtrlDraft$ddl", "uk" }, { "__EVENTTARGET", "ddlLangCtrlDraft$ddl" } });
            Assert.Contains("class=\"linknode " + key + " linkable draft\"", site.Body);
            // The full page is saved and put back as Body before the next partial postback, since
            // a partial response replaces it.
            string page = site.Body;

            // showDraft with 0 is expected to refresh both the preview and the history-label
            // panels and show version 0, which is the published text.
            string[] panels = PartialPostBack("upPreviewEditorInner", "btnCmd", new Dictionary<string, string> { { "hfCmdName", "showDraft" }, { "hfCmdValue", "0" } });
            Assert.Contains("upPreviewEditorInner", panels);
            Assert.Contains("upHistoryLabel", panels);
            Assert.Contains("Version: 0", site.Body);
            Assert.Contains("Hello world", site.Body);

            site.Body = page;
            // diffDraft takes two versions as 0,1; inserted words are wrapped in ins with class
            // diffins, and "new brave" counts as two changed words.
            PartialPostBack("upPreviewEditorInner", "btnCmd", new Dictionary<string, string> { { "hfCmdName", "diffDraft" }, { "hfCmdValue", "0,1" } });
            Assert.Contains("Diff: version 0 - 1 (2 changed words)", site.Body);
            Assert.Contains("Hello <ins class=\"diffins\">new brave </ins>world", site.Body);
        }

        [Fact]
        public void PublishingGivesEachLanguageTheHeadingsOfItsText()
        {
            // Both languages are published, a draft is added on se and saved with two headings,
            // then uk is reopened and saved with one heading; the single publish is expected to
            // give each language the menu titles of its own text.
            Edit("uk", new Dictionary<string, string> { { "nbeHelpText$hfContent", Text }, { "btnSave", "Save" } });
            Edit("se", new Dictionary<string, string> { { "nbeHelpText$hfContent", "<h1>Inledning</h1><p>Hej</p>" }, { "btnSave", "Save" } });
            Click("btnAddDraft");
            Click("btnSave", new Dictionary<string, string> { { "nbeHelpText$hfContent", "<h1>Inledning ny</h1><p>Hej</p><h2>Ny del</h2>" } });
            Edit("uk");
            Click("btnSave", new Dictionary<string, string> { { "nbeHelpText$hfContent", "<h1>Intro new</h1>" } });
            Click("btnPublishDraft");

            // Reads the titles of menu keys _1 to _3 for a language and skips missing ones, so uk
            // having only one title shows that its old Details item was removed.
            Func<string, string> titles = lang => string.Join(",", Enumerable.Range(1, 3).Select(i => Scalar("SELECT Title FROM BASE_HelpMenuItems WHERE MenuKey = '"
                + key + "_" + i + "' AND Language = '" + lang + "'") as string).Where(t => t != null));
            Assert.Equal("Intro new", titles("uk"));
            Assert.Equal("Inledning ny,Ny del", titles("se"));
        }

        [Fact]
        public void DraftsAreSavedComparedPublishedAndUndone()
        {
            Edit("uk", new Dictionary<string, string> { { "nbeHelpText$hfContent", Text }, { "btnSave", "Save" } });
            Edit("uk");
            Click("btnAddDraft");
            // Adding a draft makes the publish button appear.
            Assert.Contains("name=\"btnPublishDraft\"", site.Body);
            Click("btnSave", new Dictionary<string, string> { { "nbeHelpText$hfContent", Text.Replace("Hello world", "Hello new brave world") } });
            // Saving a draft leaves the published text unchanged and stores the new text as the
            // current draft row.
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
            // Publishing stamps version 1 with a publish date, and the menu items are read from
            // the published text.
            Assert.NotNull(Scalar("SELECT PublishDate FROM BASE_HelpTextDrafts WHERE HelpKey = '" + key + "' AND Language = 'uk' AND Version = 1"));
            Assert.Equal("Intro", Scalar("SELECT Title FROM BASE_HelpMenuItems WHERE MenuKey = '" + key + "_1' AND Language = 'uk'"));

            Edit("uk");
            Click("btnAddDraft");
            Click("btnSave", new Dictionary<string, string> { { "nbeHelpText$hfContent", "<h1>Gone</h1>" } });
            // Undoing an unpublished draft keeps the published text, leaves no unpublished draft
            // row above version 0, and brings back the add-draft button.
            Click("btnUndoDraft");
            Assert.Contains("brave", Published("uk"));
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM BASE_HelpTextDrafts WHERE HelpKey = '" + key + "' AND Language = 'uk' AND PublishDate IS NULL AND Version > 0")));
            Assert.Contains("name=\"btnAddDraft\"", site.Body);
        }

        [Fact]
        public void StatisticsCountTheChangedWordsOfDrafts()
        {
            // Replacing "More text" with "More and better text here" changes three words: and,
            // better and here.
            SaveWithDraft(Text.Replace("More text", "More and better text here"));

            site.Get("EZHelp/Dialogs/Statistics.aspx?lang=uk");
            // Singleline lets the tempered pattern pick the one table row that contains the key
            // without running past its closing tr.
            string row = Regex.Match(site.Body, "<tr class='row[^']*'>(?:(?!</tr>).)*" + key + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
            Assert.Contains("<span class='diff'>3</span>", row);
            Assert.Contains("viewDiff(this,\"" + key + "\",1)", row);
            // One row a key, though it has two headings; the total is the sum of the rows.
            Assert.Single(Regex.Matches(site.Body, "<span class='key'>" + key + "</span>").Cast<Match>());
            Assert.Contains("<tr class='sum'><td class='n' colspan='5'>" + Regex.Matches(site.Body, "<span class='diff'>(\\d+)</span>").Cast<Match>()
                .Sum(m => int.Parse(m.Groups[1].Value)) + "</td>", site.Body);

            // The diff command takes key:version in hfVal.
            site.PostBack(new Dictionary<string, string> { { "hfCmd", "diff" }, { "hfVal", key + ":1" }, { "btnCmd", "" } });
            Assert.Contains("More <ins class=\"diffins\">and better </ins>text<ins class=\"diffins\"> here</ins>", site.Body);
        }

        [Fact]
        public void TheLanguageListShowsTheActiveLanguagesAndKeepsTheChoice()
        {
            // Opening in se must preselect Swedish and still offer English; after a save the
            // choice is kept and the text is published under se.
            string body = Edit("se");
            Match edit = Regex.Match(body, "<select name=\"ddlLangCtrlEdit\\$ddl\".*?</select>", RegexOptions.Singleline);
            Assert.Contains("<option value=\"uk\">English</option>", edit.Value);
            Assert.Contains("<option selected=\"selected\" value=\"se\">Swedish</option>", edit.Value);

            Click("btnSave", new Dictionary<string, string> { { "nbeHelpText$hfContent", "<p>Svensk</p>" } });
            Assert.Contains("<option selected=\"selected\" value=\"se\">Swedish</option>", Regex.Match(site.Body, "<select name=\"ddlLangCtrlEdit\\$ddl\".*?</select>", RegexOptions.Singleline).Value);
            Assert.Equal("<p>Svensk</p>", Published("se"));
        }

        [Fact]
        public void TheEditorsToolbarHasItsImagesAndTitles()
        {
            string body = Edit("uk");
            Assert.Contains("title=\"Bold\"", body);
            Assert.Contains("<option value=\"&lt;h1&gt;\">Heading 1</option>", body);
            Assert.Contains("SelectCmd('formatblock', this);\" title=\"Format\"", body);
            Assert.Contains("SelectCmd('fontsize', this);\" title=\"Font size\"", body);
            // Toolbar image paths are collected without duplicates; at least 20 are expected, and
            // each must load with status 200.
            string[] images = Regex.Matches(body, "src=\"(/NBEditor/Images/[^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToArray();
            Assert.True(images.Length >= 20);
            foreach (string image in images)
            {
                site.Get(image);
                Assert.Equal(HttpStatusCode.OK, site.Status);
            }
        }

        /// <summary>
        /// A request whose response body is kept as bytes.
        /// </summary>
        private class CapturingRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            /// <summary>
            /// Gathers the response bytes that the request receives through SendResponseFromMemory,
            /// so the image can be decoded from them afterwards.
            /// </summary>
            public readonly MemoryStream Body = new MemoryStream();

            /// <summary>
            /// The base request is for tag.png with an empty query and discards anything written to
            /// its text writer.
            /// </summary>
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
                // GetTagImage may end the response with a ThreadAbortException; ResetAbort cancels
                // the abort so the test can go on to check the content type and bytes.
                new ImageHandler().GetTagImage("Draft", 1, context.Response);
            }
            catch (System.Threading.ThreadAbortException)
            {
                System.Threading.Thread.ResetAbort();
            }
            Assert.Equal("image/png", context.Response.ContentType);
            request.Body.Position = 0;
            // The bytes must decode as an image that is wider than it is tall and more than 10
            // pixels high.
            using (Image image = Image.FromStream(request.Body))
                Assert.True(image.Width > image.Height && image.Height > 10);
        }
    }
}
