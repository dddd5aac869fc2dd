<%@ Control Language="C#" AutoEventWireup="true" Inherits="NorneRia.Controls.SingleSlot" %>
<asp:Panel ID="pnlSlot" runat="server" CssClass="slot">
    <asp:CheckBox ID="chkSlot" runat="server" />
    <asp:Label ID="lblLabel" runat="server" />
    <asp:Label ID="lblStatus" runat="server" CssClass="slotstatus" />
</asp:Panel>
