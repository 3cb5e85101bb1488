<%@ Page Language="C#" Inherits="NBFileManagerPage" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>File manager</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div class="toolbar">
        <span id="isEditable1" runat="server">
            <a href="javascript:;" onclick="cmd('add','',this)">Upload</a>
            <a href="javascript:;" onclick="var n=prompt('Folder name');if(n)cmd('addFolder',n,this)">New folder</a>
        </span>
        <span id="isEditable2" runat="server">
            <a href="javascript:;" onclick="cmd('delete',selectedItems(),this)">Delete</a>
            <a href="javascript:;" onclick="copyItems('copy')">Copy</a>
            <a href="javascript:;" onclick="copyItems('cut')">Cut</a>
            <a href="javascript:;" onclick="cmd('paste','',this)">Paste</a>
            <a href="javascript:;" onclick="renameItem(this)">Rename</a>
            <a href="javascript:;" onclick="replaceItem(this)">Replace</a>
        </span>
        <a href="javascript:;" onclick="cmd('refresh','',this)">Refresh</a>
        <a href="javascript:;" onclick="cmd('listDetails','',this)">Details</a>
        <a href="javascript:;" onclick="cmd('listThumbnails','',this)">Thumbnails</a>
        <a href="javascript:;" onclick="cmd('searchInit','',this)">Search</a>
    </div>
    <asp:UpdatePanel ID="updPath" runat="server" UpdateMode="Conditional"><ContentTemplate>
        <div id="displayPath" runat="server" class="path"></div>
    </ContentTemplate></asp:UpdatePanel>
    <table class="layout"><tr>
        <td id="folderFilesDivider" class="folders">
            <asp:UpdatePanel ID="updFolders" runat="server" UpdateMode="Conditional"><ContentTemplate>
                <div id="listFolders" runat="server"></div>
            </ContentTemplate></asp:UpdatePanel>
        </td>
        <td class="files">
            <asp:UpdatePanel ID="updReplaceFile" runat="server" UpdateMode="Conditional"><ContentTemplate>
                <asp:Literal ID="Literal22" runat="server" Text="Replace" />
                <div id="fileReplacerFiles" runat="server"></div>
                <div id="fileReplacerSrc" runat="server"></div>
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="updReplacement" runat="server" UpdateMode="Conditional"><ContentTemplate>
                <asp:Literal ID="Literal23" runat="server" Text="Replace with" />
                <asp:Literal ID="Literal24" runat="server" Text="in" />
                <asp:Literal ID="Literal25" runat="server" Text="files" />
                <div id="fileReplacerTrg" runat="server"></div>
            </ContentTemplate></asp:UpdatePanel>
            <div id="replaceButtons" style="display:none">
                <a href="javascript:;" onclick="saveReplace(this)">Replace</a>
                <a href="javascript:;" onclick="cmd('cancelReplace','',this)">Cancel</a>
            </div>
            <asp:UpdatePanel ID="upAddFiles" runat="server" UpdateMode="Conditional"><ContentTemplate>
                <div id="fileUploader" runat="server" visible="false">
                    <iframe id="ifrUpload" runat="server" frameborder="0"></iframe>
                    <img id="imgPreviewUploaded" runat="server" alt="" />
                </div>
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="updFiles" runat="server" UpdateMode="Conditional"><ContentTemplate>
                <div id="listFiles" runat="server"></div>
            </ContentTemplate></asp:UpdatePanel>
        </td>
        <td class="manager">
            <div class="fileCommands">
                <a href="javascript:;" onclick="cmd('lockFile','',this)">Lock</a>
                <a href="javascript:;" onclick="cmd('unlockFile','',this)">Unlock</a>
                <a href="javascript:;" onclick="cmd('saveCurrentFile','',this)">Save in the archive</a>
                <a href="javascript:;" onclick="cmd('unselect','',this)">Close</a>
            </div>
            <%-- "Save" of the image editor (saveQMngr) answers with the proposed name: overwrite or save as new. --%>
            <div id="saveDialog" class="saveDialog" style="display:none">
                <input type="text" id="tbxSaveAsName" />
                <a href="javascript:;" onclick="cmd('saveQMngrAsNew',document.getElementById('tbxSaveAsName').value,this)">Save as new</a>
                <a href="javascript:;" id="btnOverwrite" onclick="cmd('saveQMngrOverwrite','',this)">Overwrite</a>
                <a href="javascript:;" onclick="cmd('cancelQMngr','',this)">Cancel</a>
            </div>
            <asp:UpdatePanel ID="updMngrToolbar" runat="server" UpdateMode="Conditional"><ContentTemplate>
                <div id="mngrToolbar" runat="server"></div>
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="updMngrProperties" runat="server" UpdateMode="Conditional"><ContentTemplate>
                <div class="imageSize">
                    <asp:Literal ID="Literal1" runat="server" Text="Size" />
                    <asp:Literal ID="Literal2" runat="server" Text="Width" /> <input type="text" id="tbxWidth" runat="server" />
                    <asp:Literal ID="Literal3" runat="server" Text="Height" /> <input type="text" id="tbxHeight" runat="server" />
                    <asp:Literal ID="Literal4" runat="server" Text="px" />
                    <asp:Literal ID="Literal5" runat="server" Text="Crop" />
                    <asp:Literal ID="Literal6" runat="server" Text="Crop size" />
                    <asp:Literal ID="Literal7" runat="server" Text="Width" /> <input type="text" id="tbxCropperWidth" runat="server" />
                    <asp:Literal ID="Literal8" runat="server" Text="Height" /> <input type="text" id="tbxCropperHeight" runat="server" />
                    <a href="javascript:;" onclick="markCropArea()">Mark area</a>
                    <a href="javascript:;" onclick="cmd('crop','',this)">Crop</a>
                </div>
                <div id="mngrProperties" runat="server"></div>
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="updImgArchive" runat="server" UpdateMode="Conditional"><ContentTemplate>
                <asp:Literal ID="Literal9" runat="server" Text="Image archive" />
                <a href="javascript:;" onclick="cmd('imageArchive','true',this)">Show</a>
                <asp:Panel ID="pnlNotConnected" runat="server">Not in the archive.
                    <a href="javascript:;" onclick="cmd('addToImgArchive','',this)">Add to the archive</a></asp:Panel>
                <asp:Panel ID="pnlConnected" runat="server">
                    <asp:Label ID="lblImgArchName" runat="server" />
                    <div id="divRelatedImages" runat="server"></div>
                </asp:Panel>
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="updFileManager" runat="server" UpdateMode="Conditional"><ContentTemplate>
                <div id="imageManager" runat="server" visible="false">
                    <div id="imgInfoBox" runat="server">
                        <asp:Literal ID="Literal10" runat="server" Text="File" /> <asp:Label ID="lblImgFileName" runat="server" />
                        <asp:Literal ID="Literal11" runat="server" Text="Size" /> <asp:Label ID="lblImgFileSize" runat="server" />
                        <asp:Literal ID="Literal12" runat="server" Text="Dimensions" /> <asp:Label ID="lblImgSize" runat="server" />
                        <asp:Literal ID="Literal13" runat="server" Text="Created" /> <asp:Label ID="lblImgCreateDate" runat="server" />
                        <asp:Literal ID="Literal14" runat="server" Text="Hash" /> <asp:Label ID="lblImgHashsum" runat="server" />
                    </div>
                    <div id="imgArchiveWrapper" runat="server"><div id="imgArchive" runat="server"></div></div>
                    <img id="imgContentImage" runat="server" alt="" onload="imgContentImage_Load" />
                    <div id="imgContentImageName" runat="server"></div>
                </div>
                <div id="fileManager" runat="server" visible="false">
                    <asp:Literal ID="Literal15" runat="server" Text="File" /> <asp:Label ID="lblFileName" runat="server" />
                    <asp:Literal ID="Literal16" runat="server" Text="Size" /> <asp:Label ID="lblSize" runat="server" />
                    <asp:Literal ID="Literal17" runat="server" Text="Created" /> <asp:Label ID="lblCreateDate" runat="server" />
                </div>
                <div id="videoManager" runat="server" visible="false">
                    <asp:Literal ID="Literal18" runat="server" Text="Video" />
                    <table><tr id="trContent" runat="server"><td id="tdContent" runat="server"></td></tr></table>
                </div>
                <asp:HiddenField ID="hfSelectedFile" runat="server" />
            </ContentTemplate></asp:UpdatePanel>
        </td>
    </tr></table>
    <asp:UpdatePanel ID="upCommand" runat="server"><ContentTemplate>
        <asp:HiddenField ID="hfCmd" runat="server" />
        <asp:HiddenField ID="hfValue" runat="server" />
        <asp:HiddenField ID="hfCurrentHash" runat="server" />
        <asp:HiddenField ID="hfCurrentFile" runat="server" />
        <asp:HiddenField ID="hfCurrentPath" runat="server" />
        <asp:HiddenField ID="hfClipboard" runat="server" />
        <asp:HiddenField ID="hfListFilesMode" runat="server" />
        <asp:HiddenField ID="hfImageChangeMode" runat="server" />
        <asp:HiddenField ID="hfReplaceFile" runat="server" />
        <asp:Button ID="btnCmd" runat="server" OnClick="pageCommands" style="display:none" />
        <div id="htmlResult1" runat="server" class="result"></div>
        <div id="htmlResult2" runat="server" class="result"></div>
        <asp:Literal ID="Literal19" runat="server" />
        <asp:Literal ID="Literal20" runat="server" />
        <asp:Literal ID="Literal21" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
</form>
</body>
</html>
