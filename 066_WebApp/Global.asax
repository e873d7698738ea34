<%@ Application Inherits="WebApp.Global" %>
