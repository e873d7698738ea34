<%@ Application Inherits="Examples.Global" %>
