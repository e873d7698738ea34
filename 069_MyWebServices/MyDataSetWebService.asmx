<%@ WebService Language="C#" Class="MyWebServices.MyDataSetWebService" %>
