<%@ Page Language="C#" %>
<html>
<body>Path: <%= Server.HtmlEncode(Request.Path) %></body>
</html>
