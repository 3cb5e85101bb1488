<%@ Page Language="C#" Inherits="EZHelp_Dialogs_Statistics" %>
<%@ Register Src="~/HelpTexts/Controls/DdlLanguagesControl.ascx" TagPrefix="help" TagName="DdlLanguages" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Help statistics</title><script type="text/javascript" src="help.js"></script></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <help:DdlLanguages ID="ddlLangCtrl" runat="server" />
    <asp:UpdatePanel ID="upStatistics" runat="server"><ContentTemplate>
        <div id="divStatistics" runat="server"></div>
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="upDiff" runat="server" UpdateMode="Conditional"><ContentTemplate>
        <div id="divDiff" runat="server"></div>
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="upCmd" runat="server"><ContentTemplate>
        <asp:HiddenField ID="hfCmd" runat="server" />
        <asp:HiddenField ID="hfVal" runat="server" />
        <asp:Button ID="btnCmd" runat="server" OnClick="btnCmd_Click" style="display: none" />
    </ContentTemplate></asp:UpdatePanel>
</form>
</body>
</html>
