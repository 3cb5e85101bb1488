<%@ Control Language="C#" Inherits="Controls_NBEditor" %>
<div class="nbe">
    <div id="toolBar" runat="server" class="nbe_toolBar"></div>
    <div class="nbe_contentWrapper"><iframe id="<%= ClientID %>_frame" frameborder="0"></iframe></div>
    <div id="colorPalette" runat="server" class="nbe_palette" style="display: none"></div>
    <asp:TextBox ID="hfContent" runat="server" TextMode="MultiLine" style="display: none" />
</div>
