<%@ WebService Language="C#" Class="MyWebServices.MyWebService" %>
