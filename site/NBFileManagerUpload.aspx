<%@ Page Language="C#" Inherits="NBFileManagerUpload" %>
<!DOCTYPE html>
<html>
<head><title>Upload</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <asp:FileUpload ID="fuFile" runat="server" />
    <asp:CheckBox ID="cbxExtractZip" runat="server" Text="Extract zip" />
    <asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
    <asp:Literal ID="litResult" runat="server" />
</form>
</body>
</html>
