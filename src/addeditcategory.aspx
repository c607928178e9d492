<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.addeditcategory" %>
<%@ Register Src="header.ascx" TagName="header" TagPrefix="uc" %>
<%@ Register Src="adminmenu.ascx" TagName="adminmenu" TagPrefix="uc" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head><title>Sunlight - Category</title><link rel="stylesheet" type="text/css" href="style.css" /></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <uc:header ID="header1" runat="server" />
    <uc:adminmenu ID="adminmenu1" runat="server" />
    <h2>Category</h2>
    <table>
        <tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter a name." /></td></tr>
        <tr><td>Description</td><td><asp:TextBox ID="txtDesc" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /></td></tr>
        <tr><td>Icon</td><td><asp:Image ID="imgIcon" runat="server" Visible="false" />
            <asp:CheckBox ID="chkDelIcon" runat="server" Text="Delete icon" /><br />
            <input type="file" id="fileIcon" runat="server" /></td></tr>
        <tr><td>Sequence</td><td><asp:TextBox ID="txtSeq" runat="server" Text="0" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtSeq" ErrorMessage="Please enter a sequence." />
            <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtSeq" Type="Integer" MinimumValue="-2147483648" MaximumValue="2147483647" ErrorMessage="The sequence is a whole number." /></td></tr>
        <tr><td>Parent</td><td><asp:DropDownList ID="ddlParent" runat="server" /></td></tr>
    </table>
    <asp:Button ID="btnSubmit" runat="server" Text="Save" OnClick="btnSubmit_Click" />
    <uc:footer ID="footer1" runat="server" />
</form>
</body>
</html>
