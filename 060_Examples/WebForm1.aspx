<%@ Page Language="C#" AutoEventWireup="false" Inherits="Examples.WebForm1" %>
<html>
<body>
  <form id="Form1" method="post" runat="server">
    <asp:Label id="lbTitle" runat="server">Login</asp:Label><br />
    <asp:Label id="lbUser" runat="server">User</asp:Label>
    <asp:TextBox id="txtUser" runat="server" /><br />
    <asp:Label id="lbPWD" runat="server">Password</asp:Label>
    <asp:TextBox id="txtPWD" runat="server" TextMode="Password" /><br />
    <asp:Button id="cmdLogin" runat="server" Text="Login" />
    <asp:Label id="Label2" runat="server" />
  </form>
</body>
</html>
