<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.addeditproduct" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="adminmenu.ascx" TagName="adminmenu" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Product</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <uc:header ID="header1" runat="server" />
    <uc:adminmenu ID="adminmenu1" runat="server" />
    <h2>Product</h2>
    <table>
        <tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" Columns="50" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter a name." /></td></tr>
        <tr><td>Description</td><td><asp:TextBox ID="txtDesc" runat="server" TextMode="MultiLine" Rows="6" Columns="50" /></td></tr>
        <tr><td>Admin comment</td><td><asp:TextBox ID="txtAdminComment" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
        <tr><td>Big icon</td><td><asp:Image ID="imgIconBig" runat="server" Visible="false" />
            <asp:CheckBox ID="chkDelIconBig" runat="server" Text="Delete" /><br />
            <input type="file" id="fileIconBig" runat="server" />
            <asp:CheckBox ID="chkAutoThumbnail" runat="server" Text="Make the small icon from it" /></td></tr>
        <tr><td>Small icon</td><td><asp:Image ID="imgIconSmall" runat="server" Visible="false" />
            <asp:CheckBox ID="chkDelIconSmall" runat="server" Text="Delete" /><br />
            <input type="file" id="fileIconSmall" runat="server" /></td></tr>
        <tr><td>Specs 1</td><td>Description <asp:TextBox ID="txtDesc1" runat="server" />
            <asp:CheckBox ID="chkDelSpecs1" runat="server" Text="Delete" /><br />
            <input type="file" id="fileSpecs1" runat="server" /></td></tr>
        <tr><td>Specs 2</td><td>Description <asp:TextBox ID="txtDesc2" runat="server" />
            <asp:CheckBox ID="chkDelSpecs2" runat="server" Text="Delete" /><br />
            <input type="file" id="fileSpecs2" runat="server" /></td></tr>
        <tr><td>Price</td><td><asp:TextBox ID="txtPrice" runat="server" />
            <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtPrice" Type="Double" MinimumValue="0" MaximumValue="999999999" ErrorMessage="The price is a number." /></td></tr>
        <tr><td>Special price</td><td><asp:TextBox ID="txtSpecialPrice" runat="server" />
            <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="txtSpecialPrice" Type="Double" MinimumValue="0" MaximumValue="999999999" ErrorMessage="The special price is a number." /></td></tr>
        <tr><td>Category</td><td><asp:DropDownList ID="ddlCats" runat="server" /></td></tr>
        <tr><td>Hotness</td><td><asp:TextBox ID="txtHotness" runat="server" Text="0" /></td></tr>
        <tr><td>On special</td><td><asp:CheckBox ID="chkOnSpecial" runat="server" /></td></tr>
    </table>
    <asp:Button ID="btnSubmit" runat="server" Text="Save" OnClick="btnSubmit_Click" />
    <uc:footer ID="footer1" runat="server" />
</form>
</body>
</html>
