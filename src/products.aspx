<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.products" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="menu.ascx" TagName="menu" TagPrefix="uc" %>
<%@ Register Src="prodnav.ascx" TagName="prodnav" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Products</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
    <uc:header ID="header1" runat="server" />
    <uc:menu ID="menu1" runat="server" />
    <uc:prodnav ID="prodnav1" runat="server" />
    <p><asp:Literal ID="ltrInfo" runat="server" /></p>
    <div><asp:Literal ID="ltrPager" runat="server" /></div>
    <asp:Repeater ID="rptProd" runat="server" OnItemDataBound="rptProd_ItemDataBound">
        <HeaderTemplate><table><tr></HeaderTemplate>
        <ItemTemplate>
            <td class="<%# GetCssClass(Eval("Hotness")) %>">
                <a href="productdetails.aspx?prodid=<%# Eval("ProductId") %>"><img src="productpic/<%# Eval("IconSmall") %>" alt="" /><br /><%# Eval("ProductName") %></a><br />
                <asp:Literal ID="ltrPrice" runat="server" />
            </td><asp:Literal ID="ltrNL" runat="server" />
        </ItemTemplate>
        <FooterTemplate></tr></table></FooterTemplate>
    </asp:Repeater>
    <div><asp:Literal ID="ltrPager2" runat="server" /></div>
    <uc:footer ID="footer1" runat="server" />
</body>
</html>
