<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.delivery" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="menu.ascx" TagName="menu" TagPrefix="uc" %>
<%@ Register Src="prodnav.ascx" TagName="prodnav" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Delivery</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
    <uc:header ID="header1" runat="server" />
    <uc:menu ID="menu1" runat="server" />
    <uc:prodnav ID="prodnav1" runat="server" />
    <h2>Delivery</h2>
    <p>We deliver within five working days of your order. Contact us for delivery costs to your area.</p>
    <uc:footer ID="footer1" runat="server" />
</body>
</html>
