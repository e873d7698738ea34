<%@ Application Inherits="MyApplication" %>
