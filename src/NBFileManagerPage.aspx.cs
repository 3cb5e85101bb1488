/*
 * Runs a file-manager dialog page that lists folders and files below a root folder, lets the user
 * select, upload, rename, copy, move, delete and replace files, and edits images through a
 * temporary copy. Paths travel between browser and server in hidden fields in their "~/" virtual
 * form. They are turned back into physical paths by MapIfNeeded, which throws when a path falls
 * outside the allowed roots. Client script sends a command name and parameter through hfCmd and
 * hfValue, and pageCommands dispatches on them. Each case changes disk or archive state through
 * the shared NBFileManager, then rebuilds the HTML of the affected panels and calls Update on
 * their UpdatePanels. The archive database is opened in ProcessRequest before the page lifecycle
 * starts and closed after it, and OnPreInit fixes the root folder before any path is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Web.UI.HtmlControls;
using Rentara.FileManager;
using Rentara.FileManager.Domain;

/// <summary>
/// Implements IRequiresSessionState so that Session is available to the page; CurrentTempFile keeps
/// the path of the image copy being edited in Session["CurrentTempFile"].
/// </summary>
public class NBFileManagerPage : System.Web.UI.Page, IRequiresSessionState
{
    #region controls

    /// <summary>
    /// Server controls of the page markup. The HiddenField members further down carry the page
    /// state between client script and pageCommands across postbacks, because the HTML lists are
    /// rebuilt as strings on each command.
    /// </summary>
    protected HtmlHead Head1;
    protected ScriptManager ScriptManager1;
    protected HtmlGenericControl isEditable1;
    protected HtmlGenericControl isEditable2;
    protected HtmlGenericControl displayPath;
    protected UpdatePanel updPath;
    protected HtmlGenericControl listFolders;
    protected UpdatePanel updFolders;
    protected Literal Literal22;
    protected HtmlGenericControl fileReplacerFiles;
    protected HtmlGenericControl fileReplacerSrc;
    protected UpdatePanel updReplaceFile;
    protected Literal Literal23;
    protected Literal Literal24;
    protected Literal Literal25;
    protected HtmlGenericControl fileReplacerTrg;
    protected UpdatePanel updReplacement;
    protected HtmlGenericControl ifrUpload;
    protected HtmlImage imgPreviewUploaded;
    protected HtmlGenericControl fileUploader;
    protected UpdatePanel upAddFiles;
    protected HtmlGenericControl listFiles;
    protected UpdatePanel updFiles;
    protected HtmlGenericControl mngrToolbar;
    protected UpdatePanel updMngrToolbar;
    protected Literal Literal1;
    protected Literal Literal2;
    protected HtmlInputText tbxWidth;
    protected Literal Literal3;
    protected HtmlInputText tbxHeight;
    protected Literal Literal4;
    protected Literal Literal5;
    protected Literal Literal6;
    protected Literal Literal7;
    protected HtmlInputText tbxCropperWidth;
    protected Literal Literal8;
    protected HtmlInputText tbxCropperHeight;
    protected HtmlGenericControl mngrProperties;
    protected UpdatePanel updMngrProperties;
    protected Literal Literal9;
    protected Panel pnlNotConnected;
    protected Label lblImgArchName;
    protected HtmlGenericControl divRelatedImages;
    protected Panel pnlConnected;
    protected UpdatePanel updImgArchive;
    protected Literal Literal10;
    protected Label lblImgFileName;
    protected Literal Literal11;
    protected Label lblImgFileSize;
    protected Literal Literal12;
    protected Label lblImgSize;
    protected Literal Literal13;
    protected Label lblImgCreateDate;
    protected Literal Literal14;
    protected Label lblImgHashsum;
    protected HtmlGenericControl imgInfoBox;
    protected HtmlGenericControl imgArchive;
    protected HtmlGenericControl imgArchiveWrapper;
    protected HtmlImage imgContentImage;
    protected HtmlGenericControl imgContentImageName;
    protected HtmlGenericControl imageManager;
    protected Literal Literal15;
    protected Label lblFileName;
    protected Literal Literal16;
    protected Label lblSize;
    protected Literal Literal17;
    protected Label lblCreateDate;
    protected Literal Literal18;
    protected HtmlTableCell tdContent;
    protected HtmlTableRow trContent;
    protected HtmlGenericControl fileManager;
    protected HtmlGenericControl videoManager;
    /// <summary>
    /// Receives the browser URL of the file being shown (from MakeUrl), set by BindFile, BindImage
    /// and BindVideo.
    /// </summary>
    protected HiddenField hfSelectedFile;
    protected UpdatePanel updFileManager;
    /// <summary>
    /// Name of the command that pageCommands switches on; an unknown name falls through the switch
    /// and changes nothing.
    /// </summary>
    protected HiddenField hfCmd;
    /// <summary>
    /// Parameter of the command; its format depends on the command, e.g. "name¤path" for saveUpload
    /// or ";"-separated "file:"/"folder:" entries for delete.
    /// </summary>
    protected HiddenField hfValue;
    /// <summary>
    /// Hash of the image shown in the archive panel, written by BindImgArchive and read by
    /// SaveTempImg to link an edited copy to its archive parent.
    /// </summary>
    protected HiddenField hfCurrentHash;
    /// <summary>
    /// Selected file in unmapped "~/..." form where possible; always read through CurrentFile so
    /// that the value is range-checked.
    /// </summary>
    protected HiddenField hfCurrentFile;
    /// <summary>
    /// Current folder; may hold either a virtual "~/" path or a physical path, because both are
    /// assigned through CurrentPath.
    /// </summary>
    protected HiddenField hfCurrentPath;
    /// <summary>
    /// Clipboard text such as "copy:file:~/a.png;folder:~/b", consumed by PasteToCurrentFolder and
    /// cleared after a cut.
    /// </summary>
    protected HiddenField hfClipboard;
    /// <summary>
    /// Holds "listDetails" or "listThumbnails"; see CurrentListMode.
    /// </summary>
    protected HiddenField hfListFilesMode;
    /// <summary>
    /// Underscore-joined chain of image operations built by AddChangeMode, e.g. "rot+90_flip-hor".
    /// </summary>
    protected HiddenField hfImageChangeMode;
    /// <summary>
    /// File chosen by the "replace" command, stored unmapped and read through CurrentReplaceFile.
    /// </summary>
    protected HiddenField hfReplaceFile;
    protected Button btnCmd;
    protected HtmlGenericControl htmlResult1;
    protected HtmlGenericControl htmlResult2;
    protected UpdatePanel upCommand;
    protected Literal Literal19;
    protected Literal Literal20;
    protected Literal Literal21;
    protected HtmlForm form1;

    #endregion

    /// <summary>
    /// Hides the base Profile property and casts Context.Profile to DefaultProfile; an
    /// InvalidCastException follows if the profile is of another type.
    /// </summary>
    protected new DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile) Context.Profile;
        }
    }

    /// <summary>
    /// Casts the running HttpApplication to the type generated from global.asax, hiding the base
    /// property of the same name.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    #region paths

    /// <summary>
    /// Parent window name
    /// </summary>
    public string ParentID
    {
        // Name of the window object in the opening page; Page_Load refuses to render without it
        // and embeds it in the getParentObj script.
        get
        {
            return this.Request["parent"];
        }
    }

    private NBFileManager CurrentFileManager
    {
        // All archive, lock, scan and root-folder state goes through this single manager object;
        // OnPreInit sets its RootFolder and ApplicationID before any other member reads them.
        get
        {
            return NBFileManager.CurrentManager;
        }
    }

    /// <summary>
    /// current culture string
    /// </summary>
    public string Culture
    {
        // Read by InitializeCulture and passed on unchanged to the upload frame URL in
        // PrepareToAddFile.
        get
        {
            return Request["culture"];
        }
    }


    /// <summary>
    /// A text as a JavaScript string literal's content inside a double-quoted HTML attribute.
    /// </summary>
    private static string JsAttribute(string text)
    {
        return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(text));
    }

    /// <summary>
    /// True when dir2 is dir1 or lies anywhere below it. DirectoryInfo resolves ".." segments
    /// first, so C:\r\a\..\..\x is tested as C:\x. The equality test is case-sensitive, the
    /// ancestor walk is not. Example: dir1 C:\s\Users, dir2 C:\s\Users\a\b; the walk reaches
    /// C:\s\Users and returns true. C:\s\UsersX never matches C:\s\Users because whole names are
    /// compared.
    /// </summary>
    private bool IsSameOrSubpath(string dir1, string dir2)
    {
        var di1 = new System.IO.DirectoryInfo(dir1);
        var di2 = new System.IO.DirectoryInfo(dir2);
        if (di1.FullName == di2.FullName)
        {
            return true;
        }

        bool res = false;
        // Walks up the parents of dir2 until the root of the drive, where Parent becomes null and
        // the result stays false.
        while (di2.Parent != null)
        {
            if (di2.Parent.FullName.Equals(di1.FullName, StringComparison.InvariantCultureIgnoreCase))
            {
                res = true;
                break;
            }
            di2 = di2.Parent;
        }
        return res;
    }
    /// <summary>
    /// current path in relation to the root
    /// </summary>
    private string CurrentPath
    {
        get
        {
            // Reading the path maps a "~" value and throws SecurityAccessDeniedException when it
            // lies outside the allowed roots, so every consumer of CurrentPath is range-checked;
            // the setter stores the value as given.
            return MapIfNeeded(hfCurrentPath.Value);
        }

        set
        {
            hfCurrentPath.Value = value;
        }
    }

    /// <summary>
    /// file selected in file manager
    /// </summary>
    private string CurrentFile
    {
        get
        {
            // An empty field is returned as "" without mapping, so callers can test for "no
            // selection" with IsNullOrEmpty.
            if (string.IsNullOrEmpty(hfCurrentFile.Value))
            {
                return "";
            }
            return MapIfNeeded(hfCurrentFile.Value);
        }

        set
        {
            if (string.IsNullOrEmpty(value))
            {
                hfCurrentFile.Value = "";
            }
            else
            {
                // Stored in unmapped form so the hidden field holds a "~/..." path when the file
                // is inside the application; paths outside it stay physical.
                hfCurrentFile.Value = UnmapPath(value);
            }
        }
    }

    private string CurrentReplaceFile
    {
        get
        {
            // Same storage rule as CurrentFile: empty means no replace operation is in progress,
            // which BindFile, BindImage and BindVideo test before showing the replacement target.
            if (string.IsNullOrEmpty(hfReplaceFile.Value))
            {
                return "";
            }
            return MapIfNeeded(hfReplaceFile.Value);
        }

        set
        {
            if (string.IsNullOrEmpty(value))
            {
                hfReplaceFile.Value = "";
            }
            else
            {
                hfReplaceFile.Value = UnmapPath(value);
            }
        }
    }
    
    public string ResourceBasePath
    {
        get
        {
            // Computed once per page instance and cached in m_resourceBasePath, because
            // stylesheets, scripts and icons are all built from it.
            if (m_resourceBasePath == null)
            {
                string resbase = "";
                try
                {
                    string param = Request["resBase"];
                    if (!string.IsNullOrEmpty(param))
                    {
                        // Example: "../Res" becomes "~/Res", which ResolveClientUrl turns into a
                        // URL relative to this page.
                        if (param.StartsWith("../"))
                        {
                            // Turns "../" into "~/"
                            param = "~" + param.Substring(2);
                        }
                        if (param.StartsWith("~"))
                        {
                            resbase = ResolveClientUrl(param);
                        }
                        else
                        {
                            // Any other value is treated as a path on this host; its AbsolutePath
                            // is used and double slashes are collapsed, e.g. "/Res//css" gives
                            // "/Res/css".
                            var uri = new UriBuilder(Request.Url.Scheme, Request.Url.Host, Request.Url.Port, param);
                            resbase = uri.Uri.AbsolutePath.Replace("//", "/");
                        }
                    }
                }
                catch (Exception exc)
                {
                    var es = exc.Message;
                }

                if (string.IsNullOrEmpty(resbase))
                {
                    resbase = ".";
                }
                m_resourceBasePath = resbase;
            }
            return m_resourceBasePath;
        }
    }

    /// <summary>
    /// file selected from parent
    /// </summary>
    public string SelectedFile
    {
        get
        {
            string param = Request["selFile"];

            // 1)
            // The request is an absolute URI
            if (Uri.IsWellFormedUriString(param, UriKind.Absolute))
            {
                return param;
            }

            // 2)
            // No absolute URI. We are extracting the abs path and return a abs URI
            //
            if (!string.IsNullOrEmpty(param) && Uri.IsWellFormedUriString(param, UriKind.Relative))
            {
                // no absolute path
                // We convert the relative URI to absolute
                if (Uri.IsWellFormedUriString(param, UriKind.Relative))
                {
                    param = string.Format("{0}://{1}:{2}{3}{4}",
                                          Request.Url.Scheme,
                                          Request.Url.Host,
                                          Request.Url.Port,
                                          param.StartsWith("/") ? "" : "/",
                                          param);
                }

                var uri = new Uri(param, UriKind.RelativeOrAbsolute);
                param = uri.AbsolutePath;
                
            }

            return param;
        }
    }

    private string CurrentTempFile
    {
        get
        {
            // Returns "" when there is no session or the stored value is not a string, so
            // HandleQImage skips the preview update in that case.
            if (Session != null && Session["CurrentTempFile"] is string)
            {
                return Session["CurrentTempFile"] as string;
            }
            return "";
        }

        set
        {
            Session["CurrentTempFile"] = value;
        }
    }

    private string CurrentImageChangeMode
    {
        get
        {
            // Reset to "" by BindImage each time an image is shown and extended by AddChangeMode
            // on every flip or crop.
            return hfImageChangeMode.Value;
        }

        set
        {
            hfImageChangeMode.Value = value;
        }
    }
    
    public EditFileTypes EditType
    {
        get
        {
            // Parsed case-insensitively; a name not defined in EditFileTypes makes Enum.Parse
            // throw ArgumentException. A missing parameter yields the enum's default value.
            if (!string.IsNullOrEmpty(Request["editType"]))
            {
                return (EditFileTypes)Enum.Parse(typeof(EditFileTypes), Request["editType"], true);
            }
            return default(EditFileTypes);
        }
    }

    private ListMode CurrentListMode
    {
        get
        {
            // Writes "listDetails" into the empty field as a side effect, so the first read fixes
            // the mode; any value other than "listDetails" means thumbnails.
            if (string.IsNullOrEmpty(hfListFilesMode.Value))
            {
                hfListFilesMode.Value = "listDetails";
            }
            return hfListFilesMode.Value == "listDetails" ? ListMode.Details : ListMode.Thumbnails;
        }

        set
        {
            hfListFilesMode.Value = value == ListMode.Details ? "listDetails" : "listThumbnails";
        }
    }

    #endregion

    #region consts

    /// <summary>
    /// Default root; OnPreInit assigns it to the manager on each request, MapIfNeeded accepts paths
    /// below it and SetValidCurrentPath falls back to it.
    /// </summary>
    private const string RootFolder = @"~/HelpTexts/Images/HelpTexts";

    #endregion

    enum ItemType
    {
        Folder,
        File
    }

    enum ListMode
    {
        Details,
        Thumbnails
    }

    /// <summary>
    /// Lower-case extensions with the leading dot, compared against FileInfo.Extension.ToLower() in
    /// saveUpload, zip extraction, file rename and the zip listing. Only the last extension is
    /// compared: "a.aspx.txt" yields ".txt".
    /// </summary>
    readonly List<string> m_blockedExtensions = new List<string>
        {
            ".ashx",
            ".asmx",
            ".asp",
            ".aspx",
            ".aspq",
            ".axd",
            ".cshtm",
            ".chtml",
            ".json",
            ".rem",
            ".shtm",
            ".shtml",
            ".soap",
            ".stm",
            ".svc",
            ".vbhtm",
            ".vbhtml",
            ".xamlx",
            ".bat",
            ".cgi",
            ".com",
            ".dll",
            ".exe",
            ".config",
            ".ini"
        };

    /// <summary>
    /// Archive entries keyed by HashID, loaded lazily for this request; commands that write to the
    /// archive set it to null so the next read reloads it.
    /// </summary>
    Dictionary<string, NBFileItemQuickInfo> m_currentArchiveHashes;
    private string m_resourceBasePath;

    private Dictionary<string, NBFileItemQuickInfo> CurrentArchiveHashes
    {
        get
        {
            // Loaded on first use so a request that lists no files does not query the archive.
            if (m_currentArchiveHashes == null)
            {
                m_currentArchiveHashes = CurrentFileManager.GetFileArchiveHash();
            }
            return m_currentArchiveHashes;
        }
    }

    /// <summary>
    /// Lock entries keyed by HashID, loaded on first use; the "refresh" command sets it to null to
    /// reread them.
    /// </summary>
    NBFileItemQuickInfoLockDictionary m_currentLocks;
    private NBFileItemQuickInfoLockDictionary CurrentLocks
    {
        get
        {
            if (m_currentLocks == null)
            {
                m_currentLocks = CurrentFileManager.GetFileLocks();
            }
            return m_currentLocks;
        }
    }

    /// <summary>
    /// Runs before the controls are read. The manager's root is reset to the constant on every
    /// request, then an optional numeric "appId" selects the application; a non-numeric value is
    /// ignored.
    /// </summary>
    protected override void OnPreInit(EventArgs e)
    {
        // this part makes it possible that if a application starts the fileManager in its own webapplication, the 
        // application can respecify a rootfolder for its own use or specify a specific database
        CurrentFileManager.RootFolder = RootFolder;

        int appId;
        if (!string.IsNullOrEmpty(Request["appId"]) && int.TryParse(Request["appId"], out appId))
        {
            CurrentFileManager.ApplicationID = appId;
        }

        // Keeps the root only when it lies at or under the constant root; otherwise puts the
        // constant back.
        SetValidRootFolder();

        base.OnPreInit(e);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The page only works inside a dialog whose opener supplies "parent"; without it the
        // response is ended with a plain message and nothing else runs.
        if (string.IsNullOrEmpty(ParentID))
        {
            // parent not defined - could not happen that the client controler is not loaded with parent name
            // show don't load and message!!
            this.Response.ContentType = "text/html";
            this.Response.Write("Missing parent. This page must be loaded as a dialog.");
            this.Response.End();
            return;
        }

        // Initial binding runs only on the first request; later postbacks rely on the hidden
        // fields and on pageCommands.
        if (!IsPostBack)
        {
            // Set before the selected-file lookup so that any failure below leaves the root as the
            // current folder.
            CurrentPath = CurrentFileManager.RootFolder;

            string selFile = SelectedFile;

            if (!string.IsNullOrEmpty(selFile))
            {
                // Any exception from mapping or probing the selected file is swallowed; the page
                // then opens at the root.
                try
                {
                    string absSelFile = MapPath(selFile);
                    var fi = new FileInfo(absSelFile);
                    if (fi.Exists)
                    {
                        CurrentPath = fi.DirectoryName;
                        // The file is selected only when its folder lies inside the root. If the
                        // folder is outside the allowed roots the CurrentPath read throws,
                        // IsValidCurrentPath returns false, and SetValidCurrentPath below resets
                        // the folder.
                        if (IsValidCurrentPath())
                        {
                            CurrentFile = fi.FullName;
                            BindFile();
                        }
                    }
                }
                catch { }

            }

            SetValidCurrentPath();
            BindFolders();
            BindFiles();
            
            // The two markup elements marked as editable-only are hidden when the manager reports
            // the archive as read-only.
            if(!CurrentFileManager.IsEditable)
            {
                isEditable1.Visible = false;
                isEditable2.Visible = false;
            }

            // Starts with the folder splitter closed when the "mode" query value contains this
            // word.
            if (InMode("ClosedFolderSplitter"))
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "initScripts", "toggleDivider('folderFilesDivider',2,140);", true);
            }

            InitCSSAndJS();
        }

        // Registered on every request, including async postbacks, so client script can always
        // reach the opener window through getParentObj(); the name is JavaScript-encoded inside
        // the double-quoted string.
        ScriptManager.RegisterStartupScript(this, GetType(), "getParentObj", "function getParentObj(){return parent[\"" + HttpUtility.JavaScriptStringEncode(ParentID) + "\"];}", true);
    }

    /// <summary>
    /// Reloads the resource strings and writes each into the client-side localized object as
    /// localized["key"] = "value";. Only double quotes in values are escaped, e.g. Say "hi" becomes
    /// Say \"hi\"; keys are written as they are.
    /// </summary>
    private void WriteResources()
    {
        NBFileManager.ResetResources();

        var sb = new StringBuilder();
        foreach (string key in NBFileManager.AllResources.Keys)
        {
            sb.Append("localized[\"" + key + "\"] = \"" + NBFileManager.AllResources[key].ToString().Replace("\"", "\\\"") + "\";");
        }

        ScriptManager.RegisterClientScriptBlock(this, GetType(), "Resources", sb.ToString(), true);
    }

    /// <summary>
    /// Adds four stylesheets to the head and registers the scripts in the order jQuery, jQuery UI,
    /// dragresize, NBFileManager, then the resource strings. It runs only on the first request;
    /// partial postbacks keep what the browser already loaded.
    /// </summary>
    private void InitCSSAndJS()
    {
        HtmlLink link = new HtmlLink();
        link.Href = ResourceBasePath + "/Stylesheet/Buttons.css";
        link.Attributes.Add("type", "text/css");
        link.Attributes.Add("rel", "stylesheet");
        Page.Header.Controls.Add(link);

        link = new HtmlLink();
        link.Href = ResourceBasePath + "/Stylesheet/DragResize.css";
        link.Attributes.Add("type", "text/css");
        link.Attributes.Add("rel", "stylesheet");
        Page.Header.Controls.Add(link);

        link = new HtmlLink();
        link.Href = ResourceBasePath + "/Stylesheet/NBFileManager.css";
        link.Attributes.Add("type", "text/css");
        link.Attributes.Add("rel", "stylesheet");
        Page.Header.Controls.Add(link);

        link = new HtmlLink();
        link.Href = ResourceBasePath + "/Stylesheet/jquery-ui/NB/jquery-ui-1.7.2.custom.css";
        link.Attributes.Add("type", "text/css");
        link.Attributes.Add("rel", "stylesheet");
        Page.Header.Controls.Add(link);
        ScriptManager.RegisterClientScriptInclude(this, GetType(), "jquery", ResolveClientUrl(ResourceBasePath + "/javascript/jquery.js"));
        ScriptManager.RegisterClientScriptInclude(this, GetType(), "jqueryui", ResolveClientUrl(ResourceBasePath + "/javascript/jquery-ui.js"));
        ScriptManager.RegisterClientScriptInclude(this, GetType(), "dragresize_ex", ResolveClientUrl(ResourceBasePath + "/javascript/dragresize_ex.js"));

        ScriptManager.RegisterClientScriptInclude(this, GetType(), "NBFileManager", ResolveClientUrl(ResourceBasePath + "/javascript/NBFileManager.js"));
        WriteResources();
    }

    private void BindPath()
    {
        // Shows the current folder as a path from the application root without the "~". Example:
        // with root "~/HelpTexts/Images/HelpTexts", a current folder
        // "<app>\HelpTexts\Images\HelpTexts\Sub" becomes "~/HelpTexts/Images/HelpTexts/Sub" and is
        // shown as "/HelpTexts/Images/HelpTexts/Sub". A result without "~" leaves the display
        // unchanged.
        string relPath = CurrentPath;

        relPath = MapIfNeeded(relPath);
        relPath = UnmapPath(relPath, CurrentFileManager.RootFolder);

        if (relPath.StartsWith("~"))
        {
            displayPath.InnerHtml = relPath.Replace("~", "");
        }

        updPath.Update();
    }

    private void BindFolders()
    {
        // Refreshes the path display first, which also range-checks CurrentPath before the folder
        // is listed.
        BindPath();

        string path = CurrentPath;

        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        if (path.StartsWith("~"))
        {
            path = Server.MapPath(path);
        }

        StringWriter sw = new StringWriter();
        sw.WriteLine("<table class='items' width='100%' style='width: 100%;' cellpadding='0' cellspacing='0'>");
        // Offers ".." only below the root; clicking it sends loadFiles with "..", which
        // pageCommands resolves through MyParent.
        if (MayGoToParent(CurrentPath))
        {
            sw.WriteLine(CreateItem("..", false));
        }

        int altCounter = 0;

        // Subfolders appear in the order the file system returns them; alt alternates between
        // successive rows starting with true.
        foreach (string fileName in Directory.GetDirectories(path))
        {
            DirectoryInfo fi = new DirectoryInfo(fileName);
            sw.WriteLine(CreateItem(fi, altCounter++%2 == 0));
        }

        sw.WriteLine("</table>");
        listFolders.InnerHtml = sw.ToString();
        updFolders.Update();
    }

    /// <summary>
    /// displays an item from a given datasource with given type
    /// </summary>
    /// <param name="infoItem">the datasource to display</param>
    /// <param name="alt">use alternative display style</param>
    /// <returns>a string with html code representing the item</returns>
    private string CreateItem<T>(T infoItem, bool alt)
    {
        // the item is an url -> goto folder
        string strItem = "";

        string fullItemName = "";
        string itemName = "";
        string itemType = "";
        string itemTitle = "";

        // Dispatches on the runtime type of the item: a string gives the ".." row, a FileInfo
        // gives a file row or tile (or a folder row when it names a directory, as BindFiles passes
        // them), and a DirectoryInfo gives a row in the folder pane. Any other type yields "".
        if (infoItem is String)
        {
            // teh item is a path
            string name = infoItem as string;

            itemTitle = name;
            itemName = name;
            fullItemName = name;

            // add folder up item
            if (itemName == "..")
            {
                itemName = "<div class=\"item folderUp\"><span>..</span></div>";
            }

            // Backslashes are doubled so a physical path survives inside the single-quoted
            // JavaScript argument of cmd().
            strItem = string.Format("<tr title=\"{3}\" onclick=\"cmd('loadFiles','{0}', this)\"><td colspan=\"3\">{1}</td></tr>", fullItemName.Replace("\\", "\\\\"), itemName, (alt ? " class=\"alt\"" : ""), itemTitle);
        }
        else if (infoItem is FileInfo)
        {
            // the item is a fileinfo
            var fi = infoItem as FileInfo;

            fullItemName = fi.FullName;
            itemName = fi.Name;

            // A FileInfo built from a folder path reports Exists false; the DirectoryInfo probe
            // recognises it and emits a folder row or tile whose checkbox has name "folder",
            // opening it on double click and showing properties on click. Returning here keeps the
            // file-only logic below from running.
            if (!fi.Exists)
            {
                // this is not a file. Could be a folder, because we worked arround a issue with the padding of the view after going to parent folders
                var di = new DirectoryInfo(fi.FullName);
                if (di.Exists)
                {
                    // fix the folder with this method

                    if (CurrentListMode == ListMode.Details)
                    {
                        // The checkbox id and value carry the HTML-encoded unmapped path, which
                        // selection and delete commands send back; the cmd() argument uses
                        // JsAttribute because it sits inside a JavaScript string within an
                        // attribute.
                        strItem = string.Format("<tr class=\"folder\" ondblclick=\"cmd('loadFiles','{3}', this)\" onclick=\"cmd('showFolderProperties','{3}', this)\"><td align=\"center\" onclick=\"stopPropagation(event)\"><input type=\"checkbox\" id=\"{1}\" name=\"folder\" value=\"{1}\" onclick=\"selFile(event,this)\" /></td><td colspan=\"4\"><div class=\"item folder\"><span class=\"title\">{2}</span></div></td></tr>", (alt ? " class=\"alt\"" : ""), HttpUtility.HtmlAttributeEncode(UnmapPath(fullItemName)), HttpUtility.HtmlEncode(itemName), JsAttribute(UnmapPath(fullItemName)));
                    }
                    else
                    {
                        strItem = string.Format("<div class=\"folder thumbnail folderthumb\" ondblclick=\"cmd('loadFiles','{2}', this)\" onclick=\"cmd('showFolderProperties','{2}', this)\"><div class=\"item folder\"><span>{1}</span><input type=\"checkbox\" id=\"{0}\" name=\"folder\" value=\"{0}\" onclick=\"selFile(event,this)\" /></div></div>", HttpUtility.HtmlAttributeEncode(UnmapPath(fullItemName)), HttpUtility.HtmlEncode(itemName), JsAttribute(UnmapPath(fullItemName)));
                    }

                    return strItem;
                }
            }

            NBFileItem nbitem = new NBFileItem(fullItemName);
            // Compares physical full paths, since CurrentFile is returned mapped.
            var selected = fi.FullName == CurrentFile;
            
            string fileVirtualPath = fi.FullName.Replace(Server.MapPath("~/"), "");
            fileVirtualPath = "~/" + fileVirtualPath.Replace("\\", "/");
            fileVirtualPath = this.ResolveUrl(fileVirtualPath);

            string action = "manageFile";

            // Whole kilobytes by integer division; a non-empty file under 1024 bytes is shown as 1
            // kB and an empty one as 0 kB. Example: 1536 bytes gives 1 kB.
            double size = fi.Length/1024;
            if (0 < fi.Length && fi.Length < 1024)
            {
                size = 1;
            }
            string sizeKb = string.Format("{0} kB", size);
            string selClass = " file";
            if (alt)
                selClass += " alt";
            if (selected)
                selClass += " sel";
            // Lock data is attached to the item so GetLockIcon can show its description, and the
            // row gets the "locked" class.
            if (CurrentLocks.ContainsKey(nbitem.HashID))
            {
                nbitem.Locks.AddUnique(CurrentLocks[nbitem.HashID]);
                selClass += " locked";
            }

            itemType = GetIconUrl(fi.Extension);
            string resolution = "&nbsp;";

            // A file unknown to the archive is saved into it while the list is built; any failure
            // is ignored and the file is then marked "notinarchive".
            bool inDB = CurrentArchiveHashes.ContainsKey(nbitem.HashID);
            if (!inDB)
            {
                try
                {
                    CurrentFileManager.Save(nbitem);
                    inDB = CurrentArchiveHashes.ContainsKey(nbitem.HashID);
                }
                catch (Exception)
                {
                }
            }

            // Archived images use the archive thumbnail and stored dimensions; images not in the
            // archive have their dimensions read from disk through ImageManager.
            if (inDB)
            {
                if (nbitem.IsImage)
                {
                    if (CurrentListMode == ListMode.Details)
                    {
                        itemType = nbitem.ThumbNail;
                    }
                    else
                    {
                        itemType = nbitem.ThumbNailBigger;
                    }

                    nbitem.LoadFromQuickItem(CurrentArchiveHashes[nbitem.HashID]);
                    resolution = string.Format("{0}x{1}", nbitem.Width, nbitem.Height);
                }
            }
            else
            {
                selClass += " notinarchive";
                if (nbitem.IsImage)
                {
                    var res = ImageManager.GetImageWidthHeight(fullItemName);
                    resolution = res.ResolutionDesc;
                }
            }

            string classAttrib = "";
            if (!string.IsNullOrEmpty(selClass))
            {
                classAttrib = string.Format(" class=\"{0}\"", selClass.Trim());
            }

            if (CurrentListMode == ListMode.Details)
            {
                // Columns in details mode: checkbox, icon and name, lock icon, resolution, size;
                // the row tooltip reads "name [resolution]" and the row is pre-checked when it is
                // the selected file.
                strItem = string.Format("<tr{0} title=\"{3} [{6}]\" onclick=\"cmd('{4}','{9}', this)\"><td align=\"center\" onclick=\"stopPropagation(event)\"><input type=\"checkbox\" id=\"{1}\" name=\"file\" value=\"{1}\"{8} onclick=\"selFile(event,this)\" /></td><td><div class=\"item file\"><img src=\"{2}\" alt=\"\" /><span class=\"title\">{3}</span></div></td><td>{7}</td><td align=\"center\">{6}</td><td align=\"right\" class=\"colSz\">{5}</td></tr>", classAttrib, HttpUtility.HtmlAttributeEncode(UnmapPath(fullItemName)), itemType, HttpUtility.HtmlEncode(itemName), action, sizeKb, resolution, GetLockIcon(nbitem, "&nbsp;"), selected ? "checked=\"checked\"" : "", JsAttribute(UnmapPath(fullItemName)));
            }
            else
            {
                strItem = string.Format("<div class=\"thumbnail {0}\" title=\"{3} [{6}]\" onclick=\"cmd('{4}','{7}', this)\"><div class=\"item file\" style=\"background-image: url('{2}')\"><input type=\"checkbox\" id=\"{1}\" name=\"file\" value=\"{1}\"{5} onclick=\"selFile(event,this)\" /></div><span class=\"title\">{3}</span></div>", selClass, HttpUtility.HtmlAttributeEncode(UnmapPath(fullItemName)), itemType, HttpUtility.HtmlEncode(itemName), action, selected ? "checked=\"checked\"" : "", resolution, JsAttribute(UnmapPath(fullItemName)));
            }
        }
        else if (infoItem is DirectoryInfo)
        {
            //the item is a directory
            DirectoryInfo di = infoItem as DirectoryInfo;

            fullItemName = di.FullName;
            itemName = di.Name;

            // The folder pane always renders table rows; both list modes produce the same markup
            // here.
            if (CurrentListMode == ListMode.Details)
            {
                strItem = string.Format("<tr onclick=\"cmd('loadFiles','{1}', this)\"><td colspan=\"3\"><div class=\"item folder\"><span>{2}</span></div></td></tr>", (alt ? " class=\"alt\"" : ""), JsAttribute(UnmapPath(fullItemName)), HttpUtility.HtmlEncode(itemName));
            }
            else
            {
                strItem = string.Format("<tr onclick=\"cmd('loadFiles','{1}', this)\"><td colspan=\"3\"><div class=\"item folder\"><span>{2}</span></div></td></tr>", (alt ? " class=\"alt\"" : ""), JsAttribute(UnmapPath(fullItemName)), HttpUtility.HtmlEncode(itemName));
            }


        }
        return strItem;
    }

    private string GetIconUrl(string extension)
    {
        // Looks for "<ext>.gif" in the icon folder, e.g. ".pdf" gives "pdf.gif"; when that file is
        // not on disk the generic "file.gif" is used, which also covers files without an
        // extension.
        if (extension.StartsWith("."))
            extension = extension.Substring(1);

        string strIconFile = ResourceBasePath + "/Images/ImgExt/" + extension + ".gif";


        if (!File.Exists(Server.MapPath(strIconFile)))
        {
            strIconFile = ResourceBasePath + "/Images/ImgExt/file.gif";
        }

        return strIconFile;
    }

    private string FileLengthString(long len)
    {
        // Example: 500 bytes gives "1 kB", 2048 gives "2 kB", 50,000,000 gives "48828 kB". Above
        // 1,000,000,000 bytes the unit switches to MB with a divisor of 1,024,000, so
        // 2,000,000,000 gives "1953 MB".
        var rext = "kB";
        var lenKb = len / 1024;
        if (len > 0 && lenKb == 0)
        {
            lenKb = 1;
        }
        if (len > 1000000000)
        {
            lenKb = len / 1024000;
            rext = "MB";
        }

        return string.Format("{0} {1}", lenKb, rext);
    }

    private bool IsImage(string fileName)
    {
        return IsImage(new FileInfo(fileName));
    }

    private bool IsImage(FileInfo fi)
    {
        return NBFileItem.FileIsImage(fi);
    }

    private bool MayGoToParent(string path)
    {
        // Without a root there is no parent entry at all.
        if (string.IsNullOrEmpty(CurrentFileManager.RootFolder))
        {
            return false;
        }

        // Both paths go through MapIfNeeded, so a path outside the allowed roots throws here
        // instead of returning false.
        DirectoryInfo diRoot = GetDirectoryInfo(CurrentFileManager.RootFolder);
        DirectoryInfo diCurrent = GetDirectoryInfo(path);

        if (diRoot.FullName == diCurrent.FullName)
        {
            return false;
        }

        // A substring test on full names: C:\s\Root\a contains C:\s\Root and may go up, while the
        // root itself was excluded above.
        if (diCurrent.FullName.Contains(diRoot.FullName))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The range check that every mapped path passes through. A "~" path is mapped first; the
    /// result is accepted only when empty, or equal to or below the constant root, ~/Storage/Users
    /// or ~/App_Data/NBFileManager. Anything else throws SecurityAccessDeniedException. A physical
    /// path is checked as it stands, and a relative one without "~" is resolved by DirectoryInfo
    /// against the process working directory.
    /// </summary>
    private string MapIfNeeded(string path)
    {
        if (path.StartsWith("~"))
        {
            path = Server.MapPath(path);
        }
        var isInRange = string.IsNullOrEmpty(path) ||
                        IsSameOrSubpath(Server.MapPath(RootFolder), path) ||
                        IsSameOrSubpath(Server.MapPath("~/Storage/Users"), path) ||
                        IsSameOrSubpath(Server.MapPath("~/App_Data/NBFileManager"), path);

        if (!string.IsNullOrEmpty(path) && !isInRange)
        {
            throw new SecurityAccessDeniedException("Not allowed");
        }

        return path;
    }

    private DirectoryInfo GetDirectoryInfo(string path)
    {
        // Range-checks and maps the path before wrapping it, so callers get a DirectoryInfo only
        // for allowed folders.
        path = MapIfNeeded(path);
        var di = new DirectoryInfo(path);
        return di;
    }

    /// <summary>
    /// fills table with files and handles different file representations for non image/image files
    /// </summary>
    private void BindFiles()
    {
        // An empty current folder leaves the previous list in place.
        if (string.IsNullOrEmpty(CurrentPath))
        {
            return;
        }

        string path = CurrentPath;
        path = MapIfNeeded(path);
        var di = new DirectoryInfo(path);

        StringWriter sw = new StringWriter();
        sw.WriteLine("<table class='items' width='100%' style='width: 100%;' cellpadding='0' cellspacing='0'>");
        // Thumbnail mode wraps all tiles in a single cell so they can flow side by side inside the
        // same table.
        if (CurrentListMode == ListMode.Thumbnails)
        {
            sw.WriteLine("<tr><td><div class='thumbnails'>");
        }
        int altCounter = 0;

        // display subdirectories
        foreach (var dir in di.GetDirectories())
        {
            // Subfolders are wrapped as FileInfo on purpose; CreateItem recognises them and
            // renders folder entries in the file list, so folders and files share the alternation
            // counter.
            var fi = new FileInfo(dir.FullName);
            sw.WriteLine(CreateItem(fi, altCounter++%2 == 0));
        }

        // display files
        foreach (var file in di.GetFiles())
        {
            // Hidden files are left out before the manager's filter for the requested edit type is
            // applied.
            if ((file.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
            {
                // skip hidden files (thumbs.db)
                continue;
            }
            if (CurrentFileManager.FiletypeIsOKToShow(file, EditType))
            {
                sw.WriteLine(CreateItem(file, altCounter++%2 == 0));
            }
        }

        // In a folder named "_DELETED" the archive entries whose files no longer exist on disk are
        // listed as well.
        if (di.Name == "_DELETED")
        {
            ListDeletedFiles(sw);
        }

        if (CurrentListMode == ListMode.Thumbnails)
        {
            sw.WriteLine("</div></td></tr>");
        }
        sw.WriteLine("</table>");
        listFiles.InnerHtml = sw.ToString();
        updFiles.Update();
    }

    /// <summary>
    /// Lists archive entries whose hash is missing from the last disk scan, only when the archive
    /// is editable. The header with the clean-up button is written once, just before the first such
    /// entry. Details mode shows a thumbnail row served by NBImage.axd; thumbnail mode writes a
    /// plain "ID,Name" line.
    /// </summary>
    protected void ListDeletedFiles(StringWriter sw)
    {
        //shows a option if there are database entries to files that are scheduled to be deleted

        if(!CurrentFileManager.IsEditable)
        {
            return;
        }

        //scanned foldernames against the database
        var scannedHD = CurrentFileManager.ScannedHD;
        bool writeHeader = false;
        const string cleanDbHeader = @"<span class=""btn btnDelete"" style=""float: left"">
<a href=""javascript:;"" onclick=""cmd('cleanDbFromDeletedItems')"">Delete all from database</a></span>
<div style=""clear:both"">&nbsp;</div>";

        foreach (var nbitem in CurrentFileManager.GetFileList())
        {
            if (!scannedHD.ContainsKey(nbitem.HashID))
            {
                //file removed
                string strItem = string.Format("{0},{1}<br />", nbitem.ID, nbitem.Name);
                if (CurrentListMode == ListMode.Details)
                {
                    strItem = string.Format("<tr><td><div class=\"item file\"><img src=\"NBImage.axd?thumb={0}\" /><span>{1}</span></div></td></tr>", nbitem.HashID, nbitem.Name);
                }
                if (!writeHeader)
                {
                    sw.WriteLine(cleanDbHeader);
                    writeHeader = true;
                }
                sw.WriteLine(strItem);
            }
        }
    }

    /// <summary>
    /// Handles every client command posted through hfCmd and hfValue. Each case changes disk or
    /// archive state through the manager and then rebinds only the panels it affects.
    /// </summary>
    protected void pageCommands(object sender, EventArgs e)
    {
        string cmd = hfCmd.Value;
        string strParam = hfValue.Value;

        switch (cmd)
        {
            // Shows the upload frame; a parameter of "true" comes from the upload page and also
            // rebinds the selected file.
            case "add":

                PrepareToAddFile();
                if(strParam == "true")
                {// this request comes from upload page
                    BindFile();
                }
                break;

            // Parameter "targetName¤uploadedPath". The target is placed in the current folder and
            // range-checked. A blank extension takes the uploaded file's extension, and a blocked
            // one is replaced by it. Example: "photo" with x.jpg gives photo.jpg, "a.aspx" with
            // x.png gives a.png. An existing target stops with an error message; otherwise the
            // file is written, archived, selected and shown.
            case "saveUpload":

                htmlResult1.InnerHtml = "";

                var vals = strParam.Split('¤');
                FileInfo afi = new FileInfo(vals[1]);

                if (afi.Exists)
                {
                    var fi = new FileInfo(MapIfNeeded(Path.Combine(CurrentPath, vals[0])));

                    if (string.IsNullOrEmpty(fi.Extension))
                    {
                        // get filename with new extension when user leaves it blank
                        fi = new FileInfo(MapIfNeeded(Path.Combine(CurrentPath, vals[0] + afi.Extension)));
                    }
                    else if (m_blockedExtensions.Contains(fi.Extension.ToLower()))
                    {
                        // replace file extension with blocked extension
                        fi = new FileInfo(Path.Combine(CurrentPath, fi.Name.Replace(fi.Extension, "") + afi.Extension));
                    }

                    if (fi.Exists)
                    {
                        htmlResult1.InnerHtml = RES("ErrorFileAlreadyExist");
                        break;
                    }
                    // CopyFile re-encodes images and moves other files, so a non-image upload no
                    // longer exists at its uploaded path afterwards.
                    CopyFile(afi.FullName, fi.FullName);
                    CurrentFileManager.Save(fi.FullName);
                    CurrentFile = fi.FullName;
                    BindFiles();
                    BindFile();
                }
                break;


            case "saveUploadAndExtractZip":

                htmlResult1.InnerHtml = "";

                // Parameter "...¤zipPath"; only the second part is used, and it is range-checked
                // before extraction into the current folder.
                var zipParms = strParam.Split('¤');
                FileInfo zipFile = new FileInfo(MapIfNeeded(zipParms[1]));

                if (zipFile.Exists)
                {
                    var files = CurrentFileManager.ExtractZippedArchiveIntoFolder(zipFile.FullName, CurrentPath, true, EditType);


                    // Extracted files with a blocked extension are deleted again right after
                    // extraction.
                    foreach (var resFile in files)
                    {
                        var i = new FileInfo(resFile);
                        if (m_blockedExtensions.Contains(i.Extension.ToLower()))
                        {
                            i.Delete();
                        }
                    }

                    // The disk scan is refreshed before rebinding so the new files are known by
                    // hash; the first extracted file becomes the selection.
                    CurrentFileManager.RescanHD();
                    if (files.Length > 0)
                    {
                        CurrentFile = files[0];
                    }
                    BindFolders();
                    BindFiles();
                    BindFile();

                }
                break;

            case "cancelUpload":

                BindFile();

                break;


            case "previewUploadedImg":
                // Parameter "filePath,displayName"; the file is previewed only when its type is
                // allowed for the current edit type, otherwise an error message is shown.
                var selVals = strParam.Split(',');
                var selFile = new FileInfo(selVals[0]);
                htmlResult1.InnerHtml = "";
                if (CurrentFileManager.FiletypeIsOKToShow(selFile, EditType))
                {
                    BindFile(selFile.FullName, selVals[1]);
                }
                else
                {
                    htmlResult1.InnerHtml = RES("ErrorFileTypeNotHandled");
                }
                break;

            case "addFolder":

                try
                {
                    htmlResult1.InnerHtml = "";
                    // The new folder is range-checked; a denied path or any I/O failure ends up as
                    // the message in htmlResult1.
                    var newFolder = MapIfNeeded(Path.Combine(CurrentPath, strParam));
                    if (!Directory.Exists(newFolder))
                    {
                        Directory.CreateDirectory(newFolder);
                        BindFolders();
                        BindFiles();
                    }
                    else
                    {
                        htmlResult1.InnerHtml = RES("ErrorFolderAlreadyExist");
                    }
                }
                catch (Exception ex)
                {
                    htmlResult1.InnerHtml = ex.Message;
                }

                break;

            case "paste":


                PasteToCurrentFolder(hfClipboard.Value);
                // Rescans after pasting so moved or copied files are found by hash again.
                CurrentFileManager.RescanHD();
                BindFolders();
                BindFiles();

                break;

            case "rename":
                // Running the collector and pending finalizers first releases file handles still
                // held by objects awaiting finalization before anything is moved.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                htmlResult1.InnerHtml = "";

                // Folder form "folder:old¤new", both names relative to the current folder and
                // range-checked; the move is refused when the target already exists.
                if (strParam.StartsWith("folder:"))
                {
                    strParam = strParam.Replace("folder:", "");
                    var fromTo = strParam.Split('¤');

                    var diCurrentDir = GetDirectoryInfo(CurrentPath);
                    var sFrom = MapIfNeeded(Path.Combine(diCurrentDir.FullName, fromTo[0]));
                    var sTo = MapIfNeeded(Path.Combine(diCurrentDir.FullName, fromTo[1]));

                    if (!Directory.Exists(sTo))
                    {
                        Directory.Move(sFrom, sTo);
                        CurrentFileManager.RescanHD();
                        BindFolders();
                        BindFiles();
                    }
                    else
                    {
                        htmlResult1.InnerHtml = RES("ErrorFolderNameAlreadyExists");
                    }
                }
                else if (strParam.StartsWith("file:"))
                {
                    htmlResult1.InnerHtml = "";
                    strParam = strParam.Replace("file:", "");
                    var fromTo = strParam.Split('¤');

                    var diCurrentDir = GetDirectoryInfo(CurrentPath);
                    var fileFrom = new FileInfo(MapIfNeeded(Path.Combine(diCurrentDir.FullName, fromTo[0])));
                    var fileTo = new FileInfo(MapIfNeeded(Path.Combine(diCurrentDir.FullName, fromTo[1])));

                    if (m_blockedExtensions.Contains(fileTo.Extension.ToLower()))
                    {
                        // replace file extension with blocked extension
                        fileTo = new FileInfo(fileTo.FullName.Replace(fileTo.Extension, fileFrom.Extension));
                    }

                    string fileToWithExt = fileTo.FullName;
                    if (string.IsNullOrEmpty(fileTo.Extension))
                    {
                        fileToWithExt += fileFrom.Extension;
                    }

                    if (fileFrom.Exists && !File.Exists(fileToWithExt))
                    {
                        fileFrom.MoveTo(fileToWithExt);
                        CurrentFileManager.RescanHD();
                        BindFiles();
                    }
                }


                break;

            case "delete":
                try
                {
                    var deleteCurrentFile = false;
                    // Parameter is a ";"-separated list of "folder:~/path" and "file:~/path"; each
                    // entry is mapped and range-checked, and folders are deleted with their
                    // contents.
                    var toDel = strParam.Split(';');
                    foreach (var del in toDel)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();

                        if (del.StartsWith("folder:"))
                        {
                            var fold = del.Replace("folder:", "");
                            var path = MapIfNeeded(MapPath(fold));
                            Directory.Delete(path, true);
                        }
                        else
                        {
                            var fil = del.Replace("file:", "");
                            var path = MapIfNeeded(MapPath(fil));
                            File.Delete(path);
                            // Deleting any file clears the current selection afterwards, whether
                            // or not it was the deleted one.
                            deleteCurrentFile = true;
                        }
                    }
                    htmlResult1.InnerHtml = "";
                    CurrentFileManager.RescanHD();
                    BindFolders();
                    BindFiles();

                    if(deleteCurrentFile)
                    {
                        UnselectCurrentFile();
                    }
                }
                catch (Exception ex)
                {
                    htmlResult1.InnerHtml = ex.Message;
                }

                break;

            case "loadFiles":

                // ".." moves to the physical parent folder; any other value is stored as given and
                // range-checked when CurrentPath is next read during binding, which throws for a
                // folder outside the allowed roots.
                if (strParam == "..")
                {
                    CurrentPath = MyParent(CurrentPath);
                }
                else
                {
                    CurrentPath = strParam;
                }
                BindFolders();
                BindFiles();
                break;

            case "refresh":
                // Dropping the cached locks forces them to be reread for the fresh listing.
                m_currentLocks = null;
                CurrentFileManager.RescanHD();
                BindFolders();
                BindFiles();

                break;

            case "manageFile":
            case "manageImage":
            
                // Selecting a file lets BindFile choose the image, video or generic manager from
                // its type.
                CurrentFile = strParam;
                BindFile();
                break;

            // Each flip records its operation in the change chain and refreshes the preview of the
            // temporary copy; the original file is not touched until a save command.
            case "flipRight":
                HandleQImage("fr");
                break;

            case "flipLeft":
                HandleQImage("fl");
                break;

            case "flipH":
                HandleQImage("fh");
                break;

            case "flipV":
                HandleQImage("fv");
                break;

            case "crop":
                HandleQImage("crop", strParam);
                break;

            // Only proposes a file name for the edited image and reports whether the source is
            // locked; nothing is written. Example: C:\img\sea.jpg at 200x100 with chain "rot+90"
            // proposes sea_200x100.jpg; if that exists, sea_200x100_rot+90.jpg; if that exists,
            // digits accumulate: ..._rot+901.jpg, ..._rot+9012.jpg.
            case "saveQMngr":

                var f = new FileInfo(CurrentFile);
                var saveAsFileName = f.FullName.Replace(f.Extension, "");
                saveAsFileName = saveAsFileName.Replace(" ", "_");
                saveAsFileName += string.Format("_{0}x{1}", tbxWidth.Value, tbxHeight.Value);

                if (File.Exists(saveAsFileName + f.Extension))
                {
                    saveAsFileName = saveAsFileName + "_" + CurrentImageChangeMode;
                }

                int newindex = 0;
                while (File.Exists(saveAsFileName + f.Extension))
                {
                    saveAsFileName = saveAsFileName + (++newindex);
                }

                f = new FileInfo(saveAsFileName + f.Extension);

                htmlResult1.InnerHtml = f.Name;

                NBFileItem sourceItem;
                sourceItem = CurrentFileManager.LoadFile(CurrentFile);
                // The client receives the proposed name in htmlResult1 and "True" or "False" for
                // the lock state in htmlResult2.
                htmlResult2.InnerHtml = sourceItem.IsLocked.ToString();
                break;

            case "cancelQMngr":
                BindFiles();
                // Rebinding the image discards the edit: BindImage clears the change chain and
                // recopies the temp file when its hash no longer matches the original.
                BindImage();
                BindImgArchive();
                break;

            case "saveQMngrOverwrite":
                {
                    // The item is built before SaveTempImg replaces the file so it still describes
                    // the original; SaveAndOverwrite then updates that archive entry from the
                    // saved file.
                    var file = new NBFileItem(CurrentFile);
                    f = new FileInfo(CurrentFile);

                    SaveTempImg(f.Name);
                    CurrentFileManager.SaveAndOverwrite(CurrentFile, file);
                    // The archive changed, so the cached hash table is dropped before the lists
                    // are rebuilt.
                    m_currentArchiveHashes = null;
                    BindFiles();
                    BindImage();
                    BindImgArchive();
                }
                break;

            case "saveQMngrAsNew":
                // Same flow as overwrite, with the new file name taken from the parameter;
                // SaveTempImg makes the saved file the selection.
                sourceItem = new NBFileItem(CurrentFile);
                SaveTempImg(strParam);
                CurrentFileManager.SaveAndOverwrite(CurrentFile, sourceItem);
                m_currentArchiveHashes = null;
                BindFiles();
                BindImage();
                BindImgArchive();
                break;

            case "saveMeta":
                // Parameter "prop_Key=Value;..." from the metadata inputs; see SaveMetaData.
                SaveMetaData(CurrentFile, strParam);
                BindFiles();
                BindFile();
                break;

            case "replace":
                // Remembers the file to be replaced, lists its other locations, and clears the
                // selection so the next file chosen becomes the replacement shown as target.
                CurrentReplaceFile = Path.Combine(CurrentPath, strParam);

                if (string.IsNullOrEmpty(CurrentReplaceFile))
                {
                    break;
                }

                BindReplacer();
                UnselectCurrentFile();
                BindFiles();
                break;

            case "saveReplace":
                {
                    // Parameter "cbxReplaceFile:~/a;cbxReplaceFile:~/b"; removing the prefix
                    // leaves the locations that receive the selected file's content.
                    string replaceTargets = strParam.Replace("cbxReplaceFile:", "");
                    htmlResult1.InnerHtml = "";
                    try
                    {
                        // replace all files with the selected one

                        ReplaceFiles(CurrentReplaceFile, replaceTargets.Split(';'), CurrentFile);

                        CurrentFileManager.RescanHD();

                        BindFiles();
                    }
                    catch (Exception ex)
                    {
                        htmlResult1.InnerHtml = ex.Message;
                    }
                    break;
                }
            case "cancelReplace":
                // Clearing the replace file ends replace mode for BindFile, BindImage and
                // BindVideo.
                CurrentReplaceFile = "";
                break;

            case "searchInit":
                BindSearch();
                break;

            case "searchCancel":
                // Returns to the folder of the selected file if there is one; otherwise the
                // current folder is listed again.
                if (!string.IsNullOrEmpty(CurrentFile))
                {
                    CurrentPath = new FileInfo(CurrentFile).DirectoryName;
                    BindFolders();
                }

                BindPath();
                BindFiles();
                break;

            case "search":
                FindFiles(strParam);
                break;

            case "cleanDbFromDeletedItems":
                CurrentFileManager.CleanDbFromDeletedItems();
                BindFiles();
                break;

            case "imageArchive":
            
            case "edit":

                // Only the parameter "true" binds the archive panel; anything else does nothing.
                if (bool.TryParse(strParam, out var v) && v)
                {
                    BindImgArchive();
                }

                break;

            case "loadImg":
                #region find files on HD referencing this imgarchive-entry
                string altSelectedFile = "";
                // Parameter "ID" or "ID_path". Splitting on "_" and rejoining the tail keeps
                // underscores in the path. Example: "42_/Images/a_b.png" gives ID 42 and
                // "/Images/a_b.png", which becomes "~/Images/a_b.png" below. A non-numeric ID
                // makes int.Parse throw.
                if (strParam.Contains("_"))
                {
                    // extract alternative file location
                    var locArr = strParam.Split('_');
                    strParam = locArr[0];
                    for (int locCount = 1; locCount < locArr.Length; locCount++)
                    {
                        altSelectedFile += "_" + locArr[locCount];
                    }
                    altSelectedFile = altSelectedFile.Substring(1);
                }

                var imgId = int.Parse(strParam);
                NBFileItem nbitem = CurrentFileManager.LoadFile(imgId);

                // All disk locations holding the same content are found by hash; with none the
                // command does nothing, otherwise the first is selected unless the requested
                // location matches one of them.
                var items = CurrentFileManager.FindFileOnHD(nbitem.HashID);

                if (items.Count == 0)
                {
                    break;
                }

                CurrentFile = items[0];

                if(!string.IsNullOrEmpty(altSelectedFile))
                {
                    // check for alternative instances and select correct file
                    // if the file is found in the alternative location
                    if(!altSelectedFile.StartsWith("~"))
                    {
                        //makeRelative
                        altSelectedFile = "~" + altSelectedFile;
                    }
                    foreach (var usedItem in items)
                    {
                        var m2 = UnmapPath(usedItem);

                        // Locations are compared in unmapped form, so the requested path must
                        // match exactly, including case.
                        if (altSelectedFile == m2)
                        {
                            CurrentFile = usedItem;
                            break;
                        }
                    }
                }

                var foundFile = new FileInfo(CurrentFile);
                CurrentPath = foundFile.DirectoryName;
                nbitem.FullName = foundFile.FullName;

                BindFolders();
                BindFiles();
                BindImage();
                BindImgArchive();
                #endregion
                break;

            case "listThumbnails":
                CurrentListMode = ListMode.Thumbnails;
                BindFiles();
                break;
            case "listDetails":
                CurrentListMode = ListMode.Details;
                BindFiles();
                break;

            case "saveCurrentFile":
                // Adds the selected file to the archive and drops the cached hash table so the
                // list and archive panel show it as archived.
                CurrentFileManager.Save(CurrentFile);
                m_currentArchiveHashes = null; //update
                BindFiles();
                
                BindImage();

                BindImgArchive();
                break;

            case "addToImgArchive":
                // The archive panel is bound from the item returned by the save instead of loading
                // it again.
                var added = AddToImgArchive(CurrentFile);
                BindImgArchive(added);
                BindFiles();
                break;

            case "unselect":
                UnselectCurrentFile();
                break;

            case "lockFile":

                // Lock and unlock change only the archive; the lists show the new state after the
                // next rebind.
                CurrentFileManager.ApplicationLockFile(CurrentFile, "");

                break;
            case "unlockFile":
                CurrentFileManager.ApplicationUnlockFile(CurrentFile);
                break;
        }
    }

    /// <summary>
    /// Walks every file below the manager's root recursively. A file is listed when its hash is
    /// among the archive search results or its name contains the search text case-insensitively,
    /// after skipping hidden files and applying the edit-type filter. The counter starts at 1 with
    /// pre-increment, so the first row gets the alt style as in BindFiles.
    /// </summary>
    private void FindFiles(string searchString)
    {
        NBFileItemList nbitems = CurrentFileManager.FindFiles(searchString);


        StringWriter sw = new StringWriter();
        sw.WriteLine("<table class='items' width='100%' style='width: 100%;' cellpadding='0' cellspacing='0'>");
        if (CurrentListMode == ListMode.Thumbnails)
        {
            sw.WriteLine("<tr><td><div class='thumbnails'>");
        }
        int altCounter = 1;

        // display files
        foreach (var file in Directory.GetFiles(MapIfNeeded(CurrentFileManager.RootFolder), "*.*", SearchOption.AllDirectories))
        {
            //if in list or quick search - then find the item in the search result
            var fi2 = new FileInfo(file);
            var nbitem = nbitems.FindByHash(NBFileItem.CreateHash(fi2.FullName));
            if(nbitem != null || fi2.Name.ToLower().Contains(searchString.ToLower()))
            {
                if ((fi2.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    // skip hidden files (thumbs.db)
                    continue;
                }
                if (CurrentFileManager.FiletypeIsOKToShow(fi2, EditType))
                {
                    var newItemText = CreateItem(fi2, ++altCounter % 2 == 0);
                    sw.WriteLine(newItemText);
                }
            }
        }

        if (CurrentListMode == ListMode.Thumbnails)
        {
            sw.WriteLine("</div></td></tr>");
        }
        sw.WriteLine("</table>");
        listFiles.InnerHtml = sw.ToString();
        updFiles.Update();
    }

    /// <summary>
    /// Replaces the path display with a search box; Enter or the search button sends the search
    /// command, the cancel button sends searchCancel.
    /// </summary>
    private void BindSearch()
    {
        string css = @"<div id=""searchWrapper""><div class=""inputWrapper""><input type=""text"" id=""findString"" onkeypress=""if (event.keyCode == '13'){cmd('search');this.select();}"" /></div>
<span class=""btn btnCancel speedBtn"" style=""float:right"" title=""" + RES("GlossaryCancel") + @""">
    <a href=""javascript:;"" onclick=""cmd('searchCancel','',this)""></a>
</span>
<span class=""btn btnSearch speedBtn"" style=""float:right"" title=""" + RES("GlossarySearch") + @""">
    <a href=""javascript:;"" onclick=""cmd('search','',this)""></a>
</span></div>";

        displayPath.InnerHtml = css;
        updPath.Update();
    }

    /// <summary>
    /// Throws when the new file is missing. Otherwise it overwrites the archive entry of the
    /// replaced file with the new file's data, then copies the new file over each location after
    /// mapping and range-checking it, replacing existing files.
    /// </summary>
    private void ReplaceFiles(string fileToReplace, string[] locations, string newFile)
    {
        var fnew = new FileInfo(newFile);

        if (!fnew.Exists)
        {
            throw new Exception(string.Format("File {0} does not exist", newFile));
        }

        var nbitem = CurrentFileManager.LoadFile(fileToReplace);
        var nbitem_new = CurrentFileManager.LoadFile(newFile);

        CurrentFileManager.SaveAndOverwrite(nbitem_new, nbitem);

        // Pending finalizers run first so handles still held on the target files are released
        // before they are overwritten.
        GC.Collect();
        GC.WaitForPendingFinalizers();

        //update the webpages which are using the replaced files
        foreach (var l in locations)
        {
            var file = MapIfNeeded(MapPath(l));
            fnew.CopyTo(file, true);
        }
    }

    /// <summary>
    /// Clears the selection and empties the manager, toolbar and properties panels in one step.
    /// </summary>
    private void UnselectCurrentFile()
    {
        CurrentFile = "";
        ShowManager(null);
        updFileManager.Update();
        mngrToolbar.InnerHtml = "";
        updMngrToolbar.Update();
        mngrProperties.InnerHtml = "";
        updMngrProperties.Update();
    }

    private void BindReplacer()
    {
        // Lists every disk location that shares the hash of the file to be replaced, each as a
        // pre-checked checkbox named cbxReplaceFile, which is the prefix saveReplace strips from
        // its parameter.
        var nbitem = CurrentFileManager.LoadFile(CurrentReplaceFile);

        List<string> items = new List<string>();
        if (CurrentFileManager.ScannedHD.ContainsKey(nbitem.HashID))
        {
            items = CurrentFileManager.ScannedHD[nbitem.HashID];
        }

        fileReplacerFiles.InnerHtml = "";
        int counter = 0;
        foreach (var i in items)
        {
            var srcShort = UnmapPath(i);
            fileReplacerFiles.InnerHtml += string.Format("<div class=\"file\"><input id=\"file{1}\" type=\"checkbox\" name=\"cbxReplaceFile\" value=\"{0}\" checked=\"checked\" /><label for=\"file{1}\">{2}</label></div>", srcShort, counter++, srcShort.Replace("~", ""));
        }

        BindReplacerSrc(nbitem);

        //if CurrentFile exist
        if (CurrentFile != CurrentReplaceFile && !string.IsNullOrEmpty(CurrentFile))
        {
            var nbitemTrg = CurrentFileManager.LoadFile(CurrentFile);
            BindReplacerTrg(nbitemTrg);
        }

        updReplaceFile.Update();
    }

    private void BindReplacerSrc(NBFileItem item)
    {
        var item_icon = GetReplacerIcon(item);

        fileReplacerSrc.InnerHtml = "<div class='info'>" + RES("ReplaceFileSourceFileToReplace") + "</div>"
                                    + item_icon;
    }

    private void BindReplacerTrg(NBFileItem item)
    {
        var item_icon = GetReplacerIcon(item);
        fileReplacerTrg.InnerHtml = "<div class='info'>" + RES("ReplaceFileTargetReplaceWith") + "</div>" + item_icon;
        updReplacement.Update();
    }


    /// <summary>
    /// Archived images show their archive thumbnail; everything else shows the icon for its
    /// extension.
    /// </summary>
    private string GetReplacerIcon(NBFileItem item)
    {
        string thumb = @"<div class=""thumbnail file alt notinarchive"" title=""{0}""><div class=""item file""><img lowsrc=""" + ResourceBasePath + @"/Images/NBFileManager/empty.gif"" alt="""" src=""{1}""/><span>{0}</span></div></div>";
        if (item.IsDbLoaded && item.IsImage)
        {
            return string.Format(thumb, item.Name, item.ThumbNailBigger);
        }
        return string.Format(thumb, item.Name, GetIconUrl(item.Extension));
    }

    /// <summary>
    /// Parses "prop_Title=Sea;prop_Keywords=a" into Title and Keywords. Entries with no "=" or more
    /// than one are dropped, and only the first of duplicate keys is used. The archive item is
    /// loaded before the file's metadata is written, then overwritten from the changed file so the
    /// archive follows its new hash; the metadata writer's result text is shown.
    /// </summary>
    private void SaveMetaData(string fileName, string val)
    {
        var dic = new Dictionary<string, string>();

        string[] m = val.Split(';');
        foreach (var s in m)
        {
            string[] v = s.Split('=');
            if (!dic.ContainsKey(v[0]) && v.Length == 2)
            {
                dic.Add(v[0].Replace("prop_", ""), v[1]);
            }
        }

        NBFileItem nbitem = CurrentFileManager.LoadFile(CurrentFile);
        var res = ImageManager.SaveMSMetaData(dic, fileName);
        CurrentFileManager.SaveAndOverwrite(new NBFileItem(CurrentFile), nbitem);
        htmlResult1.InnerHtml = res;
    }

    private void BindVideo()
    {
        BindVideo(CurrentFile);
    }

    private void BindVideo(string fileName)
    {
        var fi = new FileInfo(fileName);
        var nbitem = CurrentFileManager.LoadFile(fi.FullName);

        // initialize is true when a file other than the selection is shown, e.g. an upload
        // preview; the properties tabs are then left out.
        bool initialize = fileName != CurrentFile;

        ShowManager(videoManager);

        var fileToPlay = MakeUrl(fileName);
        hfSelectedFile.Value = fileToPlay;

// Embeds the file URL in a Windows Media Player object with an embed fallback, both 300 by 300.
videoManager.InnerHtml = string.Format(@"
<object 
    classid=""clsid:6BF52A52-394A-11D3-B153-00C04F79FAA6"" 
    type=""application/x-oleobject"" 
    width=""300"" 
    height=""300"">
    <param 
        name=""URL"" 
        value=""{0}"" />
    <embed 
        src=""{0}"" 
        type=""application/x-mplayer2"" 
        pluginspage=""http://www.microsoft.com/Windows/MediaPlayer"" 
        width=""300"" 
        height=""300"" />
</object>", fileToPlay);

        if (!string.IsNullOrEmpty(CurrentReplaceFile))
        {
            BindReplacerTrg(nbitem);
        }

        updFileManager.Update();
        mngrProperties.InnerHtml = "";

        if (!initialize)
        {
            mngrProperties.InnerHtml += string.Format("<ul class=\"propTabs\"><li class=\"propTab tabSelected\" onclick=\"cmd('propOrg','',this)\"><span>{0}{1}</span></li><li class=\"propTab\" onclick=\"cmd('properties','',this)\"><span>Html</span></li></ul>", GetLockIcon(nbitem), fi.Name);
        }

        // Flash files get quality, play, loop, menu, transparency and alignment options; other
        // videos get only size and alignment. Both panels start hidden for the client to toggle.
        if (nbitem.IsFlash)
        {
            mngrProperties.InnerHtml += string.Format(@"<div id=""fileProperties"" class=""mngrProperties"" style=""display: none;"">
    <table>
        <tr>
            <td><label for=""tbxVideoWidth"">{0}:</label></td>
            <td><input id=""tbxVideoWidth"" type=""text"" value=""300"" /></td>
        </tr>
        <tr>
            <td><label for=""tbxVideoHeight"">{1}:</label></td>
            <td><input id=""tbxVideoHeight"" type=""text"" value=""300"" /></td>
        </tr>
        <tr>
            <td><label for=""lbxVideoQuality"">{2}:</label></td>
            <td><select id=""lbxVideoQuality"">
					<option selected=""selected"" value=""high"">{3}</option>
					<option value=""medium"">{4}</option>
					<option value=""low"">{5}</option>
				</select>
			</td>
        </tr>
        <tr>
            <td><label for=""rblVideoPlay"">{6}:</label></td>
            <td id=""rblVideoPlay"">
				<input type=""radio"" id=""rblVideoPlayTrue"" name=""rbgVideoPlay"" checked=""checked"" value=""true"" />
				<label for=""rblVideoPlayTrue"">{7}</label>
				<input type=""radio"" id=""rblVideoPlayFalse"" name=""rbgVideoPlay"" value=""false"" />
				<label for=""rblVideoPlayFalse"">{8}</label>
			</td>
        </tr>
        <tr>
            <td><label for=""rblVideoLoop"">{9}:</label></td>
            <td id=""rblVideoLoop"">
				<input type=""radio"" id=""rblVideoLoopTrue"" name=""rbgVideoLoop"" value=""true"" />
				<label for=""rblVideoLoopTrue"">{7}</label>
				<input type=""radio"" id=""rblVideoLoopFalse"" name=""rbgVideoLoop"" checked=""checked"" value=""false"" />
				<label for=""rblVideoLoopFalse"">{8}</label>
			</td>
        </tr>
        <tr>
            <td><label for=""rblVideoMenu"">{10}:</label></td>
            <td id=""rblVideoMenu"">
				<input type=""radio"" id=""rblVideoMenuTrue"" name=""rbgVideoMenu"" value=""true"" />
				<label for=""rblVideoMenuTrue"">{7}</label>
				<input type=""radio"" id=""rblVideoMenuFalse"" name=""rbgVideoMenu"" checked=""checked"" value=""false"" />
				<label for=""rblVideoMenuFalse"">{8}</label>
			</td>
        </tr>
        <tr>
            <td><label for=""rblVideoTransparent"">{11}:</label></td>
            <td id=""rblVideoTransparent"">
				<input type=""radio"" id=""rblVideoTransparentTrue"" name=""rbgVideoTransparent"" checked=""checked"" value=""true"" />
				<label for=""rblVideoTransparentTrue"">{7}</label>
				<input type=""radio"" id=""rblVideoTransparentFalse"" name=""rbgVideoTransparent"" value=""false"" />
				<label for=""rblVideoTransparentFalse"">{8}</label>
			</td>
        </tr>
        <tr>
            <td><label for=""lbxVideoAlign"">{12}:</label></td>
            <td><select id=""lbxVideoAlign"">
					<!--<option selected=""selected"" value=""baseline"">{13}</option>-->
					<option value=""bottom"">{14}</option>
					<option value=""left"">{15}</option>
					<option value=""middle"">{16}</option>
					<option value=""right"">{17}</option>
					<!--<option value=""texttop"">{18}</option>-->
					<option value=""top"">{19}</option>
				</select>
			</td>
        </tr>
        <!--<tr>
            <td><label for=""lbxVideoFlashAlign"">{20}:</label></td>
            <td><select id=""lbxVideoFlashAlign"">
					<option selected=""selected"" value=""LT"">{21}</option>
					<option value=""LC"">{22}</option>
					<option value=""LB"">{23}</option>
					<option value=""TR"">{24}</option>
					<option value=""RC"">{25}</option>
					<option value=""RB"">{26}</option>
					<option value=""CT"">{27}</option>
					<option value=""CC"">{28}</option>
					<option value=""CB"">{29}</option>
				</select>
			</td>
        </tr>-->",
        RES("GlossaryWidth"),
        RES("GlossaryHeight"),
        RES("VideoQuality"), RES("VideoQualityHigh"), RES("VideoQualityMedium"), RES("VideoQualityLow"),
        RES("VideoPlay"), RES("GlossaryYes"), RES("GlossaryNo"),
        RES("VideoLoop"),
        RES("VideoMenu"),
        RES("VideoTransparent"),
        RES("VideoAlign"), RES("VideoAlignBaseline"), RES("VideoAlignBottom"), RES("VideoAlignLeft"), RES("VideoAlignMiddle"), RES("VideoAlignRight"), RES("VideoAlignTextTop"), RES("VideoAlignTop"),
        RES("VideoFlashAlign"), RES("VideoFlashAlignLeftTop"), RES("VideoFlashAlignLeftCenter"), RES("VideoFlashAlignLeftBottom"), RES("VideoFlashAlignRightTop"), RES("VideoFlashAlignRightCenter"), RES("VideoFlashAlignRightBottom"), RES("VideoFlashAlignCenterTop"), RES("VideoFlashAlignCenterCenter"), RES("VideoFlashAlignCenterBottom")
                        );
        }
        else
        {
            mngrProperties.InnerHtml += string.Format(@"<div id=""fileProperties"" class=""mngrProperties"" style=""display: none;"">
    <table>
        <tr>
            <td><label for=""tbxVideoWidth"">{0}:</label></td>
            <td><input id=""tbxVideoWidth"" type=""text"" value=""300"" /></td>
        </tr>
        <tr>
            <td><label for=""tbxVideoHeight"">{1}:</label></td>
            <td><input id=""tbxVideoHeight"" type=""text"" value=""300"" /></td>
        </tr>
        <tr>
            <td><label for=""lbxVideoAlign"">{2}:</label></td>
            <td><select id=""lbxVideoAlign"">
					<option value=""baseline"">{3}</option>
					<option value=""bottom"">{4}</option>
					<option value=""left"">{5}</option>
					<option value=""middle"">{6}</option>
					<option value=""right"">{7}</option>
					<option value=""texttop"">{8}</option>
					<option value=""top"">{9}</option>
				</select>
			</td>
        </tr>
	</table></div>
			", 
    RES("GlossaryWidth"), RES("GlossaryHeight"),
    RES("VideoAlign"), RES("VideoAlignBaseline"), RES("VideoAlignBottom"), RES("VideoAlignLeft"), RES("VideoAlignMiddle"), RES("VideoAlignRight"), RES("VideoAlignTextTop"), RES("VideoAlignTop")
                        );
        }
        updMngrProperties.Update();
    }

    private bool IsVideo(string fileName)
    {
        return IsVideo(new FileInfo(fileName));
    }

    private bool IsVideo(FileInfo fi)
    {
        return NBFileItem.FileIsVideo(fi);
    }

    private void PrepareToAddFile()
    {
        // The upload frame receives the current folder in unmapped, URL-encoded form plus edit
        // type, resource base and culture, so it works with the same settings as this page.
        ifrUpload.Attributes.Add("src", "NBFileManagerUpload.aspx?folder=" + HttpUtility.UrlEncode(UnmapPath(CurrentPath)) + "&editType=" + EditType + "&resBase=" + ResourceBasePath + "&culture=" + Culture);
        fileUploader.Visible = true;
        upAddFiles.Update();
    }

    private NBFileItem AddToImgArchive(string fileName)
    {
        return CurrentFileManager.Save(fileName);
    }

    private void PasteToCurrentFolder(string fromFiles)
    {
        htmlResult1.InnerHtml = "";
        // Parameter form: "cut:" or "copy:" followed by ";"-separated "file:~/path" or
        // "folder:~/path" entries; each source is mapped and range-checked.
        var isCut = fromFiles.ToLower().StartsWith("cut:");

        Match m = Regex.Match(fromFiles, "cut:|copy:*", RegexOptions.IgnoreCase);
        fromFiles = fromFiles.Replace(m.Value, "");

        var colFromFiles = fromFiles.Split(';');

        try
        {
            foreach (var fil in colFromFiles)
            {
                var isFile = fil.StartsWith("file:");

                m = Regex.Match(fil, "file:|folder:*", RegexOptions.IgnoreCase);
                var fromFile = fil.Replace(m.Value, "");
                fromFile = MapIfNeeded(MapPath(fromFile));

                if (isFile)
                {

                    var fromFi = new FileInfo(fromFile);
                    var toFile = Path.Combine(CurrentPath, fromFi.Name);
                    var toFi = new FileInfo(toFile);

                    // Cutting a file into its own folder ends the whole paste, leaving any later
                    // entries unprocessed.
                    if (toFi.Exists)
                    {
                        //cut a file in the same folder - no sense!
                        if (isCut && toFi.DirectoryName == fromFi.DirectoryName)
                        {
                            return;
                        }
                    }

                    //copy a file in the same folder
                    if (toFi.Exists)
                    {
                        CopyFileToSameFolder(toFi.FullName, fromFi.FullName);
                    }
                    else //move or copy a file to the new location
                    {
                        File.Copy(fromFi.FullName, toFi.FullName);
                    }

                    // After a cut the source is deleted and the clipboard cleared, so the same
                    // entries cannot be pasted twice.
                    if (isCut) //remove the file at its original location
                    {
                        File.Delete(fromFi.FullName);
                        hfClipboard.Value = "";
                    }


                }
                else //isDirectory
                {


                    var diFrom = new DirectoryInfo(fromFile);
                    var toDir = Path.Combine(CurrentPath, diFrom.Name);
                    var diTo = new DirectoryInfo(toDir);

                    //if folder exist
                    if (!diFrom.Exists)
                    {
                        return;
                    }

                    if (diTo.Exists)
                    {
                        //cut a folder in the same folder - no sense!
                        if (isCut && diTo.FullName == diFrom.FullName)
                        {
                            return;
                        }
                    }

                    //copy folder to same folder
                    if (diTo.Exists)
                    {
                        var cpDirName = GetNewFolderName(diTo);
                        diTo = new DirectoryInfo(Path.Combine(diTo.Parent.FullName, cpDirName));
                    }
                    
                    if (isCut) //if we cut - just move without creating a directory in the current folder
                    {
                        diFrom.MoveTo(diTo.FullName);
                    }
                    else
                    {
                        CopyDirectory(diFrom, diTo);
                    }

                    if (isCut) //remove the folder at its original location
                    {
                        hfClipboard.Value = "";
                    }


                }
            }
        }
        catch (Exception e)
        {
            htmlResult1.InnerHtml = e.Message;
        }
    }

    /// <summary>
    /// Builds "Copy of &lt;name&gt;" and appends digits until the name is free; digits accumulate,
    /// e.g. "Copy of A", "Copy of A1", "Copy of A12".
    /// </summary>
    private string GetNewFolderName(DirectoryInfo diTo)
    {

        var cpDirName = "Copy of " + diTo.Name;
        int i = 1;
        while (Directory.Exists(Path.Combine(diTo.Parent.FullName, cpDirName)))
        {
            cpDirName += i.ToString();
            i++;
        }
        return cpDirName;
    }


    /// <summary>
    /// Copies a directory to another directory
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    public static void CopyDirectory(DirectoryInfo source, DirectoryInfo target)
    {
        //if existing dir or no create dir
        if (!Directory.Exists(target.FullName))
        {
            // The target is created when missing; files are then copied with overwrite and each
            // subfolder recursed, so pasting into an existing folder overwrites same-named files.
            Directory.CreateDirectory(target.FullName);
        }

        //copy all files
        foreach (FileInfo fi in source.GetFiles())
        {
            fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
        }

        //copy directories
        foreach (DirectoryInfo subDir in source.GetDirectories())
        {
            DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(subDir.Name);
            CopyDirectory(subDir, nextTargetSubDir);
        }
    }
    
    /// <summary>
    /// fromFile is the existing file whose name is reused; sourceFile supplies the content. The
    /// format comes from the "CopyNameFormatString" resource, with "{0}" as name and "{1}" as
    /// extension, and falls back to "{0}-Copy{1}" when there is no "{0}".
    /// </summary>
    private void CopyFileToSameFolder(string fromFile, string sourceFile)
    {
        FileInfo toFi = new FileInfo(fromFile);
        string cpFileName = "";
        var newNameFormat = RES("CopyNameFormatString");

        if(!newNameFormat.Contains("{0}"))
        {
            newNameFormat = "{0}-Copy{1}";
        }

        // Example with the fallback: a.png gives "a-Copy.png"; a format without "{1}", such as
        // "Copy of {0}", gives "Copy of a.png".
        if(newNameFormat.Contains("{1}")) // contains both name, and extension parameter
        {
            cpFileName = string.Format(newNameFormat, toFi.Name.Replace(toFi.Extension, ""), toFi.Extension);
        }
        else //does not contain extension parameter
        {
            cpFileName = string.Format(newNameFormat, toFi.Name);
        }
        int newindex = 1;
        string newToFileFullName = Path.Combine(toFi.DirectoryName, cpFileName);
        // On a collision a number goes before the last dot of the base copy name, counting up:
        // a-Copy1.png, a-Copy2.png and so on, each built from the base name.
        while (File.Exists(newToFileFullName))
        {
            var start = cpFileName;
            var insertPos = cpFileName.LastIndexOf('.');
            if (insertPos < 0)
            {
                insertPos = start.Length;
            }

            var resIndex = newindex++;

            var insertString = resIndex.ToString();

            var result = start.Insert(insertPos, insertString);

            newToFileFullName = Path.Combine(toFi.DirectoryName, result);
        }

        File.Copy(sourceFile, newToFileFullName);
    }

    /// <summary>
    /// Writes the edited temporary image to fileName in the selected file's folder, or over the
    /// selected file when fileName is empty, and makes the result the selection. A name without an
    /// extension takes the source's extension.
    /// </summary>
    private void SaveTempImg(string fileName)
    {
        FileInfo f = new FileInfo(fileName);
        var sourceFile = new FileInfo(CurrentFile);
        if (string.IsNullOrEmpty(f.Extension))
        {
            fileName = fileName + sourceFile.Extension;
        }

        NBFileItem nbtempitem = new NBFileItem(CurrentTempFile); //the file that was updated in the qmanager
        //if the tempFile is not the same as hashId of image displayd at qmanager (which should be CurrentFile)
        if (nbtempitem.HashID != hfCurrentHash.Value && CurrentArchiveHashes.ContainsKey(hfCurrentHash.Value))
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                nbtempitem.Name = fileName;
            }
            else
            {
                nbtempitem.Name = sourceFile.Name;
            }
            nbtempitem.ParentId = CurrentArchiveHashes[hfCurrentHash.Value].ID;

            CurrentFileManager.Save(nbtempitem);
        }

        string savedFile = sourceFile.FullName;

        if (!string.IsNullOrEmpty(fileName))
        {
            // The target path is range-checked before anything is written.
            savedFile = MapIfNeeded(Path.Combine(sourceFile.DirectoryName, fileName));
        }

        //first we check if the width og the image (created in the QMngr) is differnet to the original
        //in this case we do save it, but in the right dimensions

        var paramWidth = 0;
        var paramHeight = 0;

        int.TryParse(tbxWidth.Value, out paramWidth);
        int.TryParse(tbxHeight.Value, out paramHeight);

        // Positive width and height from the size boxes that differ from the temp image's size
        // trigger a resize. Example: temp 400x300 with boxes 200x150 saves a 200x150 image.
        // Otherwise the temp file is copied unchanged.
        if (paramWidth > 0 && paramHeight > 0)
        {
            var img = System.Drawing.Image.FromFile(CurrentTempFile);
            if (img.Width != paramWidth || img.Height != paramHeight)
            {
                img = ResizeImage(paramWidth, paramHeight, img);

                //delete the old file
                if (File.Exists(savedFile))
                {
                    // The old target is deleted first, then the resized image is saved in the
                    // format chosen by the source extension.
                    File.Delete(savedFile);
                }

                img.Save(savedFile, GetFormat(sourceFile.Extension));
                img.Dispose();

                //after generating a new file saved file, we must update this file in the database
                if (nbtempitem.IsDbLoaded)
                {
                    nbtempitem.LoadNewFile(savedFile);
                    CurrentFileManager.Save(nbtempitem);
                }
                else if (CurrentArchiveHashes.ContainsKey(hfCurrentHash.Value))
                {
                    nbtempitem = new NBFileItem(savedFile);
                    nbtempitem.ParentId = CurrentArchiveHashes[hfCurrentHash.Value].ID;
                    CurrentFileManager.Save(nbtempitem);
                }

                CurrentFile = savedFile;
                return;
            }
            // Image.FromFile keeps the file open until disposal, so the image is disposed before
            // the temp file is copied below.
            img.Dispose();
        }
        //instead copy the temp file to the new saved file and set the file to the new CurrentFile
        {
            File.Copy(CurrentTempFile, savedFile, true);
            CurrentFile = savedFile;
        }
    }

    private ImageFormat GetFormat(string ext)
    {

        // Case-insensitive, e.g. ".JPEG" gives Jpeg; unknown extensions are saved as PNG.
        switch (ext.ToLower())
        {
            case ".gif":
                return ImageFormat.Gif;
            case ".bmp":
                return ImageFormat.Bmp;
            case ".jpg":
            case ".jpeg":
                return ImageFormat.Jpeg;
            case ".tif":
            case ".tiff":
                return ImageFormat.Tiff;
            case ".png":
            default:
                return ImageFormat.Png;
        }
    }

    private static System.Drawing.Image ResizeImage(int width, int height, System.Drawing.Image img)
    {
        // Scales to exactly width by height without keeping the aspect ratio, and disposes the
        // source, so callers must only use the returned image.
        var newBitMap = new Bitmap(img, width, height);

        img.Dispose();
        img = newBitMap;

        return img;
    }

    /// <summary>
    /// Appends the token for an operation to the underscore-joined chain, skipping a token when the
    /// chain so far already ends with it. Example: "" then fr gives "rot+90"; fr again stays
    /// "rot+90"; fh then gives "rot+90_flip-hor". An unknown mode adds nothing.
    /// </summary>
    private void AddChangeMode(string mode)
    {
        var changeMode = new List<string>();
        changeMode.AddRange(CurrentImageChangeMode.Split('_'));
        switch (mode)
        {
            case "fr":
                changeMode.Add("rot+90");
                break;
            case "fl":
                changeMode.Add("rot-90");
                break;
            case "fh":
                changeMode.Add("flip-hor");
                break;
            case "fv":
                changeMode.Add("flip-vert");
                break;
            case "crop":
                changeMode.Add("crop");
                break;
            default:
                break;
        }

        var newImageChangeMode = "";

        foreach (var m in changeMode)
        {
            if (!newImageChangeMode.EndsWith(m))
            {
                newImageChangeMode = newImageChangeMode + "_" + m;
            }
        }

        if (!string.IsNullOrEmpty(newImageChangeMode))
        {
            newImageChangeMode = newImageChangeMode.Substring(1);
        }

        CurrentImageChangeMode = newImageChangeMode;
    }

    private void HandleQImage(string mode)
    {
        HandleQImage(mode, "");
    }

    private void HandleQImage(string mode, string value)
    {
        AddChangeMode(mode);
        // Without a temporary copy only the change chain is updated. Otherwise the preview is
        // reloaded from NBImage.axd with the mode, the temp file name, the size boxes, an optional
        // value such as crop data, and the current ticks so the browser does not reuse a cached
        // image.
        if (!string.IsNullOrEmpty(CurrentTempFile))
        {
            var fi = new FileInfo(CurrentTempFile);

            imgContentImage.Src = "NBImage.axd?r=" + DateTime.Now.Ticks + "&mode=" + mode + "&img=" + HttpUtility.UrlEncode(fi.Name) + "&wh=" + tbxWidth.Value + "," + tbxHeight.Value;
            if(!string.IsNullOrEmpty(value))
            {
                imgContentImage.Src += "&val=" + HttpUtility.UrlEncode(value);
            }
            updFileManager.Update();
        }

    }

    /// <summary>
    /// Hides the image, file and video managers and then shows the given one; null leaves all three
    /// hidden.
    /// </summary>
    private void ShowManager(Control c)
    {
        //make sure the managers are hidden, if none hides parents
        imageManager.Visible = false;
        fileManager.Visible = false;
        videoManager.Visible = false;

        if (c != null)
        {
            c.Visible = true;
        }
    }

    /// <summary>
    /// do the site display stuff
    /// </summary>
    private void BindFile()
    {
        BindFile(CurrentFile);
    }

    /// <summary>
    /// do the site display stuff
    /// </summary>
    private void BindFile(string fileName)
    {
        // Splits the path into full name and display name; an empty path takes the branch that
        // clears the panels.
        if (!string.IsNullOrEmpty(fileName))
        {
            FileInfo fi = new FileInfo(fileName);
            BindFile(fi.FullName, fi.Name);
        }
        else
        {
            BindFile(fileName, "");
        }
    }

    /// <summary>
    /// do the site display stuff
    /// </summary>
    private void BindFile(string fileName, string displayName)
    {
        // An empty name clears the manager, toolbar and properties.
        if (string.IsNullOrEmpty(fileName))
        {
            ShowManager(null);
            mngrToolbar.InnerHtml = "";
            updMngrToolbar.Update();
            mngrProperties.InnerHtml = "";
            updMngrProperties.Update();
            return;
        }

        var fi = new FileInfo(fileName);
        NBFileItem nbitem = null;

        if (!string.IsNullOrEmpty(fileName) && fi.Exists)
        {
            // Images and videos go to their own managers, which build their own toolbar and
            // properties; other existing files get the generic manager with name, size and
            // creation time.
            if (IsImage(fileName))
            {
                BindImage(fileName);
                return;
            }
            else if (IsVideo(fileName))
            {
                BindVideo(fileName);
                return;
            }
            else
            {
                nbitem = CurrentFileManager.LoadFile(fileName);

                ShowManager(fileManager);
                lblFileName.Text = fi.Name;
                lblSize.Text = FileLengthString(fi.Length);
                lblCreateDate.Text = fi.CreationTime.ToShortDateString() + " " + fi.CreationTime.ToShortTimeString();


                // For a zip, the contained entry names are listed, leaving out those with blocked
                // extensions.
                if (fi.Extension.ToLower() == ".zip")
                {
                    var files = CurrentFileManager.GetFilesInZippedArchive(fi.FullName);
                    var arr = "";

                    foreach (string file in files)
                    {
                        FileInfo ifi = new FileInfo(file);
                        if (!m_blockedExtensions.Contains(ifi.Extension.ToLower()))
                        {
                            arr = arr + file + "<br />";
                        }
                    }

                    tdContent.InnerHtml = arr;
                    trContent.Visible = true;
                }

                if (!string.IsNullOrEmpty(CurrentReplaceFile))
                {
                    BindReplacerTrg(nbitem);
                }
                var fileToPlay = MakeUrl(fileName);

                hfSelectedFile.Value = fileToPlay;
            }
        }
        else
        {
            ShowManager(null);
        }

        updFileManager.Update();

        mngrToolbar.InnerHtml = "";
        updMngrToolbar.Update();

        {
            // initialized is true when a file other than the selection is shown, e.g. a preview;
            // the properties tabs are then left empty.
            bool initialized = fileName != CurrentFile;

            mngrProperties.InnerHtml = "";

            if (!initialized)
            {
                mngrProperties.InnerHtml = string.Format("<ul class=\"propTabs\"><li class=\"propTab tabSelected\" onclick=\"cmd('propOrg','',this)\"><span>{0}{1}</span></li><li class=\"propTab\" onclick=\"cmd('properties','',this)\"><span>Html</span></li></ul>", GetLockIcon(nbitem), displayName);

                mngrProperties.InnerHtml += string.Format(@"<div id=""fileProperties"" class=""mngrProperties"" style=""display: none;"">
    <table>
        <tr>
            <td><label for=""tbxFileText"">{1}:</label></td>
            <td><input id=""tbxFileText"" type=""text"" value=""{0}"" /></td>
        </tr>
        <tr>
            <td><label for=""tbxFileTitle"">{2}:</label></td>
            <td><input id=""tbxFileTitle"" type=""text"" value=""{0}"" /></td>
        </tr>
        <tr>
            <td><label for=""lbxFileTarget"">{3}:</label></td>
            <td><select id=""lbxFileTarget"">
					<!--<option value="""">{4}</option>-->
					<option value=""_blank"">{6}</option>
					<option value=""_self"">{5}</option>
					<!--<option value=""_parent"">{7}</option>-->
					<!--<option value=""_top"">{8}</option>-->
					<!--<option value=""_search"">{9}</option>-->
					<!--<option value=""_media"">{10}</option>-->
				</select>
			</td>
        </tr>
	</table></div>
			", displayName, RES("FileText"), RES("FileTooltip"), RES("FileTarget"), RES("FileTargetNone"), RES("FileTargetSameWindow"), RES("FileTargetNewWindow"), RES("FileTargetParentWindow"), RES("FileTargetBrowserWindow"), RES("FileTargetSearchPane"), RES("FileTargetMediaPane"));
            }

            updMngrProperties.Update();
        }
    }

    /// <summary>
    /// The source is mapped and range-checked, and a missing source does nothing. Images are loaded
    /// and saved again through System.Drawing, with save errors ignored, so the source stays in
    /// place. Any other file is moved, so it no longer exists at its old path.
    /// </summary>
    private void CopyFile(string fromFileName, string toFileName)
    {
        fromFileName = MapIfNeeded(fromFileName);

        if (!File.Exists(fromFileName))
            return;

        if (IsImage(fromFileName))
        {
            using (System.Drawing.Image bmp = System.Drawing.Image.FromFile(fromFileName))
            {
                try
                {
                    bmp.Save(toFileName);
                }
                catch (Exception e)
                {
                    //not handled
                    var st = e.Message;
                }
            }
        }
        else
        {
            File.Move(fromFileName, toFileName);
        }
    }

    private void BindImage()
    {
        BindImage(CurrentFile);
    }

    /// <summary>
    /// Shows an image through a per-session temporary copy, which flips, crops and saves work on.
    /// The copy is refreshed when missing or when its hash differs from the original, i.e. the
    /// original changed since it was copied.
    /// </summary>
    private void BindImage(string fileName)
    {
        CurrentImageChangeMode = "";
        bool initialized = fileName != CurrentFile;
        ShowManager(imageManager);

        var fi = new FileInfo(fileName);
        var nbitem = new NBFileItem(fileName);
        var temp = CurrentFileManager.MakeTempFileName(Session.SessionID, nbitem) + fi.Extension;
        var newFile = new NBFileItem(temp);

        //file exists - but did the hash check out - because the file could have been changed another place?
        //then the hashes must be different, then recopy the original file to the same position like the original
        if (!File.Exists(temp) || nbitem.HashID != newFile.HashID)
        {
            CopyFile(fileName, temp);
        }

        // The temp path is kept in Session for HandleQImage and SaveTempImg.
        CurrentTempFile = temp;
        var relFi = new FileInfo(temp);
        var fullFileName = MakeUrl(fileName);

        imgContentImage.Src = "NBImage.axd?img=" + HttpUtility.UrlEncode(relFi.Name);
        // The hash comparison uses the state before the recopy, so a changed original adds a
        // varying parameter that keeps the browser from showing the stale cached image.
        if (nbitem.HashID != newFile.HashID)
        {
            imgContentImage.Src += "&r=" + DateTime.Now.Ticks.ToString().Substring(5);
        }

        hfSelectedFile.Value = fullFileName;

        imgContentImageName.InnerHtml = fi.Name + "<br />" + nbitem.HashID;
        updFileManager.Update();

        // The selected image gets the edit toolbar and properties, and the replacement target when
        // a replace is in progress; a preview gets only the save and cancel buttons of an upload.
        if (!initialized)
        {
            BindImageManagerToolbar();
            BindImageManagerProperties(fi);

            // sel a replacer if any
            if (!string.IsNullOrEmpty(CurrentReplaceFile))
            {
                var nbitem2 = CurrentFileManager.LoadFile(fileName);
                BindReplacerTrg(nbitem2);

            }
        }
        else
        {
            mngrToolbar.InnerHtml = @"<span class=""btn btnCancel disabledBtn speedBtn"" style=""float:right"">
    <a href=""javascript:;"" onclick=""cmd('cancelUpload','',this)""></a>
</span>
<span class=""btn btnSave disabledBtn speedBtn"" style=""float:right"">
    <a href=""javascript:;"" onclick=""cmd('saveUpload','',this)""></a>
</span>
<span style=""clear: both""></span>";
            updMngrToolbar.Update();

            mngrProperties.InnerHtml = "";

            updMngrProperties.Update();
        }
    }

    private void BindImgArchive()
    {
        BindImgArchive(CurrentFile);
    }

    private void BindImgArchive(string fileName)
    {
        var nbitemQuery = CurrentFileManager.LoadFile(fileName);
        BindImgArchive(nbitemQuery);
    }

    private void BindImgArchive(NBFileItem item)
    {
        // Shows the archive panel when the item is in the archive and the "not connected" panel
        // otherwise; the hash is kept for SaveTempImg.
        pnlConnected.Visible = item.IsDbLoaded;
        pnlNotConnected.Visible = !item.IsDbLoaded;

        lblImgArchName.Text = item.Name;
        hfCurrentHash.Value = item.HashID;

        var tree = CurrentFileManager.GetFileTree();
        // Climbs from the item to the root entry of its family, so all versions derived from one
        // original are shown together.
        var nitem = tree.FindItem(item.HashID);
        while (nitem != null && nitem.ParentId != 0)
        {
            nitem = nitem.Parent;
        }

        string rs = "";

        string m2 = "<div id=\"divRelatedImagesCofiles\" style=\"display:none\">";
        if (nitem != null)
        {
            foreach (var innerItem in nitem.GetAllSubnodes())
            {
                bool selected = item.HashID == innerItem.HashID;

                // Only versions that exist on disk are shown, each as a thumbnail that loads it;
                // classes mark the shown one, versions found in more than one location, and locked
                // ones.
                bool exists = CurrentFileManager.ScannedHD.ContainsKey(innerItem.HashID);
                if (!exists)
                    continue;

                List<string> cofiles = null;

                if (CurrentFileManager.ScannedHD.ContainsKey(innerItem.HashID))
                {
                    cofiles = CurrentFileManager.ScannedHD[innerItem.HashID];
                }
                
                string classAttrib = "loadImg";
                if (selected)
                {
                    classAttrib += " sel";
                }
                if (!exists)
                {
                    classAttrib += " notFound";
                }
                if(cofiles != null && cofiles.Count > 1)
                {
                    classAttrib += " multiple";
                }
                if (CurrentLocks.ContainsKey(innerItem.HashID))
                {
                    innerItem.Locks.AddUnique(CurrentLocks[innerItem.HashID]);
                    classAttrib += " locked";
                }

                rs += string.Format(@"<img src=""{0}"" alt=""{1}"" title=""{2}"" onclick=""{3}"" class=""{4}"" />", innerItem.ThumbNailBigger, innerItem, innerItem, exists ? "cmd('loadImg','" + innerItem.ID + "',this)" : "", classAttrib);

                //if the item has only one file - no need to show the info
                if (cofiles != null && cofiles.Count > 1)
                {
                    m2 += "<div id=\"cofilesInfo_" + innerItem.ID + "\" class=\"cofilesInfo\">";
                    foreach (var c in cofiles)
                    {
                        var display = UnmapPath(c).Replace("~", "");

                        m2 += string.Format("<div title='{0}'>{0}</div>", display);
                    }
                    m2 += "</div>";
                }
            }
        }

        m2 += "</div>";
        divRelatedImages.InnerHtml = rs + m2;
        updImgArchive.Update();
    }

    /// <summary>
    /// get meta info from the file currently to server cache
    /// </summary>
    private void BindImageManagerProperties(FileInfo fi)
    {
        // Reads the image from disk for its dimensions and fills the info labels; a missing file
        // leaves the labels untouched and the size 0x0.
        NBFileItem nbitem = null;

        int x = 0;
        int y = 0;
        var fullRes = "";

        if (File.Exists(fi.FullName))
        {
            nbitem = CurrentFileManager.LoadFile(fi.FullName);
            {
                using (var bmp = System.Drawing.Image.FromFile(fi.FullName))
                {
                    ImageManager.GetMetaData(bmp);

                    x = bmp.Width;
                    y = bmp.Height;
                    foreach (PropertyItem pi in bmp.PropertyItems)
                    {
                        int pID = pi.Id;
                        pID.ToString();
                    }


                    lblImgFileName.Text = fi.Name;
                    lblImgFileSize.Text = FileLengthString(fi.Length);
                    lblImgSize.Text = fullRes = String.Format("{0}x{1}", x, y);
                    lblImgHashsum.Text = nbitem.HashID;
                    lblImgCreateDate.Text = nbitem.CreateDate != null ? nbitem.CreateDate.Value.ToShortDateString() + " " + nbitem.ChangeDate.Value.ToShortTimeString() : "";
                }
            }
        }



        // Three tabs: general properties with the lock icon and name, metadata, and the HTML
        // attributes used when the image is inserted.
        mngrProperties.InnerHtml = string.Format("<ul class=\"propTabs\"><li class=\"propTab tabSelected\" onclick=\"cmd('propOrg','',this)\"><span>{0}{1}</span></li><li class=\"propTab\" onclick=\"cmd('propMeta','',this)\"><span>Meta</span></li><li class=\"propTab\" onclick=\"cmd('properties','',this)\"><span>Html</span></li></ul>", GetLockIcon(nbitem), fi.Name);

        // Only JPEG files get the title from their metadata and the editable metadata rows; other
        // files use the name without extension as title and alt text.
        bool extIsJpg = fi.Extension.ToLower() == ".jpg" || fi.Extension.ToLower() == ".jpeg";

        Dictionary<string, string> msMeta = null;
        string strNewTitle = fi.Name;
        if (!string.IsNullOrEmpty(fi.Extension))
        {
            strNewTitle = strNewTitle.Replace(fi.Extension, "");
        }
        if (extIsJpg)
        {
            msMeta = ImageManager.GetMSMetaData(CurrentFile);
            if (msMeta.ContainsKey("Title") && !string.IsNullOrEmpty(msMeta["Title"]))
            {
                strNewTitle = msMeta["Title"];
            }
        }

        mngrProperties.InnerHtml += string.Format(@"<div id=""fileProperties"" class=""mngrProperties"" style=""display: none;"">
    <table>
        <tr>
            <td><label for=""tbxImgWidth"">" + RES("GlossaryWidth") + @":</label></td>
            <td>
				<input id=""tbxImgWidth"" type=""text"" value=""{2}"" style=""width:50px"" />px
				<input id=""hfImgWidth"" type=""hidden"" value=""{2}"" />
			</td>
        </tr>
        <tr>
            <td><label for=""tbxImgHeight"">" + RES("GlossaryHeight") + @":</label></td>
            <td>
				<input id=""tbxImgHeight"" type=""text"" value=""{3}"" style=""width:50px"" />px
				<input id=""hfImgHeight"" type=""hidden"" value=""{3}"" />
			</td>
        </tr>
        <tr>
            <td><label for=""tbxImgTitle"">" + RES("GlossaryTitle") + @":</label></td>
            <td class=""tbxWrapper""><input id=""tbxImgTitle"" type=""text"" value=""{7}"" style=""width:100%"" /></td>
        </tr>
        <tr>
            <td><label for=""tbxImgAlt"">" + RES("GlossaryAlt") + @":</label></td>
            <td class=""tbxWrapper""><input id=""tbxImgAlt"" type=""text"" value=""{7}"" style=""width:100%"" /></td>
        </tr>
        <tr>
            <td><label for=""tbxImgLongDesc"">" + RES("GlossaryLongdescAlt") + @":</label></td>
            <td class=""tbxWrapper""><input id=""tbxImgLongDesc"" type=""text"" value="""" style=""width:100%"" /></td>
        </tr>

        <tr>
            <td><label for=""tbxImgBorderColor"">" + RES("GlossaryBorderColor") + @":</label></td>
            <td class=""tbxWrapper""><input id=""tbxImgBorderColor"" type=""text"" value="""" style=""width:100%"" /></td>
        </tr>
        <tr>
            <td><label for=""tbxImgBorderWidth"">" + RES("GlossaryBorderWidth") + @":</label></td>
            <td class=""tbxWrapper""><input id=""tbxImgBorderWidth"" type=""text"" value="""" style=""width:100%"" /></td>
        </tr>
        <tr>
            <td><label for=""tbxImgCSSClass"">" + RES("GlossaryCSSClass") + @":</label></td>
            <td class=""tbxWrapper""><input id=""tbxImgCSSClass"" type=""text"" value="""" style=""width:100%"" /></td>
        </tr>

</table></div>
			", FileLengthString(fi.Exists ? fi.Length : 0), fi.Exists ? fi.CreationTime.ToString("g") : "-", x, y, fi.Name, GetLockIcon(nbitem), nbitem != null ? nbitem.Locks.Description : "", strNewTitle, GetLockIcon(nbitem,"No"));


        mngrProperties.InnerHtml += string.Format(@"<div id=""imgMeta"" class=""mngrProperties"" style=""display: none;""><table>");


        // File facts are always read-only rows; the JPEG metadata rows below may be editable.
        mngrProperties.InnerHtml += MetaTableRow("ChangeDate", RES("GlossaryChangeDate"), fi.LastWriteTime.ToString("g"), true, false);

        mngrProperties.InnerHtml += MetaTableRow("ImageFormat", RES("GlossaryImageFormat"), fullRes, true, false);

        mngrProperties.InnerHtml += MetaTableRow("ImageSize", RES("GlossarySize"), FileLengthString(fi.Exists ? fi.Length : 0), true, false);

        mngrProperties.InnerHtml += MetaTableRow("CreateDateDate", RES("GlossaryCreatedDate"), fi.Exists ? fi.CreationTime.ToString("g") : "-", true, false);


        if (nbitem != null && nbitem.IsLocked)
        {
            mngrProperties.InnerHtml += string.Format(@"<tr><td>Locked:</td><td>{0}{1}</td></tr>",GetLockIcon(nbitem,"No"), nbitem != null ? nbitem.Locks.Description : "");
        }

        if (extIsJpg)
        {
            mngrProperties.InnerHtml += @"<tr><td colspan=""2""><hr /></td></tr>";

            mngrProperties.InnerHtml += MetaTableRow("DateTaken", RES("GlossaryPhotoDate"), msMeta, false, "{0:g}");

            mngrProperties.InnerHtml += MetaTableRow("Subject", RES("GlossarySubject"), msMeta, false);

            mngrProperties.InnerHtml += MetaTableRow("Title", RES("GlossaryTitle"), msMeta, false);

            mngrProperties.InnerHtml += MetaTableRow("Comment", RES("GlossaryComment"), msMeta, false);

            mngrProperties.InnerHtml += MetaTableRow("CameraManufacturer", RES("GlossaryCameraManufacturer"), msMeta, false);

            mngrProperties.InnerHtml += MetaTableRow("CameraModel", RES("GlossaryCameraModel"), msMeta, false);

            mngrProperties.InnerHtml += MetaTableRow("Keywords", RES("GlossaryKeywords"), msMeta, false, true);

            if(CurrentFileManager.IsEditable)
            {
                mngrProperties.InnerHtml += @"<tr><td colspan=""2"">
			<span class=""btn btnSave disabledBtn"" style=""float:right"">
			    <a href=""javascript:;"" onclick=""cmd('saveMeta')"">" + RES("MetaSaveText") + @"</a>
			</span>
			</td></tr>";
            }
        }

        mngrProperties.InnerHtml += @"</table></div>";
        updMngrProperties.Update();
    }

    private string MetaTableRow(string name, string title, Dictionary<string, string> dic, bool readOnly)
    {
        return MetaTableRow(name, title, dic, readOnly, "{0}", false);
    }
    private string MetaTableRow(string name, string title, Dictionary<string, string> dic, bool readOnly, bool useTextArea)
    {
        return MetaTableRow(name, title, dic, readOnly, "{0}", useTextArea);
    }
    private string MetaTableRow(string name, string title, Dictionary<string, string> dic, bool readOnly, string formatString)
    {
        return MetaTableRow(name, title, dic, readOnly, false);
    }
    /// <summary>
    /// A missing dictionary or key gives an empty value; otherwise the value is formatted with the
    /// given format string.
    /// </summary>
    private string MetaTableRow(string name, string title, Dictionary<string, string> dic, bool readOnly, string formatString, bool useTextArea)
    {
        var val = "";
        if (dic != null && dic.ContainsKey(name))
        {
            val = string.Format(formatString, dic[name]);
        }
        return MetaTableRow(name, title, val, readOnly, useTextArea);
    }
    /// <summary>
    /// A read-only archive forces every row to read-only. Editable rows use ids
    /// "prop_&lt;name&gt;", the prefix SaveMetaData strips again, plus a hidden
    /// "hfprop&lt;name&gt;" holding the original value. The text-area form keeps the input
    /// read-only next to a hidden textarea.
    /// </summary>
    private string MetaTableRow(string name, string title, string value, bool readOnly, bool useTextArea)
    {
        if(!CurrentFileManager.IsEditable)
        {
            readOnly = true;
        }

        var tableRow = "";
        if (readOnly)
        {
            tableRow = string.Format(@"<tr>
			    <td><label for=""prop_{0}"">{1}:</label></td>
			    <td>
			        <span id=""prop_{0}"">{2}</span>
			    </td>
			</tr>", name, title, value);
        }
        else if(useTextArea)
        {
            tableRow = string.Format(@"<tr>
			    <td valign=""top""><label for=""prop_{0}"">{1}:</label></td>
			    <td valign=""top"" class=""tbxWrapper"">
			        <input id=""prop_{0}"" class=""propInput"" type=""text"" value=""{2}"" style=""width:100%"" readonly=""true"" />
					<textarea rows=""5"" cols=""20"" id=""taprop_{0}"" class=""propInput"" style=""width:100%; display: none""></textarea>
			        <input id=""hfprop{0}"" type=""hidden"" value=""{2}"" />
			    </td>
			</tr>", name, title, value);
        }
        else
        {
            tableRow = string.Format(@"<tr>
			    <td valign=""top""><label for=""prop_{0}"">{1}:</label></td>
			    <td valign=""top"" class=""tbxWrapper"">
			        <input id=""prop_{0}"" class=""propInput"" type=""text"" value=""{2}"" style=""width:100%"" />
			        <input id=""hfprop{0}"" type=""hidden"" value=""{2}"" />
			    </td>
			</tr>", name, title, value);
        }
        return tableRow;
    }

    /// <summary>
    /// handles change to an image is excecuted server side
    /// </summary>
    private void BindImageManagerToolbar()
    {
        // Editing buttons appear only when the archive is editable; otherwise the toolbar keeps
        // its previous content.
        if(!CurrentFileManager.IsEditable)
        {
            return;
        }

        mngrToolbar.InnerHtml = string.Format(@"<span class=""btn btnFlipRight speedBtn"" style=""float:left"" title=""{0}"">
    <a href=""javascript:;"" onclick=""cmd('flipRight','',this)""></a>
</span>
<span class=""btn btnFlipLeft speedBtn"" style=""float:left"" title=""{1}"">
    <a href=""javascript:;"" onclick=""cmd('flipLeft','',this)""></a>
</span>
<span class=""btn btnFlipHorizontal speedBtn"" style=""float:left"" title=""{2}"">
    <a href=""javascript:;"" onclick=""cmd('flipH','',this)""></a>
</span>
<span class=""btn btnFlipVertical speedBtn"" style=""float:left"" title=""{3}"">
    <a href=""javascript:;"" onclick=""cmd('flipV','',this)""></a>
</span>
<span class=""btn btnCancel disabledBtn speedBtn"" style=""float:right"" title=""{4}"">
    <a href=""javascript:;"" onclick=""cmd('cancelQMngr','',this)""></a>
</span>
<span class=""btn btnSave disabledBtn speedBtn"" style=""float:right"" title=""{5}"">
    <a href=""javascript:;"" onclick=""cmd('saveQMngr','',this)""></a>
</span>
<span class=""btn btnEdit"" style=""float:right"" title=""{6}"">
    <a href=""javascript:;"" onclick=""cmd('edit','',this)""><span class=""startEdit"">{7}</span><span class=""endEdit"">{8}</span></a>
</span>
<span style=""clear: both""></span>", RES("ManagerFlipClockwise"), RES("ManagerFlipCounterClockwise"), RES("ManagerFlipHorizontal"), RES("ManagerFlipVertical"), RES("GlossaryCancel"), RES("GlossarySave"), RES("ManagerTitle"), RES("ManagerTextBegin"), RES("ManagerTextEnd"));
        updMngrToolbar.Update();
    }

    /// <summary>
    /// Tries "~/" first and then the manager's root when it is virtual; the first that changes the
    /// path wins. Example: with the application at C:\site, C:\site\HelpTexts\a.png becomes
    /// "~/HelpTexts/a.png". A path outside the application is returned unchanged.
    /// </summary>
    private string UnmapPath(string path)
    {
        var searchPath = new List<string>(new[] { "~/" });

        if (CurrentFileManager.RootFolder.StartsWith("~"))
        {
            searchPath.Add(CurrentFileManager.RootFolder);
        }

        foreach (var p in searchPath)
        {
            var newPath = UnmapPath(path, p);

            if (path != newPath)
            {
                path = newPath;
                break;
            }
        }

        return path;
    }

    private string UnmapPath(string path, string innerPath)
    {
        // The match is tested case-insensitively; the mapped prefix is replaced by the virtual
        // one, backslashes become slashes and doubled slashes are collapsed.
        string p1 = HttpContext.Current.Server.MapPath(innerPath);

        if (path.ToLower().Contains(p1.ToLower()))
        {
            path = path.Replace(p1, innerPath);
            path = path.Replace(@"\", "/");
            path = path.Replace("//", "/");
            return path;
        }

        return path;
    }

    private string MakeUrl(string file)
    {
        // Unmaps and resolves, so a file inside the application gives an application-absolute URL
        // such as "/app/HelpTexts/a.png".
        var nfile = UnmapPath(file);
        nfile = this.ResolveUrl(nfile);
        return nfile;

    }

    private string MyParent(string path)
    {
        // Range-checks the path and returns its parent as a physical path, which loadFiles then
        // stores as the current folder.
        path = MapIfNeeded(path);
        DirectoryInfo di = new DirectoryInfo(path);
        return di.Parent.FullName;
    }

    protected void imgContentImage_Load(object sender, EventArgs e)
    {
        // The manager script sets its width and height once the preview image has loaded.
        imgContentImage.Attributes.Add("onload", "InitManagerWidthHeight()");
    }

    public override void ProcessRequest(HttpContext context)
    {
        // Opens the archive before the page lifecycle and closes it in finally, so the connection
        // is released on errors and when Response.End aborts the request.
        CurrentFileManager.OpenDB();

        try
        {
        base.ProcessRequest(context);
        }
        finally
        {
            CurrentFileManager.CloseDB();
        }
    }

    protected string GetLockIcon(NBFileItem nbitem)
    {
        return GetLockIcon(nbitem, "");
    }

    protected string GetLockIcon(NBFileItem nbitem, string defaultVal)
    {
        // A locked item shows a lock icon with its lock description as alt and title; otherwise
        // the given default is returned, including for null.
        if (nbitem != null && nbitem.IsLocked)
        {
            return "<img src=\"Images/NBFileManager/locked_t.png\" alt=\""+ nbitem.Locks.Description + "\" title=\"" + nbitem.Locks.Description + "\" />";
        }
        else
        {
            return defaultVal;
        }
    }

    private string RES(string key)
    {
        return NBFileManager.GetResourceString(key);
    }

    #region Culture
    /// <summary>
    /// initializes the culture if needed
    /// </summary>
    protected override void InitializeCulture()
    {
        // Switches only when the requested culture differs from the current UI culture: the UI
        // culture follows the name, formatting uses its specific culture. An unknown name throws
        // CultureNotFoundException.
        if(!string.IsNullOrEmpty(Culture) && Thread.CurrentThread.CurrentUICulture.Name != Culture)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Culture); ;
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(Culture); ;
        }
    }
    #endregion

    protected bool InMode(string mode)
    {
        // Substring test on the "mode" query value, so "a,ClosedFolderSplitter" matches
        // ClosedFolderSplitter.
        string fical_mode = Request.QueryString["mode"];
        return !string.IsNullOrEmpty(fical_mode) && fical_mode.Contains(mode);
    }

    private void SetValidRootFolder()
    {
        if(!IsValidRootFolder())
        {
            CurrentFileManager.RootFolder = RootFolder;
        }
    }

    private bool IsValidRootFolder()
    {
        bool res = false;
        try
        {
            // The mapped manager root must contain the mapped constant root case-insensitively,
            // e.g. a subfolder of it; any exception, including a range denial, counts as invalid.
            if (MapIfNeeded(CurrentFileManager.RootFolder).ToLowerInvariant().Contains(MapIfNeeded(RootFolder).ToLowerInvariant()))
            {
                res = true;
            }
        }
        catch
        {
            res = false;
        }
        return res;
    }

    private void SetValidCurrentPath()
    {
        if (!IsValidCurrentPath())
        {
            CurrentPath = RootFolder;
        }
    }

    private bool IsValidCurrentPath()
    {
        bool res = false;
        try
        {
            // Same containment test for the current folder; a denied or unmappable path counts as
            // invalid so SetValidCurrentPath falls back to the root.
            if (MapIfNeeded(CurrentPath).ToLowerInvariant().Contains(MapIfNeeded(RootFolder).ToLowerInvariant()))
            {
                res = true;
            }
        }
        catch
        {
            res = false;
        }
        return res;
    }

    protected override void OnError(EventArgs e)
    {
        Exception exc = Context.Server.GetLastError();
        // A missing directory surfaces as SecurityAccessDeniedException with a generic message;
        // other errors go to the default handling.
        if (exc is DirectoryNotFoundException)
        {
            throw new SecurityAccessDeniedException("Filemanager: Directory not found");
        }
        else
        {
            base.OnError(e);
        }
    }
}
