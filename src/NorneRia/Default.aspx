<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/KCWebMgr.Master" Title="NorneRia" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>NorneRia</h2>
    <p>Key cabinet manager. Choose an entry of the menu.</p>
</asp:Content>
