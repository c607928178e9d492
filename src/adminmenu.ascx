<%@ Control Language="C#" AutoEventWireup="true" Inherits="sunlight.adminmenu" %>
<div class="menu">
    <a href="categorylist.aspx">Categories</a> |
    <a href="addeditcategory.aspx">Add category</a> |
    <a href="productlist.aspx">Products</a> |
    <a href="addeditproduct.aspx">Add product</a> |
    <a href="messages.aspx">Messages</a> |
    <a href="backups.aspx">Backups</a>
</div>
