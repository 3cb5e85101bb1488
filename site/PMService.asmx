<%@ WebService Language="C#" Class="BRANODEX.EcoSyncModule.Web.PMService, Enterprise" %>
