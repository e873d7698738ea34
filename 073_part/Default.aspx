<%@ Page Language="C#" %>
<html>
<body>Current time: <%= ((MyApplication)Context.ApplicationInstance).CurrentTime() %></body>
</html>
