<%@ Application Codebehind="Global.asax.cs" Inherits="Albelio.Web.MvcApplication" Language="C#" %>
