<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Reservation.aspx.cs" Inherits="NorneRia.Reservation" MasterPageFile="~/KCWebMgr.Master" Title="Reservations" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Button ID="btnHiddenView" runat="server" Style="display: none" />
    <asp:Button ID="btnHiddenEdit" runat="server" Style="display: none" />
    <asp:UpdatePanel ID="udpScheduler" runat="server">
        <ContentTemplate>
            <asp:Literal ID="LiteralResource0" runat="server" Text="Key conductor:" />
            <asp:DropDownList ID="cmbKeyConductor" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbKeyConductor_SelectedIndexChanged" />
            <asp:Literal ID="LiteralResource1" runat="server" Text="User:" />
            <asp:DropDownList ID="cmbUser" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbUser_SelectedIndexChanged" />
            <asp:Literal ID="LiteralResource2" runat="server" Text="Date:" />
            <asp:TextBox ID="txtDate" runat="server" AutoPostBack="true" OnTextChanged="txtDate_TextChanged" />
            <ajaxToolkit:CalendarExtender ID="txtDateExt" runat="server" TargetControlID="txtDate" Format="dd-MM-yyyy" />
            <DayPilot:DayPilotScheduler ID="dpsReservations" runat="server" EventClickHandling="PostBack" TimeRangeSelectedHandling="PostBack"
                OnEventClick="dpsReservations_EventClick" OnTimeRangeSelected="dpsReservations_TimeRangeSelected" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Panel ID="pnlDetails" runat="server" Style="background: #fff; padding: 12px;">
        <asp:Literal ID="LiteralResource4" runat="server" Text="Reservation" /><br />
        <asp:UpdatePanel ID="udpDetails" runat="server">
            <ContentTemplate>
                <asp:HiddenField ID="fldDetailsID" runat="server" />
                <asp:Literal ID="LiteralResource5" runat="server" Text="Key conductor:" />
                <asp:Label ID="lblDetailsKeyConductor" runat="server" /><br />
                <asp:Literal ID="LiteralResource6" runat="server" Text="User:" />
                <asp:Label ID="lblDetailsUser" runat="server" /><br />
                <asp:Literal ID="LiteralResource7" runat="server" Text="Key chain:" />
                <asp:Label ID="lblDetailsSolviRio" runat="server" /><br />
                <asp:Literal ID="LiteralResource8" runat="server" Text="Groups:" />
                <asp:Label ID="lblDetailsGroup" runat="server" /><br />
                <asp:Literal ID="LiteralResource9" runat="server" Text="From:" />
                <asp:Label ID="lblDetailsFrom" runat="server" /><br />
                <asp:Literal ID="LiteralResource10" runat="server" Text="To:" />
                <asp:Label ID="lblDetailsTo" runat="server" /><br />
                <asp:Literal ID="LiteralResource11" runat="server" Text="Status:" />
                <asp:Label ID="lblDetailsStatus" runat="server" /><br />
                <asp:Literal ID="LiteralResource12" runat="server" Text="Remarks:" />
                <asp:Label ID="lblDetailsRemarks" runat="server" /><br />
                <asp:Button ID="btnDetailsOK" runat="server" Text="OK" OnClick="btnDetailsOK_Click" />
                <asp:Button ID="btnDetailsEdit" runat="server" Text="Edit" OnClick="btnDetailsEdit_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="pnlDetails_ModalPopupExtender" runat="server" TargetControlID="btnHiddenView" PopupControlID="pnlDetails" />
    <asp:Panel ID="pnlEdit" runat="server" Style="background: #fff; padding: 12px;">
        <asp:Literal ID="LiteralResource13" runat="server" Text="Edit reservation" /><br />
        <asp:UpdatePanel ID="udpEditor" runat="server">
            <ContentTemplate>
                <asp:HiddenField ID="fldEditID" runat="server" />
                <asp:Label ID="lblEditError" runat="server" ForeColor="Red" Visible="false" /><br />
                <asp:Literal ID="LiteralResource14" runat="server" Text="Key conductor:" />
                <asp:DropDownList ID="cmbEditKeyConductor" runat="server" /><br />
                <asp:Literal ID="LiteralResource15" runat="server" Text="User:" />
                <asp:DropDownList ID="cmbEditUser" runat="server" /><br />
                <asp:Literal ID="LiteralResource16" runat="server" Text="Key chain:" />
                <asp:DropDownList ID="cmbEditSolviRio" runat="server" /><br />
                <asp:Literal ID="LiteralResource17" runat="server" Text="From" />
                <asp:Literal ID="LiteralResource19" runat="server" Text="(date, hour):" />
                <asp:TextBox ID="txtEditDateStart" runat="server" />
                <ajaxToolkit:CalendarExtender ID="txtEditDateStart_CalendarExtender" runat="server" TargetControlID="txtEditDateStart" Format="dd-MM-yyyy" />
                <asp:DropDownList ID="cmbEditTimeStart" runat="server" /><br />
                <asp:Literal ID="LiteralResource20" runat="server" Text="To (date, hour):" />
                <asp:TextBox ID="txtEditDateEnd" runat="server" />
                <ajaxToolkit:CalendarExtender ID="txtEditDateEnd_CalendarExtender" runat="server" TargetControlID="txtEditDateEnd" Format="dd-MM-yyyy" />
                <asp:DropDownList ID="cmbEditTimeEnd" runat="server" /><br />
                <asp:Literal ID="LiteralResource21" runat="server" Text="Remarks" />
                <asp:Literal ID="LiteralResource22" runat="server" Text=":" />
                <asp:TextBox ID="txtEditRemarks" runat="server" /><br />
                <asp:Button ID="btnEditSave" runat="server" Text="Save" OnClick="btnEditSave_Click" />
                <asp:Button ID="btnEditCancel" runat="server" Text="Cancel" OnClick="btnEditCancel_Click" />
                <asp:Button ID="btnEditDelete" runat="server" Text="Delete" OnClick="btnEditDelete_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="pnlEdit_ModalPopupExtender" runat="server" TargetControlID="btnHiddenEdit" PopupControlID="pnlEdit" />
</asp:Content>
