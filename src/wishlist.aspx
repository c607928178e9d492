<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.wishlist" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="menu.ascx" TagName="menu" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Shopping list</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
    <uc:header ID="header1" runat="server" />
    <uc:menu ID="menu1" runat="server" />
    <h2>Shopping list</h2>
    <p><asp:Literal ID="ltrDate" runat="server" /></p>
    <asp:Repeater ID="rptProduct" runat="server">
        <HeaderTemplate><table><tr><th>Product</th><th>Description</th><th>Price</th><th>Special price</th><th>Quantity</th><th>Total</th><th></th></tr></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><%# Eval("ProductName") %></td>
                <td><input type="text" id="description<%# Container.ItemIndex %>" value="<%# Server.HtmlEncode((string)Eval("Description")) %>" /></td>
                <td><input type="text" id="price<%# Container.ItemIndex %>" value="<%# Eval("Price") %>" size="8" /></td>
                <td><input type="text" id="specialprice<%# Container.ItemIndex %>" value="<%# Eval("SpecialPrice") %>" size="8" /></td>
                <td><input type="text" id="quantity<%# Container.ItemIndex %>" value="<%# Eval("Quantity") %>" size="4" /></td>
                <td class="total">$<%# string.Format("{0:###0.00}", processPrice(Eval("Price"), Eval("SpecialPrice"), Eval("Quantity"))) %></td>
                <td><a href="#" onclick="return update(<%# Container.ItemIndex %>);">Update</a>
                    <a href="#" onclick="return send('delindex=<%# Container.ItemIndex %>');">Remove</a></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <script type="text/javascript">
        function send(query) {
            var x = new XMLHttpRequest();
            x.open('GET', 'addtowishlist.aspx?' + query, false);
            x.send();
            location.reload();
            return false;
        }
        function update(i) {
            var query = 'updateindex=' + (i + 1);
            var fields = ['description', 'price', 'specialprice', 'quantity'];
            for (var f = 0; f < fields.length; f++)
                query += '&' + fields[f] + '=' + encodeURIComponent(document.getElementById(fields[f] + i).value);
            return send(query);
        }
    </script>
    <uc:footer ID="footer1" runat="server" />
</body>
</html>
