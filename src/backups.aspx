<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.backups" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="adminmenu.ascx" TagName="adminmenu" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Backups</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
<form id="form1" runat="server">
    <uc:header ID="header1" runat="server" />
    <uc:adminmenu ID="adminmenu1" runat="server" />
    <h2>Backups</h2>
    <ul>
    <% foreach (string f in files) { %>
        <li><a href="backups/<%= f %>"><%= f %></a></li>
    <% } %>
    </ul>
    <h2>Page views</h2>
    <asp:Repeater ID="rptStat" runat="server">
        <HeaderTemplate><table><tr><th>Month</th><th>Views</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("dateperiod", "{0:yyyy-MM}") %></td><td><%# Eval("viewcount") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <h2>Pictures</h2>
    <asp:Button ID="btnDel" runat="server" Text="Delete unused pictures" OnClick="btnDel_Click" />
    <uc:footer ID="footer1" runat="server" />
</form>
</body>
</html>
