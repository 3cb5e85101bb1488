/*
 * A language dropdown user control that, on first load, binds the active application languages
 * from the repository and preselects one, with a non-empty request value winning over
 * DefaultValue. A page can call SetSelectedValue beforehand, which marks the control as loaded so
 * Page_Load skips its own binding and selection. Server-side selection changes are passed on
 * through SelectedIndexChanged with the selected ListItem as the command argument.
 */
using System;
using Rentara.Repository;
using PM.HelpModule.Web;
using TELVIRIX.HelpModule.Repository;
using log4net;
using System.Reflection;
using System.Web.UI.WebControls;

public partial class HelpTexts_Controls_DdlLanguagesControl : PMHelpBaseUserControl
{
    public delegate void SelectedIndexChange(object sender, CommandEventArgs e);

    public event SelectedIndexChange SelectedIndexChanged;

    /// <summary>
    /// The request key defaults to "lang"; setting it to null or empty stops the language from
    /// being read from the request.
    /// </summary>
    private string m_paramForSelectedLanguage = "lang";
    private string m_defaultValue;
    private string m_clientOnSelectedIndexChanged;
    /// <summary>
    /// Set by SetSelectedValue so that a selection made before Page_Load is not overwritten by the
    /// default or request value.
    /// </summary>
    private bool m_hasBeenManuallyLoaded;

    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public DropDownList DdlCtrl { get { return ddl; } }

    public string DefaultValue
    {
        get { return m_defaultValue; }
        set { m_defaultValue = value; }
    }

    public string ClientOnSelectedIndexChanged
    {
        get { return m_clientOnSelectedIndexChanged; }
        set { m_clientOnSelectedIndexChanged = value; }
    }

    public bool AutoPostBack
    {
        get { return ddl.AutoPostBack; }
        set { ddl.AutoPostBack = value; }
    }

    /// <summary>
    /// Name of querystring parameter we are to expect to contain the language value in
    /// </summary>
    public string ParamForSelectedLanguage
    {
        get { return m_paramForSelectedLanguage; }
        set { m_paramForSelectedLanguage = value; }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack && !m_hasBeenManuallyLoaded)
        {
            PopulateDdlWithActiveLanguages();
            var defaultValueToSet = DefaultValue;
            
            // Request[...] looks in the query string, form, cookies and server variables, so a
            // non-empty value from any of them replaces DefaultValue.
            if (!string.IsNullOrEmpty(ParamForSelectedLanguage) && !string.IsNullOrEmpty(Request[ParamForSelectedLanguage]))
            {
                defaultValueToSet = Request[ParamForSelectedLanguage];
            }

            // With no DefaultValue and no request value this passes null, so SetSelectedValue
            // returns -1 and the list keeps its first item selected.
            SetSelectedValue(defaultValueToSet);

            if (!string.IsNullOrEmpty(ClientOnSelectedIndexChanged))
            {
                ddl.Attributes["onchange"] = ClientOnSelectedIndexChanged;
            }
        }
    }

    public void PopulateDdlWithActiveLanguages()
    {
        ddl.DataTextField = "Text";
        ddl.DataValueField = "Value";
        // The list of active languages is fetched using the language stored for the current
        // session ID.
        ddl.DataSource = HelpBasePage.Repository.GetActiveApplicationLanguages(HelpBasePage.Repository.GetLanguage(HelpBasePage.ArtSessionID));
        ddl.DataBind();
    }

    /// <summary>
    /// Sets the selected value, or the default value (set by the webForm) if the passed in value is not found in the list
    /// </summary>
    /// <returns>1 if selectedValue was found in the list, 2 if the default value was found, and -1 if nothing matched</returns>
    public int SetSelectedValue(string selectedValue)
    {
        if (selectedValue == null)
            return -1;

        // Binds on demand so that a call made before Page_Load still finds items to match against.
        if (ddl.Items.Count < 1)
            PopulateDdlWithActiveLanguages();

        m_hasBeenManuallyLoaded = true;

        var dropDownValueMatched = -1;
        // The requested value is lowercased, so "EN" matches an item "en"; DefaultValue below is
        // matched exactly as given.
        ListItem foundUserRightLevelValue = ddl.Items.FindByValue(selectedValue.ToLower());

        if (foundUserRightLevelValue != null)
        {
            dropDownValueMatched = 1;
            ddl.SelectedIndex = ddl.Items.IndexOf(foundUserRightLevelValue);
        }
        else if (!string.IsNullOrEmpty(DefaultValue))
        {
            foundUserRightLevelValue = ddl.Items.FindByValue(DefaultValue);
            if (foundUserRightLevelValue != null)
            {
                dropDownValueMatched = 2;
                ddl.SelectedIndex = ddl.Items.IndexOf(foundUserRightLevelValue);
            }
        }

        return dropDownValueMatched;
    }

    protected void ddl_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Raised only when a handler is attached, with CommandName "SelectedLanguageChanged".
        if (SelectedIndexChanged != null) SelectedIndexChanged(sender, new CommandEventArgs("SelectedLanguageChanged", ddl.SelectedItem));
    }
}
