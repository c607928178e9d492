<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight._Default" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="menu.ascx" TagName="menu" TagPrefix="uc" %>
<%@ Register Src="prodnav.ascx" TagName="prodnav" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Home</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
    <uc:header ID="header1" runat="server" />
    <uc:menu ID="menu1" runat="server" />
    <uc:prodnav ID="prodnav1" runat="server" />
    <h2>Hot products</h2>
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
    <uc:footer ID="footer1" runat="server" />
</body>
</html>
