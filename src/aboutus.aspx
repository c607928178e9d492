<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.aboutus" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="menu.ascx" TagName="menu" TagPrefix="uc" %>
<%@ Register Src="prodnav.ascx" TagName="prodnav" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - About us</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
    <uc:header ID="header1" runat="server" />
    <uc:menu ID="menu1" runat="server" />
    <uc:prodnav ID="prodnav1" runat="server" />
    <h2>About us</h2>
    <p>Sunlight sells quality products at fair prices. Browse the catalogue, put what you like on your
    shopping list, and contact us for an offer.</p>
    <uc:footer ID="footer1" runat="server" />
</body>
</html>
