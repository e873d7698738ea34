<%@ Application Inherits="MyWebService.Global" %>
