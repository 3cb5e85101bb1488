<%@ Page Language="C#" Inherits="EZHelp_Dialogs_RenderHelp" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Help</title></head>
<body>
<form id="form1" runat="server">
    <div id="renderHelp" runat="server"></div>
</form>
</body>
</html>
