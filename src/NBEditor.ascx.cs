/*
 * Renders a browser-side rich-text editor as a user control. Each load, postbacks included, it
 * registers the script and stylesheet includes and writes the toolbar HTML (lite or full layout)
 * and the colour palette into server-side containers. It then registers a startup script that
 * creates a JavaScript NBEditor object under the global name BehaviorID, plus an on-submit
 * statement that calls that object's Flush. The edited HTML sits in hfContent, exposed as Content.
 * CustomToolBars and UseNewLineBr are kept in ViewState across postbacks; the other options are
 * plain fields that are not.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.ComponentModel;

public partial class Controls_NBEditor : System.Web.UI.UserControl
{

#region -- Variables -----------------------------------------------
    /// <summary>
    /// Global JavaScript variable name of this editor's client object. Every generated onclick
    /// calls a method on it, and it also suffixes the script registration keys and the
    /// CustomToolBars ViewState key.
    /// </summary>
    private string m_behaviorID;
    private string m_customToolBars;
    /// <summary>
    /// Matches the text after the last slash up to the end. Because [^/]* may match nothing, it
    /// succeeds on any string; a path ending in '/' yields an empty match. It is static and
    /// compiled, so all instances share it.
    /// </summary>
    public static Regex regexFileName = new Regex("[^/]*$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
    /// <summary>
    /// Passed to the client object as is, inside a single-quoted script string and without
    /// ResolveUrl, so it must already be a URL the browser can use.
    /// </summary>
    private string m_contentCSS = "/NBEditor/StyleSheets/NBEditorContent.css";
    private bool? m_useNewLineBr = null;
    private bool m_useLiteToolBar = false;
    private bool m_showInsertImage = true;
    private bool m_showInsertDocument = true;
    private bool m_showClipboardButtons = false;
    private bool m_enableRequiredJavascripts = true;
    /// <summary>
    /// Comma-separated app-relative paths. Each is resolved with ResolveUrl and registered under
    /// its file name minus extension.
    /// </summary>
    private string m_requiredJavascriptsAppPaths = "~/NBEditor/Javascripts/utils.js,~/Common/Javascripts/jquery.js,~/NBEditor/Javascripts/NBEditor.js";
    private bool m_enableRequiredStyleSheets = true;
    /// <summary>
    /// Comma-separated app-relative paths. Each becomes a link element in the page header.
    /// </summary>
    private string m_requiredStyleSheetsAppPaths = "~/NBEditor/StyleSheets/NBEditor.css";
#endregion

#region -- Properties ----------------------------------------------------
    #region -- app's generic properties ---------------
    protected DefaultProfile Profile { get { return (DefaultProfile)this.Context.Profile; } }
    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)this.Context.ApplicationInstance; } }
    #endregion

    [Bindable(true)]
    public string BehaviorID
    {
        // Falls back to the control ID on first read and caches it, so a later ID change no longer
        // affects it.
        get { if (m_behaviorID == null) { m_behaviorID = this.ID; } return m_behaviorID; }
        set { m_behaviorID = value; }
    }
    public string CustomToolBars
    {
        get
        {
            // First read loads the value from ViewState under BehaviorID + "_ToolBars" and caches
            // it, with a missing entry mapped to an empty string. Because the key includes
            // BehaviorID, the value is found on postback only if BehaviorID is the same then.
            if (m_customToolBars == null)
            {
                m_customToolBars = ViewState[BehaviorID + "_ToolBars"] as string;
                if (m_customToolBars == null) { m_customToolBars = ""; }
            }
            return m_customToolBars;
        }
        // Writes through to ViewState, so the value returns on postback without being assigned
        // again.
        set { m_customToolBars = value; ViewState[BehaviorID + "_ToolBars"] = m_customToolBars; }
    }
    /// <summary>
    /// Kept in hfContent's Text rather than in a field here, so it rides on that control's own
    /// state.
    /// </summary>
    public string Content { get { return hfContent.Text; } set { hfContent.Text = value; } }
    public string ContentCSS { get { return m_contentCSS; } set { m_contentCSS = value; } }
    public bool UseLiteToolBar { get { return m_useLiteToolBar; } set { m_useLiteToolBar = value; } }
    public bool UseNewLineBr
    {
        get
        {
            // On first read the value comes from ViewState. If it is absent, or the request is not
            // a postback, the setter forces false and so also stores false in ViewState. An
            // assignment made before the first read skips all of this, because the field already
            // has a value. Example: on a first load with no assignment the getter returns false;
            // on a postback after setting true it returns true.
            if (!m_useNewLineBr.HasValue)
            {
                m_useNewLineBr = ViewState["UseNewLineBr"] as bool?;
                if (!m_useNewLineBr.HasValue || !IsPostBack) 
                { 
                    UseNewLineBr = false; 
                }
            }
            return m_useNewLineBr.Value;
        }
        set
        {
            // Caches the value and persists it, so the getter's ViewState read finds it on the
            // next postback.
            m_useNewLineBr = value;
            ViewState["UseNewLineBr"] = m_useNewLineBr;
        }
    }
    public bool ShowInsertImage { get { return m_showInsertImage; } set { m_showInsertImage = value; } }
    public bool ShowInsertDocument { get { return m_showInsertDocument; } set { m_showInsertDocument = value; } }
    public bool ShowClipboardButtons { get { return m_showClipboardButtons; } set { m_showClipboardButtons = value; } }
    public bool EnableRequiredJavascripts { get { return m_enableRequiredJavascripts; } set { m_enableRequiredJavascripts = value; } }
    public bool EnableRequiredStyleSheets { get { return m_enableRequiredStyleSheets; } set { m_enableRequiredStyleSheets = value; } }
    public string RequiredJavascriptsAppPaths { get { return m_requiredJavascriptsAppPaths; } set { m_requiredJavascriptsAppPaths = value; } }
    public string RequiredStyleSheetsAppPaths { get { return m_requiredStyleSheetsAppPaths; } set { m_requiredStyleSheetsAppPaths = value; } }
#endregion

#region -- Page Events ---------------------------------------------------
    /// <summary>
    /// Builds resources, toolbar and palette before registering the scripts. The startup script
    /// runs after the page markup, so the toolbar and palette elements written here already exist
    /// when the client object is created.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        AddRequiredResources();
        BuildToolBar();
        BuildPalette();
        // The key includes BehaviorID, so editors with distinct BehaviorIDs each get their own
        // constructor call; a second registration under the same key is ignored.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "NBEditor-"+BehaviorID, GetStartupScript(), true);
        // Makes the browser call the client object's Flush before each form submit.
        ScriptManager.RegisterOnSubmitStatement(this, this.GetType(), "OnSubmitScript-"+BehaviorID, BehaviorID+".Flush();");
    }
#endregion

#region -- Support functions ---------------------------------------------
    private void AddRequiredResources()
    {
        // The lists are split on commas with no trimming, so a space after a comma stays part of
        // the path. Scripts are keyed by bare file name, so a second script with the same file
        // name in another folder, or the same script from a second editor, is registered only once
        // per page.
        if (EnableRequiredJavascripts)
        {
            string[] jss = RequiredJavascriptsAppPaths.Split(",".ToCharArray());
            foreach (string js in jss)
            {
                Page.ClientScript.RegisterClientScriptInclude(_getFileName(js), this.ResolveUrl(js));
            }
        }
        if (EnableRequiredStyleSheets)
        {
            string[] csss = RequiredStyleSheetsAppPaths.Split(",".ToCharArray());
            foreach (string css in csss)
            {
                // Unlike scripts, stylesheet links get no key, so each editor instance adds its
                // own link elements.
                Literal l = new Literal { Text = "<link href=\"" + this.ResolveUrl(css) + "\" type=\"text/css\" rel=\"stylesheet\" />" };
                // Page.Header is null unless the page's head element is a server control, and this
                // Add then throws.
                Page.Header.Controls.Add(l);
            }
        }
    }
    /// <summary>
    /// Trace: "~/NBEditor/Javascripts/NBEditor.js" matches "NBEditor.js", the last dot is at 8, and
    /// the result is "NBEditor". A name whose only dot is at position 0, such as ".js", fails the 0
    /// &lt; test and is kept whole. A name with no dot stays as matched.
    /// </summary>
    private string _getFileName(string path)
    {
        string name = path;
        Match match = regexFileName.Match(path);
        if (match.Success)
        {
            name = match.Value;
            int lastPosition = match.Value.LastIndexOf(".");
            if (0 < lastPosition)
            {
                name = match.Value.Substring(0, lastPosition);
            }
        }
        return name;
    }
    private string GetStartupScript()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Example: BehaviorID "ed1", ClientID "ctl00_ed1" and the default CSS give: ed1 = new
        // NBEditor('ctl00_ed1', '/NBEditor/StyleSheets/NBEditorContent.css', {UseBr: false});
        sb.AppendFormat("{0} = new NBEditor('{1}', '{2}', {3});\n", BehaviorID, this.ClientID, ContentCSS, GetFlags());
        return sb.ToString();
    }

    private string GetFlags()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("{");
        // bool.ToString gives "True" or "False"; lowering turns it into a JavaScript literal.
        sb.AppendFormat("UseBr: {0}", UseNewLineBr.ToString().ToLower());
        sb.Append("}");
        return sb.ToString();
    }
    private void BuildToolBar()
    {
        // The lite layout has colour, bold, italic, underline, rule and image buttons only. It
        // ignores ShowInsertImage, ShowInsertDocument and ShowClipboardButtons.
        if (UseLiteToolBar) { BuildToolBarLite(); return; }
        BuildToolBarFull();
    }
    private void BuildToolBarLite()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        // ApplicationPath is "/" at the site root or like "/app" otherwise; the added slash makes
        // "{2}NBEditor/Images/bold.png" become "/app/NBEditor/Images/bold.png".
        string basePath = Request.ApplicationPath;
        if (!basePath.EndsWith("/")) { basePath += "/"; }
        // {0} is the client object name used in onclick, {1} the ClientID used in element ids, {2}
        // the base path, and {3} to {9} the localized tooltips. CustomToolBars is concatenated
        // into the format string itself, so any literal brace in it must be doubled or
        // AppendFormat throws FormatException.
        sb.AppendFormat(""
        + "<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\"><tr>"
        + "    <td><img src=\"{2}NBEditor/Images/toolbarHeader.png\" alt=\"#\" /></td>"
        + "    <td class=\"btn\"><img title=\"{3}\" alt=\"\" src=\"{2}NBEditor/Images/fontcolor.png\" onclick=\"{0}.ShowPalette('forecolor', this);\" /></td>"
        + "    <td class=\"btn\"><img title=\"{4}\" alt=\"\" src=\"{2}NBEditor/Images/bgcolor.png\" onclick=\"{0}.ShowPalette('backcolor', this);\" /></td>"
        + "    <td><img src=\"{2}NBEditor/Images/toolbarspacer.png\" alt=\"|\" /></td>"

        + "    <td id=\"{1}_btnBold\" class=\"btn\"><img title=\"{5}\" alt=\"\" src=\"{2}NBEditor/Images/bold.png\" onclick=\"{0}.Command('bold');\" /></td>"
        + "    <td id=\"{1}_btnItalic\" class=\"btn\"><img title=\"{6}\" alt=\"\" src=\"{2}NBEditor/Images/italic.png\" onclick=\"{0}.Command('italic');\"/></td>"
        + "    <td id=\"{1}_btnUnderline\" class=\"btn\"><img title=\"{7}\" alt=\"\" src=\"{2}NBEditor/Images/underline.png\" onclick=\"{0}.Command('underline');\"/></td>"

        + "</tr></table>"
        + "<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\"><tr>"
        + "    <td><img src=\"{2}NBEditor/Images/toolbarHeader.png\" alt=\"#\" /></td>"
        + "    <td class=\"btn\"><img title=\"{8}\" alt=\"\" src=\"{2}NBEditor/Images/hr.png\" onclick=\"{0}.Command('inserthorizontalrule');\"/></td>"
        + "    <td class=\"btn\"><img title=\"{9}\" alt=\"\" src=\"{2}NBEditor/Images/img.png\" onclick=\"{0}.Command('insertimage');\"/></td>"
        + "</tr></table>"
        + CustomToolBars
        , BehaviorID, this.ClientID, basePath
        , Resources.NBEditor.toolFontColor, Resources.NBEditor.toolBackColor
        , Resources.NBEditor.toolBold, Resources.NBEditor.toolItalic, Resources.NBEditor.toolUnderline
        , Resources.NBEditor.toolInsertHR
        , Resources.NBEditor.toolImageManager
        );
        // Replaces the container's whole content.
        toolBar.InnerHtml = sb.ToString();
    }
    private string ClipBoardToolBar()
    {
        // Returns an empty string when disabled, so placeholder {26} in the full layout expands to
        // nothing.
        if (!ShowClipboardButtons) { return ""; }
        string basePath = Request.ApplicationPath;
        if (!basePath.EndsWith("/")) { basePath += "/"; }

        // Supplied as a format argument rather than concatenated into the format string, so braces
        // in this result are not parsed again. Its titles are fixed English text, not resources.
        return string.Format(""
            + "    <td><img src=\"{2}NBEditor/Images/toolbarHeader.png\" alt=\"#\" /></td>"
            + "    <td class=\"btn\"><img title=\"Cut\" alt=\"Cut\" src=\"{2}NBEditor/Images/cut.png\" onclick=\"{0}.Command('cut');\" /></td>"
            + "    <td class=\"btn\"><img title=\"Copy\" alt=\"Copy\" src=\"{2}NBEditor/Images/copy.png\" onclick=\"{0}.Command('copy');\" /></td>"
            + "    <td class=\"btn\"><img title=\"Paste\" alt=\"Paste\" src=\"{2}NBEditor/Images/paste.png\" onclick=\"{0}.Command('paste');\" /></td>",
            BehaviorID, this.ClientID, basePath);
    }

    private void BuildToolBarFull()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        string basePath = Request.ApplicationPath;
        if (!basePath.EndsWith("/")) { basePath += "/"; }
        // Placeholders run from {0} to {26}: {3} to {22} are tooltips in button order, {23} to
        // {25} the three select titles, and {26} the clipboard cells, placed right after the first
        // row's <tr>. The heading labels are formatted first by the inner string.Format and become
        // part of the outer format string, so braces in those resource texts, as in
        // CustomToolBars, are read as format items. Hidden image or document buttons leave their
        // arguments {19} and {20} unused, which is allowed. Font size values 1 to 7 are the HTML
        // font size scale, shown with point-size labels.
        sb.AppendFormat(""
        + "<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\"><tr>{26}"
        + "    <td><img src=\"{2}NBEditor/Images/toolbarHeader.png\" alt=\"#\" /></td>"
        + "    <td class=\"btn\"><img title=\"{3}\" alt=\"\" src=\"{2}NBEditor/Images/undo.png\" onclick=\"{0}.Command('undo');\" /></td>"
        + "    <td class=\"btn\"><img title=\"{4}\" alt=\"\" src=\"{2}NBEditor/Images/redo.png\" onclick=\"{0}.Command('redo');\" /></td>"
        + "   <td>"
        + "        <select id=\"{1}_ddlFontType\" onchange=\"{0}.SelectCmd('formatblock', this);\" title=\"{23}\" style=\"width:80px;\" >"
        + "            <option value=\"\"></option>"
        + string.Format("            <option value=\"&lt;p&gt;\">{0}</option>"
        + "            <option value=\"&lt;h1&gt;\">{1}</option>"
        + "            <option value=\"&lt;h2&gt;\">{2}</option>"
        + "            <option value=\"&lt;h3&gt;\">{3}</option>"
        + "            <option value=\"&lt;h4&gt;\">{4}</option>"
        + "            <option value=\"&lt;h5&gt;\">{5}</option>"
        + "            <option value=\"&lt;h6&gt;\">{6}</option>", Resources.NBEditor.toolFormatP
            , Resources.NBEditor.toolFormatH1, Resources.NBEditor.toolFormatH2, Resources.NBEditor.toolFormatH3
            , Resources.NBEditor.toolFormatH4, Resources.NBEditor.ToolFormatH5, Resources.NBEditor.ToolFormatH6)
        + "        </select>"
        + "    </td>"
        + "    <td>"
        + "        <select id=\"{1}_ddlFontFamily\" onchange=\"{0}.SelectCmd('fontname', this);\" title=\"{24}\" style=\"width:120px;\">"
        + "            <option value=\"\"></option>"
        + "            <option value=\"Arial\">Arial</option>"
        + "            <option value=\"Comic Sans MS\">Comic Sans MS</option>"
        + "            <option value=\"Courier\">Courier</option>"
        + "            <option value=\"Fixedsys\">Fixedsys</option>"
        + "            <option value=\"Georgia\">Georgia</option>"
        + "            <option value=\"Helvetica\">Helvetica</option>"
        + "            <option value=\"Lucida Sans\">Lucida Sans</option>"
        + "            <option value=\"Tahoma\">Tahoma</option>"
        + "            <option value=\"Times New Roman\">Times New Roman</option>"
        + "            <option value=\"Verdana\">Verdana</option>"
        + "        </select>"
        + "    </td>"
        + "    <td>"
        + "        <select id=\"{1}_ddlFontSize\" onchange=\"{0}.SelectCmd('fontsize', this);\" title=\"{25}\" style=\"width:40px;\">"
        + "            <option value=\"\"></option>"
        + "            <option value=\"1\">8</option>"
        + "            <option value=\"2\">10</option>"
        + "            <option value=\"3\">12</option>"
        + "            <option value=\"4\">14</option>"
        + "            <option value=\"5\">18</option>"
        + "            <option value=\"6\">24</option>"
        + "            <option value=\"7\">36</option>"
        + "        </select>"
        + "    </td>"
        + "</tr></table>\n"
        + "<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\"><tr>"
        + "    <td><img src=\"{2}NBEditor/Images/toolbarHeader.png\" alt=\"#\" /></td>"
        + "    <td class=\"btn\"><img title=\"{5}\" alt=\"\" src=\"{2}NBEditor/Images/fontcolor.png\" onclick=\"{0}.ShowPalette('forecolor', this);\" /></td>"
        + "    <td class=\"btn\"><img title=\"{6}\" alt=\"\" src=\"{2}NBEditor/Images/bgcolor.png\" onclick=\"{0}.ShowPalette('backcolor', this);\" /></td>"
        + "    <td><img src=\"{2}NBEditor/Images/toolbarspacer.png\" alt=\"|\" /></td>"

        + "    <td id=\"{1}_btnBold\" class=\"btn\"><img title=\"{7}\" alt=\"\" src=\"{2}NBEditor/Images/bold.png\" onclick=\"{0}.Command('bold');\" /></td>"
        + "    <td id=\"{1}_btnItalic\" class=\"btn\"><img title=\"{8}\" alt=\"\" src=\"{2}NBEditor/Images/italic.png\" onclick=\"{0}.Command('italic');\"/></td>"
        + "    <td id=\"{1}_btnUnderline\" class=\"btn\"><img title=\"{9}\" alt=\"\" src=\"{2}NBEditor/Images/underline.png\" onclick=\"{0}.Command('underline');\"/></td>"

        + "</tr></table>"
        + "<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\"><tr>"
        + "    <td><img src=\"{2}NBEditor/Images/toolbarHeader.png\" alt=\"#\" /></td>"
        + "    <td id=\"{1}_btnAlignLeft\" class=\"btn\"><img title=\"{10}\" alt=\"\" src=\"{2}NBEditor/Images/left.png\" onclick=\"{0}.Command('justifyleft');\" /></td>"
        + "    <td id=\"{1}_btnAlignCenter\" class=\"btn\"><img title=\"{11}\" alt=\"\" src=\"{2}NBEditor/Images/center.png\" onclick=\"{0}.Command('justifycenter');\" /></td>"
        + "    <td id=\"{1}_btnAlignRight\" class=\"btn\"><img title=\"{12}\" alt=\"\" src=\"{2}NBEditor/Images/right.png\" onclick=\"{0}.Command('justifyright');\" /></td>"
        + "    <td id=\"{1}_btnAlignJustify\" class=\"btn\"><img title=\"{13}\" alt=\"\" src=\"{2}NBEditor/Images/justify.png\" onclick=\"{0}.Command('justifyfull');\" /></td>"
        + "    <td class=\"btn\"><img title=\"{14}\" alt=\"\" src=\"{2}NBEditor/Images/indentInc.png\" onclick=\"{0}.Command('indent');\" /></td>"
        + "    <td class=\"btn\"><img title=\"{15}\" alt=\"\" src=\"{2}NBEditor/Images/indentDec.png\" onclick=\"{0}.Command('outdent');\" /></td>"
        + "</tr></table>"
        + "<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\"><tr>"
        + "    <td><img src=\"{2}NBEditor/Images/toolbarHeader.png\" alt=\"#\" /></td>"
        + "    <td class=\"btn\"><img title=\"{16}\" alt=\"\" src=\"{2}NBEditor/Images/hr.png\" onclick=\"{0}.Command('inserthorizontalrule');\"/></td>"
        + "    <td class=\"btn\"><img title=\"{17}\" alt=\"\" src=\"{2}NBEditor/Images/ol.png\" onclick=\"{0}.Command('insertorderedlist');\"/></td>"
        + "    <td class=\"btn\"><img title=\"{18}\" alt=\"\" src=\"{2}NBEditor/Images/ul.png\" onclick=\"{0}.Command('insertunorderedlist');\"/></td>"
        + (ShowInsertImage     ? "    <td class=\"btn\"><img title=\"{19}\" alt=\"\" src=\"{2}NBEditor/Images/img.png\" onclick=\"{0}.Command('insertimage');\"/></td>" : "")
        + (ShowInsertDocument  ? "    <td class=\"btn\"><img title=\"{20}\" alt=\"\" src=\"{2}NBEditor/Images/doc.png\" onclick=\"{0}.Command('insertdocument');\"/></td>" : "")
        + "    <td class=\"btn\"><img title=\"{21}\" alt=\"\" src=\"{2}NBEditor/Images/link.png\" onclick=\"{0}.Command('createlink');\"/></td>"
        + "    <td class=\"btn\"><img title=\"{22}\" alt=\"\" src=\"{2}NBEditor/Images/unlink.png\" onclick=\"{0}.Command('unlink');\"/></td>"
        + "</tr></table>"
        + CustomToolBars
        , BehaviorID, this.ClientID, basePath
        , Resources.NBEditor.toolUndo, Resources.NBEditor.toolRedo
        , Resources.NBEditor.toolFontColor, Resources.NBEditor.toolBackColor
        , Resources.NBEditor.toolBold, Resources.NBEditor.toolItalic, Resources.NBEditor.toolUnderline
        , Resources.NBEditor.toolJustifyLeft, Resources.NBEditor.toolJustifyCenter, Resources.NBEditor.toolJustifyRight, Resources.NBEditor.toolJustifyFull
        , Resources.NBEditor.toolIndentInc, Resources.NBEditor.toolIndentDec
        , Resources.NBEditor.toolInsertHR, Resources.NBEditor.toolInsertOrderedList, Resources.NBEditor.toolInsertUnorderedList, Resources.NBEditor.toolImageManager
        , Resources.NBEditor.ToolDocumentManager, Resources.NBEditor.toolLinkManager, Resources.NBEditor.toolUnlink
        , Resources.NBEditor.ToolFontFormat, Resources.NBEditor.toolFont, Resources.NBEditor.toolFontSize, ClipBoardToolBar());

        toolBar.InnerHtml = sb.ToString();
    }
    private void BuildPalette()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // The first entry passes an empty colour to SetItemColor. If the Glossary resource returns
        // null, AppendFormat prints an empty label.
        sb.AppendFormat("<div class=\"nbe_paletteC\"><div onclick=\"{0}.SetItemColor('');\">{1}</div></div>",BehaviorID, GetGlobalResourceObject("Glossary","NoColor"));
        sb.AppendLine("<table class=\"nbe_palette\" cellpadding=\"0\" cellspacing=\"1\" >");
        // Sixty shades in six rows of ten; the row breaking below depends on the count being a
        // multiple of ten.
        string[] colors = new[]
        //http://office.microsoft.com/en-us/word-help/standard-colors-in-word-HA010338033.aspx
        {"#FFFFFF", "#000000", "#EEECE1", "#1F497D", "#4F81BD", "#C0504D", "#9BBB59", "#8064A2", "#4BACC6", "#F79646", 
            "#F2F2F2","#7F7F7F", "#DDD9C3", "#C6D9F0", "#DBE5F1", "#F2DCDB", "#EBF1DD", "#E5E0EC", "#DBEEF3", "#FDEADA", 
            "#D8D8D8", "#595959", "#C4BD97", "#8DB3E2", "#B8CCE4", "#E5B9B7", "#D7E3BC", "#CCC1D9", "#B7DDE8", "#FBD5B5",
            "#BFBFBF", "#3F3F3F", "#938953", "#548DD4", "#95B3D7", "#D99694", "#C3D69B", "#B2A2C7", "#92CDDC", "#FAC08F",
            "#A5A5A5", "#262626", "#494429", "#17365D", "#366092", "#953734", "#76923C", "#5F497A", "#31859B", "#E36C09",
            "#7F7F7F", "#262626", "#1D1B10", "#0F243E", "#244061", "#632423", "#4F6128", "#3F3151", "#205867", "#974806"};
        sb.Append("<tr>");
        int counter = 0;
        foreach (string color in colors)
        {
            sb.AppendFormat("<td onclick=\"{1}.SetItemColor('{0}');\"><div style=\"background-color: {0};\"></div></td>", color, BehaviorID);
            ++counter;
            // After every tenth cell the row is closed and a new one opened. After the 60th cell
            // this leaves an open <tr>, which the separator row then fills and closes.
            if (counter == 10)
            {
                counter = 0;
                sb.AppendLine("</tr>");
                sb.Append("<tr>");
            }
        }
        // The separator spans all ten columns, between the shades and the standard colours.
        sb.Append("<th colspan=\"10\"><hr/></th></tr>");

        // Ten standard colours, written as one row with no counter.
        string[] colorsLine2 = new[]{"#C00000", "#FF0000", "#FFC000", "#FFFF00", "#92D050", 
                        "#00B050", "#00B0F0", "#0070C0", "#002060", "#7030A0"};
        sb.Append("<tr>");
        foreach (string color in colorsLine2)
        {
            sb.AppendFormat("<td onclick=\"{1}.SetItemColor('{0}');\"><div style=\"background-color: {0};\"></div></td>", color, BehaviorID);
        }
        sb.AppendLine("</tr>");
        sb.Append("</table>");
        colorPalette.InnerHtml = sb.ToString();
    }
#endregion
}
