<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Students</title>
</head>
<body>
    <form id="StudentForm" runat="server">
        <p><asp:Label ID="ResultLabel" runat="server" /></p>
        <asp:TextBox ID="NameBox" runat="server" />
        <asp:Button ID="FindButton" runat="server" Text="Find" OnClick="FindButton_Click" />
    </form>
</body>
</html>
