<%@ Application Inherits="MyWebServices.Global" %>
