/*
 * Lists, for the page language, each help key that has a draft. Each row shows its current draft
 * version, change date, and the number of changed words between draft version 0 and the current
 * version, with a total row at the end. Rows come from menu items, so a set of keys already listed
 * keeps one row per key. Each row passes its key and current version to client-side viewDiff.
 * btnCmd_Click takes "key:version" from hfVal and renders the same version-0-to-version diff into
 * divDiff.
 */
using System;
using System.Diff;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using TELVIRIX.HelpModule.Domain;
using Rentara.FileManager;
using Rentara.Repository;
using PM.HelpModule.Web;

public class EZHelp_Dialogs_Statistics : PMHelpBasePage, IRequiresSessionState
{
    protected ScriptManager ScriptManager1;
    protected HelpTexts_Controls_DdlLanguagesControl ddlLangCtrl;
    protected HtmlGenericControl divStatistics;
    protected UpdatePanel upStatistics;
    protected HtmlGenericControl divDiff;
    protected UpdatePanel upDiff;
    protected HiddenField hfCmd;
    protected HiddenField hfVal;
    protected Button btnCmd;
    protected UpdatePanel upCmd;
    protected HtmlForm form1;

    /// <summary>
    /// The table is built on the first request only, with sortCol -1.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack) RenderStatistics(Language, -1);
    }

    private void RenderStatistics(string lang, int sortCol)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("<table cellpadding='0' cellspacing='0'>");
        sb.Append("<colgroup><col width='28%' /><col width='28%' /><col width='5%' /><col width='28%' /><col width='5%' /><col width='auto' /></colgroup>");
        sb.Append("<tr><th>Title</th><th>Key</th><th>Version</th><th>Change date</th><th>Changes</th><th>&nbsp;</th></tr>");
        int totalChanges = 0;
        bool doAlt = false;
        System.Collections.Generic.HashSet<string> listed = new System.Collections.Generic.HashSet<string>();
        foreach (HelpMenuItem item in Repository.GetHelpMenuItems(ApplicationPrefix, lang, true))
        {
            // One row a key (a key has a menu item a heading).
            if (item.HasDraft && listed.Add(item.ParentKey))
            {
                // Both start empty, so a key whose history lacks version 0 or a current entry is
                // compared against empty text.
                string draft0 = "";
                string draftCur= "";
                NBHelpRepository.HelpDraftHistory draftCurHist = null;
                // Walks the key's history once, loading version 0 and the entry marked IsCurrent.
                // If several entries are marked current, the last one wins.
                foreach (NBHelpRepository.HelpDraftHistory h in ((Repository as NBHelpRepository).GetHelpTextDraftHistory(ApplicationPrefix, item.ParentKey, lang)))
                {
                    bool hasDraft;
                    if (h.Version == 0) draft0 = (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, item.ParentKey, lang, 0, out hasDraft);
                    if (h.IsCurrent) draftCur = (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, item.ParentKey, lang, h.Version, out hasDraft);
                    if (h.IsCurrent) draftCurHist = h;
                }
                string appendDiff = WindiffStrings(draft0, draftCur);
                int changes = CountNewChanges(appendDiff);
                // Title and key are HTML-encoded for display. The key passed to viewDiff is
                // JavaScript-string-encoded and then attribute-encoded, because it sits in a
                // string inside a quoted onclick attribute. The date column prefers ChangeDate and
                // falls back to CreateDate.
                sb.AppendFormat("<tr class='row{0}'><td class='c s' onclick='viewDiff(this,\"{6}\",{3})'>{1}</td><td class='c s' onclick='viewDiff(this,\"{6}\",{3})'><span class='key'>{2}</span></td><td class='c n' onclick='viewDiff(this,\"{6}\",{3})'>{3}</td><td class='c d' onclick='viewDiff(this,\"{6}\",{3})'>{4}</td><td class='c n' onclick='viewDiff(this,\"{6}\",{3})'><span class='diff'>{5}</span></td><td class='l'><a href='#' onclick='view(\"{6}\")'>View</a><a href='#' onclick='edit(\"{6}\")'>Edit</a></td></tr>", doAlt ? " alt" : "", HttpUtility.HtmlEncode(item.Title), HttpUtility.HtmlEncode(item.ParentKey), draftCurHist.Version, draftCurHist.ChangeDate.HasValue ? draftCurHist.ChangeDate.ToString() : draftCurHist.CreateDate.Value.ToString(), changes, HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(item.ParentKey)));
                totalChanges += changes;
                // Toggles the " alt" class so consecutive rows alternate.
                doAlt = !doAlt;
            }
        }
        // The sum row spans the first five columns.
        sb.AppendFormat("<tr class='sum'><td class='n' colspan='5'>{0}</td><td></td></tr>", totalChanges);
        sb.Append("</table>");
        divStatistics.InnerHtml = sb.ToString();
    }

    /// <summary>
    /// Only "diff" is handled. hfVal must split on ':' into exactly two parts, so "intro:4" diffs
    /// version 0 against version 4, while a value with no colon or extra colons is ignored. A
    /// version that is not an integer throws from int.Parse.
    /// </summary>
    protected void btnCmd_Click(object sender, EventArgs e)
    {
        switch (hfCmd.Value)
        {
            case "diff":
                string[] vals = hfVal.Value.Split(':');
                if (vals.Length == 2)
                {
                    string key = vals[0];
                    int version = int.Parse(vals[1]);
                    bool hasDraft;
                    string helpText0 = (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, key, Language, 0, out hasDraft);
                    string helpText = (Repository as NBHelpRepository).GetHelpTextDraft(ApplicationPrefix, key, Language, version, out hasDraft);
                    string diff = WindiffStrings(helpText0, helpText);
                    divDiff.InnerHtml = diff;
                    upDiff.Update();
                }
                break;
        }
    }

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
}
