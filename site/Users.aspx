<%@ Page Language="C#" Inherits="Rentara.Web.NBPage" %>
<!DOCTYPE html>
<html>
<head><title>Users</title></head>
<body>
  <form id="form1" runat="server">
    <p>Signed in as <%= CurrentUser == null ? "" : CurrentUser.LoginName %></p>
  </form>
</body>
</html>
