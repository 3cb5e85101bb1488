/*
 * Renders the help text for one menu level as a single HTML block. On first load it walks the help
 * menu items for the level (query string lvl, else KeyPrefix) and Language. It fetches the help
 * text once per distinct parent key and wraps each text in div elements. Finally it turns every
 * anchor into an italic span and puts the result into renderHelp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Text;
using PM.HelpModule.Web;
using System.Web.SessionState;

public partial class EZHelp_Dialogs_RenderHelp : PMHelpBasePage, IRequiresSessionState
{
    #region -- Property ---------------------------------------------------
    private string Level
    {
        get
        {
            string level = Request.QueryString["lvl"];
            if (String.IsNullOrEmpty(level)) { level = KeyPrefix; }
            return level;
        }
    }
    #endregion

    #region -- Page Events ---------------------------------------------------
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Items sharing a ParentKey render once, in order of first appearance, using the
            // language of that first item.
            List<string> done = new List<string>();
            StringBuilder sb = new StringBuilder();
            foreach (var item in Repository.GetHelpMenuItems(Level, Language))
            {
                if (!done.Contains(item.ParentKey))
                {
                    done.Add(item.ParentKey);
                    sb.Append("<div>");
                    // Repository is cast to the concrete repository type that offers GetHelpText;
                    // any other repository type throws InvalidCastException here.
                    sb.AppendFormat("<div>{0}</div>", ((Rentara.Repository.NBRepository)Repository).GetHelpText(ApplicationPrefix, item.ParentKey, item.Language));
                    sb.AppendLine("</div>");
                }
            }
            string renderedHelpContent = sb.ToString();

            renderedHelpContent = FixHtml(renderedHelpContent);

            renderHelp.InnerHtml = renderedHelpContent;
        }
    }

    private string FixHtml(string content)
    {
        Regex rLink = new Regex(@"<a.+?([^<]*)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        // Greedy and single-line, so it spans from the first '>' (end of the opening tag) to the
        // last '<' (start of </a>). Example: <a href='x'>Setup</a> gives >Setup<, which is trimmed
        // to Setup; nested tags inside the link stay.
        Regex rText = new Regex(@">.+<", RegexOptions.Singleline);

        for (Match mLink = rLink.Match(content); mLink.Success; mLink = mLink.NextMatch())
        {
            Match mText = rText.Match(mLink.Value);
            if (mText.Success)
            {
                string replacement = string.Format("<span class='help-a-link' style='font-style: italic;'>{0}</span>", mText.Value.Substring(1, mText.Value.Length - 2));
                // Replace swaps every identical copy at once. Matching continues over the original
                // string, so a later match of the same link finds nothing left to change.
                content = content.Replace(mLink.Value, replacement);
            }
        }
        return content;
    }

    private string FixHeaderLevel(string content, int lvl)
    {
        Dictionary<string, string> replace = new Dictionary<string, string>();
        for (int i = 0; i < 10; i++)
        {
            int pos = i + 1;
            int newPos = i + 1 + lvl;
            if (pos >= 1 && newPos >= 1)
            {
                replace.Add("h" + (i + 1).ToString(), "h" + (i + 1 + lvl).ToString());
            }
        }
        List<string> replacementOrder = new List<string>();
        if (lvl < 0)
        {
            replacementOrder.AddRange(replace.Keys);
        }
        else
        {
            replacementOrder.AddRange(replace.Keys.Reverse());
        }
        foreach (var item in replacementOrder)
        {
            Regex r = new Regex(@"<" + item + @".+([^<]*)</" + item + ">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            for (Match m = r.Match(content); m.Success; m = m.NextMatch())
            {
                string newValue = Regex.Replace(m.Value, item, replace[item], RegexOptions.IgnoreCase);
                content = content.Replace(m.Value, newValue);
            }
        }
        return content;
    }
    #endregion
}
