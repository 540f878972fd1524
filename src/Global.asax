<%@ Application Codebehind="Global.asax.cs" Inherits="ElectroMart.MvcApplication" Language="C#" %>
