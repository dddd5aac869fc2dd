<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Status.aspx.cs" Inherits="NorneRia.Status" MasterPageFile="~/KCWebMgr.Master" Title="Status" %>
<%@ Register Src="~/Controls/SingleRow.ascx" TagPrefix="kc" TagName="SingleRow" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Button ID="btnHiddenDetails" runat="server" Style="display: none" />
    <asp:UpdatePanel ID="udpStatus" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlFilter" runat="server" DefaultButton="btnSearch">
                <asp:Literal ID="LiteralResource1" runat="server" Text="Key conductor:" />
                <asp:DropDownList ID="cmbKeyConductor" runat="server" AutoPostBack="true" />
                <asp:Literal ID="LiteralResource2" runat="server" Text="Search:" />
                <asp:TextBox ID="txtSearch" runat="server" />
                <ajaxToolkit:TextBoxWatermarkExtender ID="txtSearch_TextBoxWatermarkExtender" runat="server" TargetControlID="txtSearch" WatermarkText="Barcode, label or description" />
                <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
                <asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" />
                <asp:CheckBox ID="chkAutoReload" runat="server" Text="Auto reload" AutoPostBack="true" OnCheckedChanged="chkAutoReload_CheckedChanged" />
                <asp:Timer ID="timAutoReload" runat="server" Interval="10000" Enabled="false" OnTick="timAutoReload_Tick" />
                <asp:Button ID="btnShowInfo" runat="server" Text="Details" OnClick="btnShowInfo_Click" />
            </asp:Panel>
            <asp:Panel ID="pnlOutOfDateWarning" runat="server" Visible="false">
                <asp:Literal ID="LiteralResource0" runat="server" Text="The key conductor has not reported its status since:" />
                <asp:Label ID="lblOutOfDate" runat="server" />
            </asp:Panel>
            <asp:Literal ID="LiteralResource7" runat="server" Text="Tick slots and press Details to see them or release them." />
            <kc:SingleRow ID="SingleRow1" runat="server" />
            <kc:SingleRow ID="SingleRow2" runat="server" />
            <kc:SingleRow ID="SingleRow3" runat="server" />
            <kc:SingleRow ID="SingleRow4" runat="server" />
            <kc:SingleRow ID="SingleRow5" runat="server" />
            <kc:SingleRow ID="SingleRow6" runat="server" />
            <kc:SingleRow ID="SingleRow7" runat="server" />
            <kc:SingleRow ID="SingleRow8" runat="server" />
            <kc:SingleRow ID="SingleRow9" runat="server" />
            <kc:SingleRow ID="SingleRow10" runat="server" />
            <kc:SingleRow ID="SingleRow11" runat="server" />
            <kc:SingleRow ID="SingleRow12" runat="server" />
            <kc:SingleRow ID="SingleRow13" runat="server" />
            <kc:SingleRow ID="SingleRow14" runat="server" />
            <kc:SingleRow ID="SingleRow15" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Panel ID="pnlSlotDetails" runat="server" Style="background: #fff; padding: 12px;">
        <asp:UpdatePanel ID="updDetails" runat="server">
            <ContentTemplate>
                <asp:Literal ID="LiteralResource3" runat="server" Text="Position:" />
                <asp:Label ID="lblDetailsPosition" runat="server" /><br />
                <asp:Literal ID="LiteralResource4" runat="server" Text="Status:" />
                <asp:Label ID="lblDetailsStatus" runat="server" /><br />
                <asp:Literal ID="LiteralResource5" runat="server" Text="Label:" />
                <asp:Label ID="lblDetailsLabel" runat="server" /><br />
                <asp:Literal ID="LiteralResource6" runat="server" Text="Description:" />
                <asp:Label ID="lblDetailsDesc" runat="server" /><br />
                <asp:Label ID="lblCurrentLocation" runat="server" /><br />
                <asp:Literal ID="LiteralResource8" runat="server" Text="Reservation:" />
                <asp:Label ID="lblDetailsReservation" runat="server" /><br />
                <asp:Label ID="lblRemoteRelease" runat="server" Text="Remote release" Visible="false" />
                <asp:Panel ID="pnlRemoteRelease" runat="server" Visible="false">
                    <asp:Literal ID="LiteralResource9" runat="server" Text="User:" />
                    <asp:DropDownList ID="ddlRemoteReleaseUser" runat="server" />
                    <asp:Literal ID="LiteralResource10" runat="server" Text="Reason:" />
                    <asp:RadioButtonList ID="optRemoteReleaseReason" runat="server">
                        <asp:ListItem Value="1" Text="Emergency" Selected="True" />
                        <asp:ListItem Value="2" Text="Maintenance" />
                        <asp:ListItem Value="3" Text="Other" />
                    </asp:RadioButtonList>
                    <asp:Button ID="btnRemoteRelease" runat="server" Text="Remote release" OnClick="btnRemoteRelease_Click" />
                </asp:Panel>
                <asp:HiddenField ID="hdnSolviRioID" runat="server" />
                <asp:Button ID="btnDetailsClose" runat="server" Text="Close" OnClick="btnDetailsClose_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="pnlSlotDetails_ModalPopupExtender" runat="server" TargetControlID="btnHiddenDetails" PopupControlID="pnlSlotDetails" />
</asp:Content>
