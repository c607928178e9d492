<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.privacypolicy" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="menu.ascx" TagName="menu" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Privacy policy</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
    <uc:header ID="header1" runat="server" />
    <uc:menu ID="menu1" runat="server" />
    <h2>Privacy policy</h2>
    <p>We keep the details that you send us through the contact form only to answer you, and we pass
    them on to nobody. The site keeps your shopping list in your session only.</p>
    <uc:footer ID="footer1" runat="server" />
</body>
</html>
