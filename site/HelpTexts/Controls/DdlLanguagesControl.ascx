<%@ Control Language="C#" Inherits="HelpTexts_Controls_DdlLanguagesControl" %>
<asp:DropDownList ID="ddl" runat="server" OnSelectedIndexChanged="ddl_SelectedIndexChanged" />
