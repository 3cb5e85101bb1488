public partial class HelpTexts_Controls_DdlLanguagesControl
{
    protected global::System.Web.UI.WebControls.DropDownList ddl;
}
