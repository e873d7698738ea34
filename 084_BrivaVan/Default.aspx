<%@ Page Language="C#" %>
<%@ Register TagPrefix="bv" Namespace="BrivaVan" Assembly="BrivaVan" %>
<html>
<body>
  <bv:RatingMeter id="Rating" runat="server" Score="14" Votes="4" />
</body>
</html>
