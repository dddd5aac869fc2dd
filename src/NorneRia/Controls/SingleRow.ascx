<%@ Control Language="C#" AutoEventWireup="true" Inherits="NorneRia.Controls.SingleRow" %>
<%@ Register Src="~/Controls/SingleSlot.ascx" TagPrefix="kc" TagName="SingleSlot" %>
<asp:Panel ID="Panel1" runat="server" CssClass="slotrow">
    <asp:Label ID="lblRowID" runat="server" />
    <kc:SingleSlot ID="slot1" runat="server" />
    <kc:SingleSlot ID="slot2" runat="server" />
    <kc:SingleSlot ID="slot3" runat="server" />
    <kc:SingleSlot ID="slot4" runat="server" />
    <kc:SingleSlot ID="slot5" runat="server" />
    <kc:SingleSlot ID="slot6" runat="server" />
    <kc:SingleSlot ID="slot7" runat="server" />
    <kc:SingleSlot ID="slot8" runat="server" />
    <kc:SingleSlot ID="slot9" runat="server" />
    <kc:SingleSlot ID="slot10" runat="server" />
    <kc:SingleSlot ID="slot11" runat="server" />
    <kc:SingleSlot ID="slot12" runat="server" />
</asp:Panel>
