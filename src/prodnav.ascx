<%@ Control Language="C#" AutoEventWireup="true" Inherits="sunlight.prodnav" %>
<ul class="prodnav">
<% foreach (sunlight.model.Category c in categories) { %>
    <li <%= DisplayCssClass(c) %>><a href="products.aspx?catid=<%= c.CategoryId %>"><%= DisplayCategoryName(c) %></a></li>
<% } %>
</ul>
