<%@ Control Language="C#" AutoEventWireup="true" Inherits="sunlight.menu" %>
<div class="menu">
    <a href="default.aspx">Home</a> |
    <a href="products.aspx">Products</a> |
    <a href="aboutus.aspx">About us</a> |
    <a href="contactus.aspx">Contact us</a> |
    <a id="lnkShoppingList" runat="server" href="wishlist.aspx" EnableViewState="false">Shopping List</a>
    &nbsp;&nbsp;
    <input type="text" id="kw" onkeydown="if (event.keyCode == 13) { location = 'products.aspx?kw=' + encodeURIComponent(this.value); return false; }" />
    <input type="button" value="Search" onclick="location = 'products.aspx?kw=' + encodeURIComponent(document.getElementById('kw').value);" />
</div>
