<%@ Application Inherits="YourWebServices.Global" %>
