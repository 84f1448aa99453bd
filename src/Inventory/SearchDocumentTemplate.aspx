<%@ Page Language="C#" AutoEventWireup="true" Inherits="Inventory_SearchDocumentTemplate" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Search Document templates</title>
</head>
<body>
<form id="form1" runat="server">
    <h3>Search Document templates</h3>
    <p>Code or name: <asp:TextBox ID="txtSearch" runat="server" /> <input type="submit" value="Search" /></p>
    <table border="1" cellpadding="3" style="border-collapse: collapse;">
        <thead><tr><th>Code</th><th>Name</th><th>Document type</th><th>Status</th></tr></thead>
        <tbody><asp:Literal ID="ltResult" runat="server" /></tbody>
    </table>
</form>
</body>
</html>
