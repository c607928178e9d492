<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.messages" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="adminmenu.ascx" TagName="adminmenu" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Messages</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
<form id="form1" runat="server">
    <uc:header ID="header1" runat="server" />
    <uc:adminmenu ID="adminmenu1" runat="server" />
    <h2>Messages</h2>
    <asp:Repeater ID="rptMessages" runat="server">
        <HeaderTemplate><table><tr><th>Name</th><th>Email</th><th>Phone</th><th>Message</th><th>Posted</th><th></th></tr></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><%# Eval("contactname") %></td>
                <td><%# Eval("email") %></td>
                <td><%# Eval("phone") %></td>
                <td><%# Eval("messagecontent") %></td>
                <td><%# Eval("dateposted", "{0:yyyy-MM-dd HH:mm}") %></td>
                <td><a href="messages.aspx?delete=<%# Eval("messageid") %>" onclick="return confirm('Are you sure?');">Delete</a></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <div><asp:Literal ID="ltrPager" runat="server" /></div>
    <uc:footer ID="footer1" runat="server" />
</form>
</body>
</html>
