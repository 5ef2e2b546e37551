<%@ Application Codebehind="Global.asax.cs" Inherits="PelbeRex.AdminApi.Server.WebApiApplication" Language="C#" %>
