<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebApp.MyWebForm" %>
<html>
<body>
  <form id="Form1" method="post" runat="server">
    <asp:DropDownList id="lstUsers" runat="server" DataTextField="UserName" AutoPostBack="true" />
    <select id="Select1" runat="server" multiple="true"></select>
    <asp:Button id="Button1" runat="server" Text="Paging" />
    <asp:DataGrid id="DataGrid1" runat="server" />
  </form>
</body>
</html>
