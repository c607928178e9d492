<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.contactus" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="menu.ascx" TagName="menu" TagPrefix="uc" %>
<%@ Register Src="prodnav.ascx" TagName="prodnav" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Contact us</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
<form id="form1" runat="server">
    <uc:header ID="header1" runat="server" />
    <uc:menu ID="menu1" runat="server" />
    <uc:prodnav ID="prodnav1" runat="server" />
    <h2>Contact us</h2>
    <table>
        <tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter your name." /></td></tr>
        <tr><td>Email</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
        <tr><td>Phone</td><td><asp:TextBox ID="txtPhone" runat="server" /></td></tr>
        <tr><td>Message</td><td><asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" Rows="6" Columns="50" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtMessage" ErrorMessage="Please enter a message." /></td></tr>
    </table>
    <asp:Button ID="btnSend" runat="server" Text="Send" OnClick="btnSend_Click" />
    <uc:footer ID="footer1" runat="server" />
</form>
</body>
</html>
