using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Rentara.FileManager;

/// <summary>
/// The upload dialog of the file manager (opened by NBFileManagerPage in its iframe): it saves the uploaded file in the
/// session's working folder and hands it to the file manager, which stores it in its current folder (saveUpload) or
/// extracts the zip there (saveUploadAndExtractZip).
/// </summary>
public class NBFileManagerUpload : System.Web.UI.Page, IRequiresSessionState
{
    protected FileUpload fuFile;
    protected CheckBox cbxExtractZip;
    protected Literal litResult;

    protected void btnUpload_Click(object sender, EventArgs e)
    {
        if (!fuFile.HasFile)
            return;

        string name = Path.GetFileName(fuFile.FileName);
        string temp = NBFileManager.CurrentManager.GetTempFileName(Session.SessionID);
        fuFile.SaveAs(temp);

        string command = cbxExtractZip.Checked && Path.GetExtension(name).ToLower() == ".zip" ? "saveUploadAndExtractZip" : "saveUpload";
        litResult.Text = string.Format("<script type=\"text/javascript\">parent.cmd('{0}', {1});</script>",
            command, HttpUtility.JavaScriptStringEncode(name + "¤" + temp, true));
    }
}
