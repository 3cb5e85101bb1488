<%@ Page Language="C#" Inherits="PM.HelpModule.Web.PMHelpBasePage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Help</title><script type="text/javascript" src="help.js"></script></head>
<body>
<form id="form1" runat="server">
    <div class="helpNavigation"><%= RenderHelpNavigation(KeyPrefix, Language) %></div>
    <div class="helpText"><%= Repository.GetHelpText(ApplicationPrefix, Key, Language) %></div>
</form>
</body>
</html>
