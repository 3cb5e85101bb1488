/*
 * Base class for help pages that turns help menu items from the repository into either a
 * server-side tree of HelpTreeNode objects or a nested HTML list. It also offers helpers for
 * parsing headings out of help content, finding published versions in the draft history, diffing
 * texts and counting inserted words. Key, KeyPrefix and Repository are computed lazily and cached
 * per page instance. In edit mode, detected from the request host, nodes link to ViewHelp.aspx and
 * carry editor hooks and draft markers; otherwise they call the client function loadHelpText.
 * RenderHelpTree loads the English items before NewNode runs, since NewNode reads them in edit
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Diff;
using TELVIRIX.HelpModule.Repository;
using TELVIRIX.HelpModule.Domain;
using System.Text.RegularExpressions;

using Rentara.Repository;
using static Rentara.Repository.NBHelpRepository;

namespace TELVIRIX.HelpModule.Web
{
    public class HelpBasePage : TELVIRIXBasePage
    {
        /// <summary>
        /// English (uk) menu items, loaded by RenderHelpTree in edit mode and read by NewNode to
        /// build tooltips; stays null outside edit mode.
        /// </summary>
        private List<HelpMenuItem> m_helpMenuItemsEN;

        #region Properties
        /// <summary>
        /// True only when the request host matches one of five fixed host names, compared
        /// case-insensitively; every edit-mode branch below depends on it.
        /// </summary>
        public bool IsEditHelpMode {
            get {
                return Request.Url.Host.Equals("help-dev.example", StringComparison.InvariantCultureIgnoreCase)
                    || Request.Url.Host.Equals("help.intranet.example", StringComparison.InvariantCultureIgnoreCase)
                    || Request.Url.Host.Equals("ws-a.example", StringComparison.InvariantCultureIgnoreCase)
                    || Request.Url.Host.Equals("ws-b.example", StringComparison.InvariantCultureIgnoreCase)
                    || Request.Url.Host.Equals("ws-c.example", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        private string m_key;
        protected string Key
        {
            get
            {
                // Read from the query string on first access; a value set explicitly takes
                // precedence while it is non-null.
                if (m_key == null)
                {
                    m_key = Request.QueryString["key"];
                }
                return m_key;
            }
            set
            {
                m_key = value;
            }
        }

        private string m_keyPrefix;
        protected string KeyPrefix
        {
            get
            {
                if (m_keyPrefix == null)
                {
                    m_keyPrefix = "";
                    // Matches the application prefix, one digit and an underscore at the start of
                    // Key, and keeps that text without the underscore: with prefix PM, key
                    // PM3_intro gives PM3. Without a match the cached value is the empty string,
                    // so the regex is not run again.
                    Match m = Regex.Match(Key, string.Format("^{0}\\d_", ApplicationPrefix));
                    if (m.Success)
                    {
                        m_keyPrefix = m.Value.Substring(0, m.Value.Length - 1);
                    }
                }
                return m_keyPrefix;
            }
            set
            {
                m_keyPrefix = value;
            }
        }
        #endregion

        public HelpBasePage(string applicationPrefix) : base(applicationPrefix)
        {
        }

        private HelpRepository m_repository;
        public HelpRepository Repository {
            get {
                // Created on first use with the base page's factory, connection and prefixes, then
                // reused for the rest of the page's life.
                if (m_repository == null)
                {
                    m_repository = new HelpRepository(Factory, Connection, ApplicationPrefix) {
                        ApplicationTablePrefix = ApplicationTablePrefix
                    };
                }
                return m_repository;
            }
        }

        private string DefaultRootNodeText
        {
            get {
                // Display text for the root node created when the tree is empty; an unknown prefix
                // is shown as it is.
                switch (ApplicationPrefix)
                {
                    case "EZ":
                        return "EZbooking";
                    case "PM":
                        return "Project Manager";
                    case "TIME":
                        return "TIME";
                }
                return ApplicationPrefix;
            }
        }

        public void RenderHelpTree(HelpTree tree, string prefix, string lang)
        {
            int previousLevel = 0;
            // A single root node is added when the tree has none, so GetNodeByIndex(0) below finds
            // a node to attach items to.
            if (tree.Nodes.Count == 0)
            {
                tree.Nodes.Add(new HelpTreeNode() {
                    Text = DefaultRootNodeText,
                    Value = "0",
                    NavigateUrl = "#",
                    CssClass = "Root"
                });
            }
            if (IsEditHelpMode)
            {
                // Runs before the loop because NewNode looks up each item's English title in this
                // list when in edit mode.
                m_helpMenuItemsEN = Repository.GetHelpMenuItems(prefix, "uk", IsEditHelpMode);
            }
            HelpTreeNode rootNode = tree.GetNodeByIndex(0);
            HelpTreeNode previous = rootNode;
            // Items arrive in display order, each with a Level. previousLevel and previous track
            // the depth and node of the last item placed, and each branch picks the new node's
            // parent from the level difference.
            foreach (HelpMenuItem item in Repository.GetHelpMenuItems(prefix, lang, IsEditHelpMode))
            {
                HelpTreeNode node = NewNode(item);
                if (item.Level > previousLevel)
                {
                    // A jump of more than one level inserts placeholder nodes titled with the
                    // target level. For example, going from level 1 straight to level 3 puts one
                    // placeholder under the previous node, and the new node goes under that
                    // placeholder.
                    if (item.Level > previousLevel + 1)
                    {
                        HelpTreeNode n = previous;
                        while (item.Level > previousLevel + 1)
                        {
                            HelpTreeNode n2 = new HelpTreeNode() {
                                Text = string.Format("[Level {0}]", item.Level),
                                Value = "0",
                                NavigateUrl = "#",
                                CssClass = "Empty"
                            };
                            n.ChildNodes.Add(n2);
                            n = n2;
                            previousLevel++;
                        }
                        n.ChildNodes.Add(node);
                    } else
                    {
                        previous.ChildNodes.Add(node);
                        previousLevel++;
                    }
                }
                else if (item.Level < previousLevel)
                {
                    // When climbing back up, for example from a level 3 node to a level 1 item,
                    // parent steps from the level 2 ancestor to the level 1 ancestor. The new node
                    // is then added next to that ancestor, under the ancestor's parent.
                    HelpTreeNode parent = previous.Parent as HelpTreeNode;
                    while (previousLevel > item.Level + 1)
                    {
                        if (parent != null)
                        {
                            parent = parent.Parent as HelpTreeNode;
                        }
                        previousLevel--;
                    }
                    previous = parent;
                    previous.Parent.ChildNodes.Add(node);
                }
                else
                {
                    // At the same level, the new node becomes a sibling of the previous one.
                    previous.Parent.ChildNodes.Add(node);
                }
                previousLevel = item.Level;
                previous = node;

                // NewNode adds the draft class only in edit mode; all ancestors of a draft node
                // are expanded so the node is visible when the page opens.
                if (node.CssClass.Contains(" draft"))
                {
                    //only for edited draft
                    HelpTreeNode parent = previous.Parent as HelpTreeNode;
                    while (parent != null)
                    {
                        parent.Expand();
                        parent = parent.Parent as HelpTreeNode;
                    }
                }
            }
        }

        private HelpTreeNode NewNode(HelpMenuItem item)
        {
            // True for the first heading of a page, whose key is the parent key plus _1, as
            // produced by ParseHeaders.
            bool isMainHelpNode = item.Key.Equals(item.ParentKey + "_1", StringComparison.InvariantCultureIgnoreCase);
            // Each node's class includes its page's parent key, and its id attribute is its own
            // key.
            HelpTreeNode res = new HelpTreeNode() {
                Text = item.Title,
                Value = item.Key,
                CssClass = "linknode " + item.ParentKey,
                NavigateUrl = IsEditHelpMode ? string.Format("ViewHelp.aspx?key={0}&m={1}&lang={2}", item.ParentKey, item.Key, Language) : "#",
                ToolTip = item.Title
            };
            res.Attributes.Add("id", item.Key);
            if (!IsEditHelpMode)
            {
                // Outside edit mode the link target stays # and a click calls loadHelpText with
                // the page key, item key and language.
                res.Attributes.Add("onclick", string.Format("loadHelpText('{0}','{1}','{2}');", item.ParentKey, item.Key, Language));
            }
            if (IsEditHelpMode)
            {
                // The tooltip shows the English title and the key, or key/parentKey when no
                // English item has the same key.
                HelpMenuItem enHelpMenu = this.m_helpMenuItemsEN.FirstOrDefault(h => h.Key == item.Key);
                if (enHelpMenu != null)
                {
                    res.ToolTip = enHelpMenu.Title + " [" + item.Key + "]";
                }
                else
                {
                    res.ToolTip = item.Key + "/" + item.ParentKey;
                }
                res.Attributes.Add("onmouseover", string.Format("helpIndexHoverNode('{0}',this)", item.ParentKey));
                // Only a page's first heading gets the linkable class and a context-menu hook,
                // which suppresses the browser menu by returning false.
                if (isMainHelpNode)
                {
                    res.CssClass += " linkable";
                    res.Attributes.Add("oncontextmenu", string.Format("helpIndexEditNode('{0}',this,event);return false;", item.Key));
                }
                // These classes flag drafts and newer English drafts; RenderHelpTree looks for the
                // draft class to expand ancestors.
                if (item.HasDraft)
                {
                    res.CssClass += " draft";
                }
                if (item.HasNewerEnDraft)
                {
                    res.CssClass += " newer";
                }
            }
            return res;
        }

        public string RenderHelpNavigation(string prefix, string lang)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            int previousLevel = 0;
            try
            {
                foreach (HelpMenuItem item in Repository.GetHelpMenuItems(prefix, lang, IsEditHelpMode))
                {
                    // Opens or closes one ul per level of difference. Levels 1, 2, 2, 1 give ul li
                    // ul li li /ul li, and the trailing loop closes the last ul.
                    if (item.Level > previousLevel)
                    {
                        for (; item.Level > previousLevel; previousLevel++)
                        {
                            builder.Append("<ul>");
                        }
                    }
                    else if (item.Level < previousLevel)
                    {
                        for (; item.Level < previousLevel; previousLevel--)
                        {
                            builder.Append("</ul>");
                        }
                    }

                    if (IsEditHelpMode)
                    {
                        builder.AppendFormat("<li class='Level{2}'>{2}: <a id='{3}' href='ViewHelp.aspx?key={1}&m={3}&lang={4}'>{0}</a></li>", item.Title, item.ParentKey, item.Level, item.Key, Language);
                    }
                    else
                    {
                        builder.AppendFormat("<li class='Level{2}'>{2}: <a id='{3}' href='javascript:;' onclick='loadHelpText(\"{1}\",\"{3}\",\"{4}\")'>{0}</a></li>", item.Title, item.ParentKey, item.Level, item.Key, Language);
                    }
                }
                while (previousLevel > 0)
                {
                    builder.Append("</ul>");
                    previousLevel--;
                }
            } catch (Exception ex)
            {
                // Any failure, including one from the repository, is appended as the exception
                // text in a red div after the markup built so far, instead of being thrown.
                builder.AppendFormat("<div style='color: red'>{0}</div>", ex.ToString());
            }
            return builder.ToString();
        }

        protected List<HelpMenuItem> ParseHeaders(string key, string lang, int order, string content)
        {
            List<HelpMenuItem> res = new List<HelpMenuItem>();
            Regex all = new Regex("<h\\d.+?<\\/h\\d>", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            Regex tags = new Regex("<.+?>", RegexOptions.Multiline);
            Regex level = new Regex("<h\\d");
            // Line breaks become spaces because . does not match a newline here; without this, a
            // heading split across lines would not be matched.
            var matches = all.Match(content.Replace("\r\n", " ").Replace("\n", " "));
            int i = 1;
            while (matches.Success)
            {
                int lvl = 0;
                // The title is the heading with all tags stripped; the level is the digit after
                // <h, and stays 0 if it cannot be read.
                string title = tags.Replace(matches.Value, "");
                Match m1 = level.Match(matches.Value);
                if (m1.Success)
                {
                    int.TryParse(m1.Value.Substring(2), out lvl);
                }
                // Items are numbered from 1 in document order, so the first heading gets key_1,
                // which NewNode treats as the page's main node. SortOrderLvl1 comes from the
                // caller and SortOrderLvl2 is the position.
                res.Add(new HelpMenuItem() {
                    Key = key + "_" + i,
                    ParentKey = key,
                    Language = lang,
                    SortOrderLvl1 = order,
                    SortOrderLvl2 = i,
                    Title = title,
                    Level = lvl
                });
                i++;
                matches = matches.NextMatch();
            }
            return res;
        }

        protected HelpDraftHistory GetLastPublishedVersionItem(string key, string lang)
        {
            HelpDraftHistory hdh = null;
            List<HelpDraftHistory> all = Repository.GetHelpTextDraftHistory(this.ApplicationPrefix, key, lang);
            // The list is reversed so the loop finds the last published entry in the order the
            // repository returns; the result is null when no entry has a publish date. Reverse
            // changes the returned list in place.
            all.Reverse();
            foreach (HelpDraftHistory d in all)
            {
                if (d.PublishDate != null)
                {
                    hdh = d;
                    break;
                }
            }
            return hdh;
        }

        protected int GetLastPublishedVersion(string key, string lang)
        {
            // -1 means no published version exists.
            int ver = -1;
            HelpDraftHistory hdh = GetLastPublishedVersionItem(key, lang);
            if (hdh != null)
            {
                ver = hdh.Version;
            }
            return ver;
        }

        protected HelpDraftHistory CurrentDiffVersion1Item(string key, string lang1, string lang2)
        {
            HelpDraftHistory res = null;
            // Only applies to two different languages. It returns the last lang1 entry, in list
            // order, published before lang2's latest publication. For example, lang1 publications
            // on days 3, 8 and 12 against lang2 on day 10 give the day 8 entry. The result is null
            // when either history has nothing suitable.
            if (lang1 != lang2)
            {
                List<HelpDraftHistory> all = Repository.GetHelpTextDraftHistory(this.ApplicationPrefix, key, lang1);
                HelpDraftHistory lp = GetLastPublishedVersionItem(key, lang2);
                if (all != null && lp != null)
                {
                    foreach (HelpDraftHistory hdh in all)
                    {
                        if (hdh.PublishDate != null)
                        {
                            if (hdh.PublishDate < lp.PublishDate)
                            {
                                res = hdh;
                            }
                        }
                    }
                }
            }
            return res;
        }

        protected int CurrentDiffVersion1(string key, string lang1, string lang2)
        {
            HelpDraftHistory h = CurrentDiffVersion1Item(key, lang1, lang2);
            if (h != null)
            {
                return h.Version;
            }
            // Returns 0 when there is no such version, unlike GetLastPublishedVersion, which uses
            // -1.
            return 0;
        }

        protected string WindiffStrings(string a, string b)
        {
            // Carriage returns are dropped so CRLF and LF line endings compare as equal.
            a = a.Replace("\r", "");
            b = b.Replace("\r", "");
            TextDiff td = new TextDiff(a, b);
            string s = td.Build();
            return s;
        }

        protected int CountNewChanges(string content) {
            int res = -1;
            List<string> wds = new List<string>();
            // Counts words inside ins elements after stripping their inner tags; . does not cross
            // line breaks here, so only ins elements on one line are matched. For example, <ins
            // class=x>new text, here</ins> counts 3. The -1 start value is always overwritten, so
            // content with no matches returns 0.
            Regex reg = new Regex("<ins.+?>.+?</ins>");
            Regex remTags = new Regex("<.+?>");
            foreach (Match m in reg.Matches(content))
            {
                string s = remTags.Replace(m.Value, "");
                foreach (string w in s.Split("., -;:<>".ToCharArray()))
                {
                    if (!string.IsNullOrEmpty(w))
                    {
                        wds.Add(w);
                    }
                }
            }
            res = wds.Count;
            return res;
        }

        public string GetCultureString(string languageId)
        {
            string res = "en-GB";
            // Known two-letter ids map to culture names, and any other id is returned lowercased,
            // e.g. FI gives fi; the en-GB initial value is always replaced by one of the cases.
            switch (languageId)
            {
                case "SE":
                    res = "sv-SE";
                    break;
                case "DE":
                    res = "de-DE";
                    break;
                case "DK":
                    res = "da-DK";
                    break;
                case "FR":
                    res = "fr-FR";
                    break;
                case "ES":
                    res = "es-ES";
                    break;
                case "NL":
                    res = "nl-NL";
                    break;
                case "UK":
                    res = "en-GB";
                    break;
                case "US":
                    res = "en-US";
                    break;
                default:
                    res = languageId.ToLower();
                    break;
            }
            return res;
        }

        protected string MarkupText(string content, string markupString)
        {
            if (string.IsNullOrEmpty(markupString) || string.IsNullOrEmpty(content))
            {
                return content;
            }
            string res = content;
            string refStr = content;
            // markupString is used as a regular expression, matched case-insensitively. Each match
            // is wrapped in a hilite-search span in res and replaced by a fixed marker in refStr.
            Regex reg = new Regex(markupString, RegexOptions.IgnoreCase);
            foreach (Match m in reg.Matches(content))
            {
                res = res.Replace(m.Value, string.Format("<span class=\"{1}\">{0}</span>", m.Value, "hilite-search"));
                refStr = refStr.Replace(m.Value, "_@_@_");
            }

            try {
                // The diff of the marker copy against the original content replaces res; the
                // span-wrapped copy is returned only if building the diff throws.
                res = new TextDiff(refStr, content).Build();
            } catch { }
            return res;
        }
    }
}
