public partial class EZHelp_Dialogs_RenderHelp
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl renderHelp;
}
