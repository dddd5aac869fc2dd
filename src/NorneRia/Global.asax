<%@ Application Codebehind="Global.asax.cs" Inherits="NorneRia.Global" Language="C#" %>
