<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.admin" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="menu.ascx" TagName="menu" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Admin</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
<form id="form1" runat="server">
    <uc:header ID="header1" runat="server" />
    <uc:menu ID="menu1" runat="server" />
    <h2>Admin sign-in</h2>
    Password: <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
    <asp:Button ID="btnLogin" runat="server" Text="Sign in" OnClick="btnLogin_Click" />
    <uc:footer ID="footer1" runat="server" />
</form>
</body>
</html>
