public partial class Controls_NBEditor
{
    protected global::System.Web.UI.WebControls.TextBox hfContent;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl toolBar;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl colorPalette;
}
