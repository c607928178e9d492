<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.productdetails" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="menu.ascx" TagName="menu" TagPrefix="uc" %>
<%@ Register Src="prodnav.ascx" TagName="prodnav" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Product</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
    <uc:header ID="header1" runat="server" />
    <uc:menu ID="menu1" runat="server" />
    <uc:prodnav ID="prodnav1" runat="server" />
    <p><asp:HyperLink ID="lnkGoCategory" runat="server" /> <a id="lnkAdminEdit" runat="server" visible="false">Edit</a></p>
    <h2><%= p.ProductName %></h2>
    <img src="productpic/<%= p.IconBig %>" alt="" />
    <p class="price"><%= GetPriceLiteral(p.Price, p.SpecialPrice) %></p>
    <p><a href="#" onclick="var x = new XMLHttpRequest(); x.open('GET', 'addtowishlist.aspx?id=<%= p.ProductId %>', false); x.send(); alert('Added. Your shopping list has ' + x.responseText + ' item(s).'); return false;">Add to shopping list</a></p>
    <p><%= p.Description %></p>
    <p class="admincomment"><%= p.AdminComment %></p>
    <div><asp:Literal ID="ltrSpecs1" runat="server" /></div>
    <div><asp:Literal ID="ltrSpecs2" runat="server" /></div>
    <uc:footer ID="footer1" runat="server" />
</body>
</html>
