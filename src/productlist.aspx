<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.productlist" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="adminmenu.ascx" TagName="adminmenu" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Products</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
<form id="form1" runat="server">
    <uc:header ID="header1" runat="server" />
    <uc:adminmenu ID="adminmenu1" runat="server" />
    <h2>Products</h2>
    Category <asp:DropDownList ID="ddlCats" runat="server" />
    Name <asp:TextBox ID="txtName" runat="server" />
    <asp:Button ID="btnGo" runat="server" Text="Go" OnClick="btnGo_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    <div><asp:Literal ID="ltrPager" runat="server" /></div>
    <asp:Repeater ID="rptProducts" runat="server">
        <HeaderTemplate><table><tr><th></th><th></th><th>Name</th><th>Category</th><th>Price</th><th></th></tr></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><input type="checkbox" name="chkprod" value="<%# Eval("ProductId") %>" /></td>
                <td><img src="productpic/<%# Eval("IconSmall") %>" alt="" width="50" /></td>
                <td><%# Eval("ProductName") %></td>
                <td><%# Eval("CategoryName") %></td>
                <td><%# Eval("Price", "{0:###0.00}") %></td>
                <td><a href="addeditproduct.aspx?id=<%# Eval("ProductId") %>">Edit</a></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <div><asp:Literal ID="ltrPager2" runat="server" /></div>
    Move the ticked products to <asp:DropDownList ID="ddlMoveToCats" runat="server" />
    <asp:Button ID="btnMove" runat="server" Text="Move" OnClick="btnMove_Click" />
    <uc:footer ID="footer1" runat="server" />
</form>
</body>
</html>
