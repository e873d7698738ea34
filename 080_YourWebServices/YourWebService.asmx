<%@ WebService Language="C#" Class="YourWebServices.YourWebService" %>
