<%@ Page Language="C#" Inherits="Rentara.Web.NBPage" %>
<%@ Register TagPrefix="rentara" Namespace="Rentara.Web.Controls" Assembly="Enterprise" %>
<script runat="server">
    // The user to administer: Users.aspx?userId=N (the links of the search result).
    protected void Page_Init(object sender, EventArgs e)
    {
        string userId = Request.QueryString["userId"];
        userAdministration.Visible = userGroups.Visible = !string.IsNullOrEmpty(userId);
        userAdministration.UserId = userGroups.UserId = userId;
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Users</title></head>
<body>
  <form id="form1" runat="server">
    <p>Signed in as <%= CurrentUser == null ? "" : CurrentUser.LoginName %></p>
    <rentara:UserSearch ID="userSearch" runat="server" UserProfileURL="Users.aspx"
        ResultPanelUserProperties="DisplayName,FirstName,LastName,LoginName" />
    <rentara:UserAdministration ID="userAdministration" runat="server" ThrowOnNonUniqueLoginName="true" />
    <rentara:UserUserGroupAdministration ID="userGroups" runat="server" RootUserGroupId="0" EditMode="true" />
  </form>
</body>
</html>
