<%@ WebService Language="C#" Class="MyWebService.MyService" %>
