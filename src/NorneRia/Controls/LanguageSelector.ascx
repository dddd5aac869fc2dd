<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="LanguageSelector.ascx.cs" Inherits="NorneRia.Controls.LanguageSelector" %>
<asp:DropDownList ID="ddlLang" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLang_SelectedIndexChanged" />
