<%@ Control Language="C#" AutoEventWireup="true" Inherits="NorneRia.Controls.MenuItem" %>
<asp:Panel ID="pnlMenu" runat="server" CssClass="menuitem">
    <asp:ImageButton ID="imgMenu" runat="server" OnClick="imgMenu_Click" />
    <asp:LinkButton ID="lnkMenu" runat="server" OnClick="lnkMenu_Click" />
    <asp:Panel ID="pnlSubItems" runat="server" />
</asp:Panel>
