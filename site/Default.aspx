<%@ Page Language="C#" Inherits="_Default" %>
<!DOCTYPE html>
<html>
<head><title>Rentara</title></head>
<body>
  <form id="form1" runat="server">
    <p>Application: <%= ApplicationInstance.GetType().FullName %></p>
    <p><a href="login/">Sign in</a></p>
    <p><a href="Users.aspx">Users</a></p>
  </form>
</body>
</html>
