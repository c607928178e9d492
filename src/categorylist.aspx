<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.categorylist" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="adminmenu.ascx" TagName="adminmenu" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Categories</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
<form id="form1" runat="server">
    <uc:header ID="header1" runat="server" />
    <uc:adminmenu ID="adminmenu1" runat="server" />
    <h2>Categories</h2>
    <asp:Repeater ID="rptCats" runat="server">
        <HeaderTemplate><table><tr><th></th><th>Category</th><th>Products</th><th>Sequence</th><th></th></tr></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><input type="radio" name="chkcat" value="<%# Eval("CategoryId") %>" /></td>
                <td><%# Eval("Indentor") %></td>
                <td><%# Eval("ProductCount") %></td>
                <td><%# Eval("Sequence") %></td>
                <td><a href="addeditcategory.aspx?id=<%# Eval("CategoryId") %>">Edit</a></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    <uc:footer ID="footer1" runat="server" />
</form>
</body>
</html>
