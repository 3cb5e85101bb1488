using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Rentara.FileManager;
using Rentara.FileManager.Domain;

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

        // FileName can carry the client's path, so only the last segment is used as the name.
        string name = Path.GetFileName(fuFile.FileName);
        bool extractZip = cbxExtractZip.Checked && Path.GetExtension(name).ToLower() == ".zip";
        // An image is shown first (previewUploadedImg: "temp file,name", the temp file with the image's extension); its
        // Save sends saveUpload.
        bool preview = !extractZip && NBFileItem.FileIsImage(new FileInfo(name));
        // Only an image preview keeps its extension on the temp file; files to store or extract
        // are saved without one.
        string temp = NBFileManager.CurrentManager.GetTempFileName(Session.SessionID) + (preview ? Path.GetExtension(name) : "");
        fuFile.SaveAs(temp);

        string command = preview ? "previewUploadedImg" : extractZip ? "saveUploadAndExtractZip" : "saveUpload";
        // previewUploadedImg takes "temp file,name", while the save commands take "name¤temp
        // file". Both the order and the separator depend on the command.
        string value = preview ? temp + "," + name : name + "¤" + temp;
        litResult.Text = string.Format("<script type=\"text/javascript\">parent.cmd('{0}', {1});</script>",
            command, HttpUtility.JavaScriptStringEncode(value, true));
    }
}
