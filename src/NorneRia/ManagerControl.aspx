<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/KCWebMgr.Master" Title="NorneRia" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>No access</h2>
    <p>Your role does not allow this page. <a href="Login">Log in</a> with a user that has the right.</p>
</asp:Content>
