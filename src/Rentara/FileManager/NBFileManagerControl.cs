using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rentara.FileManager
{
    /// <summary>
    /// The file manager on a page: NBFileManagerPage.aspx in an iframe, with the page's client object as its parent.
    /// </summary>
    public class NBFileManagerControl : WebControl
    {
        public NBFileManagerControl() : base(HtmlTextWriterTag.Iframe)
        {
            // Rendered as an iframe source, with the page's parent object and edit type appended.
            Url = "~/NBFileManagerPage.aspx";
        }

        /// <summary>
        /// URL of the file manager page.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// The client (JavaScript) object of the host page that the file manager talks to.
        /// </summary>
        public string ParentObject { get; set; }

        /// <summary>
        /// What the file manager edits: IMAGE, VIDEO, OTHER or ALL.
        /// </summary>
        public string EditType { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // ParentObject defaults to this control's ClientID and EditType defaults to ALL. Both
            // are URL-encoded into the query string.
            writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveUrl(Url) + "?parent=" + HttpUtility.UrlEncode(ParentObject ?? ClientID)
                + "&editType=" + HttpUtility.UrlEncode(EditType ?? "ALL"));
            writer.AddAttribute("frameborder", "0");
        }
    }
}
