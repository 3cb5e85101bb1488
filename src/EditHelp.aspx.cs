/*
 * Edits one help text, chosen by key and language, with a draft workflow. When a draft exists the
 * editor loads the draft and Save writes it back; otherwise the editor loads the published text,
 * and Save stores that text and rebuilds its menu headings. A second language dropdown drives a
 * read-only preview pane and a version history table, where the user can switch between published,
 * draft and diff views. Client script sends history commands through two hidden fields and the
 * hidden btnCmd button. HasDraft is read from the repository once per page instance and then
 * cached, and undo clears that cache before refreshing the page.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TELVIRIX.HelpModule.Domain;
using Rentara.Repository;
using PM.HelpModule.Web;
using TELVIRIX.HelpModule.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Profile;
using System.Web.SessionState;
using Rentara.FileManager;
using System.Web.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Diff;
using System.Web;

public class Dialogs_EditHelp : PMHelpBasePage, IRequiresSessionState
{
    /// <summary>
    /// Server controls declared in markup. ddlLangCtrlEdit picks the language being edited
    /// (Language), and ddlLangCtrlDraft picks the one shown in the preview and history
    /// (LanguageDraft).
    /// </summary>
    protected CheckBox cbxAdvancedMode;
    protected Label lblHelpKey;
    protected HelpTexts_Controls_DdlLanguagesControl ddlLangCtrlDraft;
    protected Button btnHistory;
    protected UpdatePanel upBtnHistory;
    protected Label lblVersion;
    protected Label lblCreateDate;
    protected Label lblChangeDate;
    protected Label lblPublishDate;
    protected HtmlTable tblDraft;
    protected Button btnViewPublished;
    protected Button btnViewDraft;
    protected Button btnViewDiff;
    protected Button btnViewHTML;
    protected HtmlGenericControl divHistory;
    protected UpdatePanel upDraftHistory;
    protected Label lblHistoryStatus;
    protected UpdatePanel upHistoryLabel;
    protected HtmlGenericControl previewEditor;
    protected HiddenField hfCmdName;
    protected HiddenField hfCmdValue;
    protected Button btnCmd;
    protected UpdatePanel upPreviewEditorInner;
    protected UpdatePanel upPreviewEditor;
    protected HelpTexts_Controls_DdlLanguagesControl ddlLangCtrlEdit;
    protected Controls_NBEditor nbeHelpText;
    protected UpdatePanel upEditor;
    protected Label lblStatus;
    protected Button btnAddDraft;
    protected Button btnQuickPublishDraft;
    protected Button btnPublishDraft;
    protected Button btnUndoDraft;
    protected Button btnSave;
    protected Button btnSaveAndView;
    protected UpdatePanel UpdatePanel1;
    protected NBFileManagerControl NBFileManager1;
    protected HelpTree helpTree;
    protected HtmlForm form1;

     /// <summary>
     /// Typed view of the request's profile, cast to the generated profile class.
     /// </summary>
     protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Typed view of the running application object, cast to the generated global class.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    #region Page Overrides

    /// <summary>
    /// The default comes from the base page's language, because the Language property below is
    /// hidden and reads this dropdown instead. It is assigned before base.OnInit runs.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        ddlLangCtrlEdit.DefaultValue = base.Language;
        base.OnInit(e);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on the first request only, setting up the title, both dropdowns, the history table,
        // the editor toolbar, the editor content and the preview. Later requests change these only
        // through the event handlers.
        if (!IsPostBack)
        {
            Page.Title += string.Format(" - {0} [{1}]", Key, Language);
            lblHelpKey.Text = Key;

            ddlLangCtrlEdit.SetSelectedValue(base.Language);
            // The preview language defaults to the other language: editing "uk" previews "se", and
            // editing any other language previews "uk".
            ddlLangCtrlDraft.SetSelectedValue(Language == "uk" ? "se" : "uk");

            InitVersions();

            string contextPath = Request.ApplicationPath;
            // Adds a trailing slash so the image paths below join correctly. For example, "/app"
            // becomes "/app/", while a root "/" stays as it is.
            if (!contextPath.EndsWith("/")) contextPath += "/";
            // Custom toolbar whose image buttons call editor commands that raise or lower all
            // headers or insert a paragraph. {0} is the application path.
            nbeHelpText.CustomToolBars = string.Format("<table cellpadding=\"0\" cellspacing=\"0\"><tr><td><img alt=\"#\" src=\"{0}NBEditor/Images/toolbarHeader.png\"></td><td class=\"btn\"><img title=\"Increase all headers\" alt=\"Increase all headers\" onclick=\"nbeHelpText.Command('incDisp');\" src=\"{0}NBEditor/Images/hplus.png\"></td><td class=\"btn\"><img title=\"Decrease all headers\" alt=\"Decrease all headers\" onclick=\"nbeHelpText.Command('decDisp');\" src=\"{0}NBEditor/Images/hminus.png\"></td><td class=\"btn\"><img title=\"Insert paragraph\" alt=\"Insert paragraph\" onclick=\"nbeHelpText.Command('insertparagraph');\" src=\"{0}NBEditor/Images/paragraph.png\"></td></tr></table>", contextPath);

            InitHelp();
            ReloadPreviewTexts();
        }
        // The tree's nodes keep their marks in memory only (helpTree has no view state): it is built on every request.
        RenderHelpTree(helpTree, KeyPrefix, Language);
        // Turns each tree node into an insert action. Clicking a node passes its URL to the
        // client's insertLink, and the "#" link together with return false stops the browser from
        // navigating.
        foreach (HelpTreeNode n in helpTree.AllNodes)
        {
            n.Attributes["onclick"] = "insertLink('" + n.NavigateUrl + "'); return false;";
            n.NavigateUrl = "#";
        }
    }

    #endregion

    /// <summary>
    /// Null until first read. A page instance serves one request, so this caches the repository
    /// lookup for that request only.
    /// </summary>
    private bool? m_hasDraft = null;
    protected bool HasDraft
    {
        get {
            if (m_hasDraft == null) {
                bool _hasDraft;
                (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, Key, Language, out _hasDraft);
                m_hasDraft = _hasDraft;
            }
            return m_hasDraft.Value; 
        }
    }

    private void InitHelp()
    {
        // With a draft, the draft text goes into the editor and the editor iframe gets the "draft"
        // class. Without one, the published text is loaded and the class is removed. Each branch
        // registers its script under its own key.
        if (HasDraft) {
            bool _hasDraft;
            nbeHelpText.Content = (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, Key, Language, out _hasDraft);
            ScriptManager.RegisterStartupScript(this, GetType(), "initEditor", "$('.nbe_contentWrapper iframe').addClass('draft');", true);
        } else {
            nbeHelpText.Content = (Repository as NBRepository).GetHelpText(ApplicationPrefix, Key, Language);
            ScriptManager.RegisterStartupScript(this, GetType(), "uninitEditor", "$('.nbe_contentWrapper iframe').removeClass('draft');", true);
        }

        // The draft buttons, history and diff views show only when a draft exists; Add draft shows
        // only when none does.
        btnAddDraft.Visible = !HasDraft;
        btnPublishDraft.Visible = HasDraft;
        btnQuickPublishDraft.Visible = HasDraft;
        btnUndoDraft.Visible = HasDraft;
        btnHistory.Visible = HasDraft;
        btnViewDraft.Visible = HasDraft;
        btnViewDiff.Visible = HasDraft;
        upEditor.Update();
    }

    private void ReloadPreviewTexts()
    {
        // The preview shows GetHelpText for the preview language, not the draft.
        LoadText(LanguageDraft, -1);
    }

    private void LoadText(string language, int version)
    {
        string helpText = (Repository as NBRepository).GetHelpText(ApplicationPrefix, Key, language);
        previewEditor.InnerHtml = helpText;
        // Registered so the client-side bindHistoryDiff runs again once the updated panel arrives.
        ScriptManager.RegisterStartupScript(this, GetType(), "bindHistoryDiff", "bindHistoryDiff();", true);
        upPreviewEditor.Update();
    }

    #region Events

    protected void btnSave_Click(object sender, EventArgs e)
    {
        string helpText = nbeHelpText.Content;
        // Rewrites absolute image URLs to the relative "../Images/HelpTexts/" form before storing.
        // Matching ignores case, and each match value then has every occurrence with exactly that
        // casing replaced by string.Replace.
        Regex r2 = new Regex("/velvetix/PM/modules/HelpTexts/Images/HelpTexts/", RegexOptions.IgnoreCase);
        foreach (Match m in r2.Matches(helpText))
        {
            helpText = helpText.Replace(m.Value, "../Images/HelpTexts/");
        }
        try
        {
            // With a draft, only the draft is saved and menu items are left alone. Without one,
            // the published text is saved, and its headings are parsed by ParseHeaders and stored
            // as menu items.
            if (HasDraft) {
                (Repository as NBHelpRepository).SaveHelpTextDraft(ApplicationPrefix, Key, Language, helpText);
            } else {
                List<HelpMenuItem> headers = new List<HelpMenuItem>();
                (Repository as NBRepository).SaveHelpText(ApplicationPrefix, Key, Language, helpText);
                headers.AddRange(ParseHeaders(Key, Language, 0, helpText));
                Repository.SaveHelpMenuItems(headers);
            }
            // On success the status shows prefix/key/language. Any exception is caught and its
            // message shown instead, so the preview reload below runs in both cases.
            lblStatus.Text = String.Format("{0}/{1}/{2}", ApplicationPrefix, Key, Language);
        }
        catch (Exception ex)
        {
            lblStatus.Text = String.Format("Error: [{0}/{1}/{2}] {3}", ApplicationPrefix, Key, Language, ex.Message);
        }

        ReloadPreviewTexts();
    }

    protected void btnSaveAndView_Click(object sender, EventArgs e)
    {
        // Runs the full save first. The redirect follows even when the save reported an error, and
        // it carries over the current query string.
        btnSave_Click(sender, e);
        Response.Redirect("ViewHelp.aspx?" + Request.QueryString);
    }

    #endregion

    #region Draft
    protected void btnAddDraft_Click(object sender, EventArgs e)
    {
        (Repository as NBHelpRepository).CreateHelpTextDraft(ApplicationPrefix, Key);
        InitHelp();
        InitVersions();
        ReloadPreviewTexts();
    }

    protected void ddlLangCtrlDraft_SelectedIndexChanged(object sender, CommandEventArgs e)
    {
        ReloadPreviewTexts();
        InitVersions();
    }

    /// <summary>
    /// Language used by the preview pane and the history table.
    /// </summary>
    public string LanguageDraft { get { return ddlLangCtrlDraft.DdlCtrl.SelectedValue; } }

    /// <summary>
    /// Hides the base Language, so every read of Language on this page, including the repository
    /// calls, follows the edit dropdown.
    /// </summary>
    public new string Language { get { return ddlLangCtrlEdit.DdlCtrl.SelectedValue; } }

    private void UpdateVersionInfo() { UpdateVersionInfo(null); }
    /// <summary>
    /// With no item given, it shows the first entry of GetHelpTextDraftHistory(..., -1). With no
    /// entry at all, it hides the table and the history button. Dates use the yyMMdd HH:mm format,
    /// and a missing date shows "-".
    /// </summary>
    private void UpdateVersionInfo(NBHelpRepository.HelpDraftHistory item)
    {
        btnHistory.Visible = true;
        if (item == null) {
            List<NBHelpRepository.HelpDraftHistory> history = (Repository as NBHelpRepository).GetHelpTextDraftHistory(ApplicationPrefix, Key, LanguageDraft, -1);
            if (history.Count > 0) item = history[0];
        }
        if (item != null) {
            tblDraft.Visible = true;
            lblVersion.Text = item.Version.ToString();
            lblCreateDate.Text = item.CreateDate.HasValue ? item.CreateDate.Value.ToString("yyMMdd HH:mm") : "-";
            lblChangeDate.Text = item.ChangeDate.HasValue ? item.ChangeDate.Value.ToString("yyMMdd HH:mm") : "-";
            lblPublishDate.Text = item.PublishDate.HasValue ? item.PublishDate.Value.ToString("yyMMdd HH:mm") : "-";
        } else {
            tblDraft.Visible = false;
            btnHistory.Visible = false;
        }
        upPreviewEditor.Update();
        upBtnHistory.Update();
    }

    /// <summary>
    /// Defaults to the preview language and version -1.
    /// </summary>
    private void InitVersions() { InitVersions(LanguageDraft); }
    private void InitVersions(string lang) { InitVersions(lang, -1); }
    /// <summary>
    /// Builds the history table as HTML in divHistory, one row per entry. Each row has a checkbox
    /// named cbDiff_{version} for client-side diff selection.
    /// </summary>
    private void InitVersions(string lang, int version)
    {
        bool? selectedItem = null;
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("<table cellpadding='0' cellspacing='0'>");
        sb.AppendLine("<tr><th>Version</th><th>Create date</th><th>Change date</th><th>Publish date</th><th>Diff</th></tr>");
        NBHelpRepository.HelpDraftHistory v1 = CurrentDiffVersion1Item(Key, LanguageDraft, Language);
        List<NBHelpRepository.HelpDraftHistory> history = (Repository as NBHelpRepository).GetHelpTextDraftHistory(ApplicationPrefix, Key, lang);
        int lastPublishedVersion = CurrentDiffVersion1(Key, LanguageDraft, Language);
        int i = 0;
        foreach (NBHelpRepository.HelpDraftHistory h in history)
        {
            // " sel" goes to the row whose version equals version, or to the last row when no
            // earlier row matched. For entries 1 to 3 with version -1, only row 3 is selected;
            // with version 2, row 2 is selected and row 3 is not. ++i runs on every row because it
            // sits left of &&. " lastPub" marks the row matching CurrentDiffVersion1.
            sb.AppendFormat("<tr id='trDiff_{0}' class='trDiff{4}{5}'><td class='ver c'>{0}</td><td class='c'>{1}</td><td class='c'>{2}</td><td class='c'>{3}</td><td><input type='checkbox' id='cbDiff_{0}' name='cbDiff_{0}' class='cbDiff' value='{0}' /></td></tr>",
                h.Version,
                h.CreateDate.HasValue ? h.CreateDate.Value.ToString("yyyy-MM-dd HH:mm") : "-",
                h.ChangeDate.HasValue ? h.ChangeDate.Value.ToString("yyyy-MM-dd HH:mm") : "-",
                h.PublishDate.HasValue ? h.PublishDate.Value.ToString("yyyy-MM-dd HH:mm") : "-",
                (++i == history.Count && selectedItem == null || version == h.Version) ? " sel" : "",
                lastPublishedVersion == h.Version ? " lastPub" : "");
            if (version == h.Version) selectedItem = true;
        }
        sb.AppendLine("</table>");
        divHistory.InnerHtml = sb.ToString();
        upDraftHistory.Update();
        upBtnHistory.Update();
        ScriptManager.RegisterStartupScript(this, GetType(), "bindHistoryDiff", "bindHistoryDiff();", true);
    }

    /// <summary>
    /// Changing the edit language reloads the editor content and rebuilds the history.
    /// </summary>
    protected void ddlLangCtrlEdit_SelectedIndexChanged(object sender, CommandEventArgs e)
    {
        InitHelp();
        InitVersions();
    }
    /// <summary>
    /// One handler serves the three view buttons, told apart by CommandArgument. All three are
    /// re-enabled here, and the pressed one is disabled at the end, which marks the current view.
    /// </summary>
    protected void Preview_Click(object sender, CommandEventArgs e)
    {
        btnViewDiff.Enabled = true;
        btnViewDraft.Enabled = true;
        btnViewPublished.Enabled = true;

        switch (e.CommandArgument.ToString())
        {
            case "published":
                // Published text in the preview language, shown without the draft class.
                previewEditor.InnerHtml = (Repository as NBHelpRepository).GetHelpText(ApplicationPrefix, Key, LanguageDraft);
                previewEditor.Attributes.Remove("class");
                lblHistoryStatus.Text = "Published version";
                break;
            case "draft":
                // Shows the version from CurrentDiffVersion1Item, passing -1 when that returns
                // null, and fills the version table from the same item.
                NBHelpRepository.HelpDraftHistory v1 = CurrentDiffVersion1Item(Key, LanguageDraft, Language);
                bool hasDraft;
                previewEditor.InnerHtml = (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, Key, LanguageDraft, v1 == null ? -1 : v1.Version, out hasDraft);
                previewEditor.Attributes.Add("class", "draft");
                UpdateVersionInfo(v1);
                lblHistoryStatus.Text = "Version: " + (v1 == null ? "current draft" : v1.Version.ToString());
                break;
            case "diff":
                NBHelpRepository.HelpDraftHistory v2 = CurrentDiffVersion1Item(Key, LanguageDraft, Language);
                int versionSpec = v2 == null ? -1 : v2.Version; // specific "current underlaying version"
                string helpTextPub = (Repository as NBHelpRepository).GetHelpText(ApplicationPrefix, Key, LanguageDraft);
                bool hasDraft2;
                string helpTextDraft = (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, Key, LanguageDraft, versionSpec, out hasDraft2);
                // For a specific version the inputs are swapped, so the draft version is the left
                // side and the published text the right. With -1, published stays on the left.
                if (versionSpec > 0) {
                    string tmp = helpTextPub;
                    helpTextPub = helpTextDraft;
                    helpTextDraft = tmp;
                }
                previewEditor.InnerHtml = WindiffStrings(helpTextPub, helpTextDraft);
                previewEditor.Attributes.Remove("class");
                // The change count is taken from the rendered diff HTML.
                int newWords = CountNewChanges(previewEditor.InnerHtml);
                lblHistoryStatus.Text = String.Format("Diff: version {0} - published version ({1} changed words)", v2 != null ? v2.Version.ToString() : " current draft", newWords);
                break;
        }

        (sender as Button).Enabled = false;
        ScriptManager.RegisterStartupScript(this, GetType(), "bindHistoryDiff", "bindHistoryDiff();", true);
        upPreviewEditor.Update();
    }

    /// <summary>
    /// Handles both publish buttons. The quick one calls QuickPublishHelpTextDraftSpec for the edit
    /// language, and the other calls PublishHelpTextDraft for the whole key. Afterwards, the
    /// published text of every language in the edit dropdown is re-parsed and all headings are
    /// saved in one call.
    /// </summary>
    protected void btnPublishDraft_Click(object sender, EventArgs e)
    {
        if ((sender as Button).ID == "btnQuickPublishDraft") (Repository as NBHelpRepository).QuickPublishHelpTextDraftSpec(ApplicationPrefix, Key, Language);
        else (Repository as NBHelpRepository).PublishHelpTextDraft(ApplicationPrefix, Key);
        List<HelpMenuItem> headers = new List<HelpMenuItem>();
        foreach (ListItem language in ddlLangCtrlEdit.DdlCtrl.Items)
            headers.AddRange(ParseHeaders(Key, language.Value, 0, (Repository as NBRepository).GetHelpText(ApplicationPrefix, Key, language.Value)));
        Repository.SaveHelpMenuItems(headers);
        lblStatus.Text = String.Format("{0}/{1}/{2}", ApplicationPrefix, Key, Language);
        InitVersions();
        InitHelp();
        ReloadPreviewTexts();
    }
    protected void btnUndoDraft_Click(object sender, EventArgs e)
    {
        (Repository as NBHelpRepository).UndoHelpTextDraft(ApplicationPrefix, Key);
        // Clears the cached flag, so InitHelp reads the state after the undo instead of a value
        // cached earlier in this request.
        m_hasDraft = null;
        InitHelp();
        UpdateVersionInfo();
        ReloadPreviewTexts();
    }
    #endregion

    /// <summary>
    /// Command channel for client script: hfCmdName selects the action and hfCmdValue holds its
    /// argument when btnCmd is triggered.
    /// </summary>
    protected void btnCmd_Click(object sender, EventArgs e)
    {
        string commandArgument = hfCmdValue.Value;
        int? commandArgumentInt = null;
        int commandArgumentIntTemp;
        // commandArgumentInt stays null when the value is not a single integer, as with "3,7".
        if (int.TryParse(commandArgument, out commandArgumentIntTemp)) commandArgumentInt = commandArgumentIntTemp;

        switch (hfCmdName.Value)
        {
            case "showDraft":
                // A non-numeric argument leaves the preview unchanged.
                if (commandArgumentInt != null) {
                    bool hasDraft;
                    previewEditor.InnerHtml = (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, Key, LanguageDraft, commandArgumentInt.Value, out hasDraft);
                    previewEditor.Attributes.Add("class", "draft");
                    lblHistoryStatus.Text = "Version: " + commandArgumentInt.Value;
                    upHistoryLabel.Update();
                }
                break;
            case "diffDraft":
                // Expects "a,b", and the lower version is always the left input, so "7,3" diffs
                // version 3 against version 7. A value with no comma, or with a part that is not
                // an integer, throws from the indexer or int.Parse.
                string[] vs = commandArgument.Split(',');
                int v0 = int.Parse(vs[0]);
                int v1 = int.Parse(vs[1]);
                bool hasDraft2;
                previewEditor.InnerHtml = WindiffStrings(
                    (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, Key, LanguageDraft, Math.Min(v0, v1), out hasDraft2), 
                    (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, Key, LanguageDraft, Math.Max(v0, v1), out hasDraft2)
                );
                previewEditor.Attributes.Add("class", "draft");
                int newWords = CountNewChanges(previewEditor.InnerHtml);
                lblHistoryStatus.Text = String.Format("Diff: version {0} - {1} ({2} changed words)", Math.Min(v0, v1), Math.Max(v0, v1), newWords);
                upHistoryLabel.Update();
                break;
        }

        ScriptManager.RegisterStartupScript(this, GetType(), "bindHistoryDiff", "bindHistoryDiff();", true);
        upPreviewEditorInner.Update();
    }

    /// <summary>
    /// Wraps one line of text in a div with class "diff" plus the optional mode class. The text is
    /// HTML-encoded and carriage returns are dropped, which requires a current HTTP context.
    /// </summary>
    static string WriteLine(int nr, string mode, string aText)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("<div class=\"diff");
        if (mode != null) sb.Append(" " + mode);
        aText = HttpContext.Current.Server.HtmlEncode(aText).Replace("\r", "");
        sb.Append("\">" + aText + "</div>\n");
        return sb.ToString();
    }
}
