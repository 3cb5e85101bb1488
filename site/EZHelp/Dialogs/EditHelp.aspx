<%@ Page Language="C#" Inherits="Dialogs_EditHelp" ValidateRequest="false" %>
<%@ Register Src="~/HelpTexts/Controls/DdlLanguagesControl.ascx" TagPrefix="help" TagName="DdlLanguages" %>
<%@ Register Src="~/Controls/NBEditor.ascx" TagPrefix="nb" TagName="Editor" %>
<%@ Register TagPrefix="help" Namespace="TELVIRIX.HelpModule.Web" Assembly="Enterprise" %>
<%@ Register TagPrefix="fm" Namespace="Rentara.FileManager" Assembly="Enterprise" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Edit help</title>
    <script type="text/javascript" src="help.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <table class="editHelp"><tr>
    <td class="index">
        <help:HelpTree ID="helpTree" runat="server" EnableViewState="false" />
    </td>
    <td class="draft">
        <asp:CheckBox ID="cbxAdvancedMode" runat="server" Text="Advanced" />
        Key: <asp:Label ID="lblHelpKey" runat="server" />
        <help:DdlLanguages ID="ddlLangCtrlDraft" runat="server" AutoPostBack="true" ParamForSelectedLanguage="" OnSelectedIndexChanged="ddlLangCtrlDraft_SelectedIndexChanged" />
        <asp:UpdatePanel ID="upBtnHistory" runat="server" UpdateMode="Conditional"><ContentTemplate>
            <asp:Button ID="btnHistory" runat="server" Text="History" OnClientClick="return false;" />
        </ContentTemplate></asp:UpdatePanel>
        <%-- Sibling panels: Mono sends back a panel nested in another only with its parent. The previews and the status
             follow the buttons that change them. --%>
        <asp:UpdatePanel ID="upPreviewEditor" runat="server" UpdateMode="Conditional"><ContentTemplate>
            <table id="tblDraft" runat="server"><tr>
                <td>Version <asp:Label ID="lblVersion" runat="server" /></td>
                <td>Created <asp:Label ID="lblCreateDate" runat="server" /></td>
                <td>Changed <asp:Label ID="lblChangeDate" runat="server" /></td>
                <td>Published <asp:Label ID="lblPublishDate" runat="server" /></td>
            </tr></table>
            <asp:Button ID="btnViewPublished" runat="server" Text="Published" CommandArgument="published" OnCommand="Preview_Click" />
            <asp:Button ID="btnViewDraft" runat="server" Text="Draft" CommandArgument="draft" OnCommand="Preview_Click" />
            <asp:Button ID="btnViewDiff" runat="server" Text="Diff" CommandArgument="diff" OnCommand="Preview_Click" />
            <asp:Button ID="btnViewHTML" runat="server" Text="HTML" OnClientClick="return false;" />
        </ContentTemplate></asp:UpdatePanel>
        <asp:UpdatePanel ID="upDraftHistory" runat="server" UpdateMode="Conditional"><ContentTemplate>
            <div id="divHistory" runat="server"></div>
        </ContentTemplate></asp:UpdatePanel>
        <asp:UpdatePanel ID="upHistoryLabel" runat="server" UpdateMode="Conditional"><ContentTemplate>
            <asp:Label ID="lblHistoryStatus" runat="server" />
        </ContentTemplate><Triggers>
            <asp:AsyncPostBackTrigger ControlID="btnViewPublished" />
            <asp:AsyncPostBackTrigger ControlID="btnViewDraft" />
            <asp:AsyncPostBackTrigger ControlID="btnViewDiff" />
        </Triggers></asp:UpdatePanel>
        <asp:UpdatePanel ID="upPreviewEditorInner" runat="server" UpdateMode="Conditional"><ContentTemplate>
            <div id="previewEditor" runat="server"></div>
            <asp:HiddenField ID="hfCmdName" runat="server" />
            <asp:HiddenField ID="hfCmdValue" runat="server" />
            <asp:Button ID="btnCmd" runat="server" OnClick="btnCmd_Click" style="display: none" />
        </ContentTemplate><Triggers>
            <asp:AsyncPostBackTrigger ControlID="btnViewPublished" />
            <asp:AsyncPostBackTrigger ControlID="btnViewDraft" />
            <asp:AsyncPostBackTrigger ControlID="btnViewDiff" />
            <asp:AsyncPostBackTrigger ControlID="btnAddDraft" />
            <asp:AsyncPostBackTrigger ControlID="btnQuickPublishDraft" />
            <asp:AsyncPostBackTrigger ControlID="btnPublishDraft" />
            <asp:AsyncPostBackTrigger ControlID="btnUndoDraft" />
            <asp:AsyncPostBackTrigger ControlID="btnSave" />
        </Triggers></asp:UpdatePanel>
    </td>
    <td class="edit">
        <help:DdlLanguages ID="ddlLangCtrlEdit" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLangCtrlEdit_SelectedIndexChanged" />
        <asp:UpdatePanel ID="upEditor" runat="server" UpdateMode="Conditional"><ContentTemplate>
            <nb:Editor ID="nbeHelpText" runat="server" />
        </ContentTemplate></asp:UpdatePanel>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
            <asp:Label ID="lblStatus" runat="server" />
            <asp:Button ID="btnAddDraft" runat="server" Text="Create draft" OnClick="btnAddDraft_Click" />
            <asp:Button ID="btnQuickPublishDraft" runat="server" Text="Publish this language" OnClick="btnPublishDraft_Click" />
            <asp:Button ID="btnPublishDraft" runat="server" Text="Publish" OnClick="btnPublishDraft_Click" />
            <asp:Button ID="btnUndoDraft" runat="server" Text="Undo draft" OnClick="btnUndoDraft_Click" />
            <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
            <asp:Button ID="btnSaveAndView" runat="server" Text="Save and view" OnClick="btnSaveAndView_Click" />
        </ContentTemplate></asp:UpdatePanel>
        <fm:NBFileManagerControl ID="NBFileManager1" runat="server" Url="~/NBFileManagerPage.aspx" ParentObject="nbeHelpText" EditType="IMAGE" Width="100%" Height="300px" />
    </td>
    </tr></table>
</form>
</body>
</html>
