<%@ Page Language="C#" %>
<%@ Register TagPrefix="dv" Namespace="Dorbevel" Assembly="086_Dorbevel" %>
<html>
<body>
  <form id="Form1" runat="server">
    <dv:ViewSource id="Source" runat="server" SourceFile="Default.aspx" />
  </form>
</body>
</html>
