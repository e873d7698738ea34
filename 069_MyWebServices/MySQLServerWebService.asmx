<%@ WebService Language="C#" Class="MyWebServices.MySQLServerWebService" %>
