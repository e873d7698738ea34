<%@ WebService Language="C#" Class="MyWebServices.MyWSDataSetWs" %>
