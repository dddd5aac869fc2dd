<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/KCWebMgr.Master" CodeBehind="RegistrationManager.aspx.cs" Inherits="NorneRia.RegistrationManager" Title="Registration manager" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="resUnsavedChanges" runat="server" Text="There are unsaved changes." Style="display: none" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:MultiView ID="mvPanels" runat="server">
                <asp:View ID="pnlSelectUser" runat="server">
                    <asp:Literal ID="LiteralResource0" runat="server" Text="User: " />
                    <asp:TextBox ID="txtUsername" runat="server" />
                    <asp:ListBox ID="lstUsers" runat="server" Visible="false" />
                    <asp:Button ID="btnUserOK" runat="server" Text="OK" OnClick="btnUserOK_Click" />
                </asp:View>
                <asp:View ID="pnlRegMgr" runat="server">
                    <asp:HiddenField ID="hdnKeyConductorID" runat="server" />
                    <asp:Label ID="lblKeyConductorName" runat="server" />
                    <asp:HiddenField ID="hdnUserID" runat="server" />
                    <asp:Label ID="lblUsername" runat="server" />
                    <asp:Button ID="btnSwitchUser" runat="server" Text="Switch user" OnClick="btnSwitchUser_Click" /><br />
                    <asp:TextBox ID="txtSolviRioSearch" runat="server" />
                    <asp:Button ID="btnSolviRioSearchAndTransfer" runat="server" Text="Search / transfer" OnClick="btnSolviRioSearchAndTransfer_Click" /><br />
                    <asp:ListBox ID="lstKeyCopsLeft" runat="server" SelectionMode="Multiple" Rows="10" />
                    <asp:Button ID="btnPickSolviRio" runat="server" Text="Pick key copy &gt;" OnClick="btnPickSolviRio_Click" />
                    <asp:Button ID="btnReturnSolviRio" runat="server" Text="&lt; Return key copy" OnClick="btnReturnSolviRio_Click" />
                    <asp:Button ID="btnShowInfo" runat="server" Text="Info" OnClick="btnShowInfo_Click" />
                    <asp:ListBox ID="lstKeyCopsRight" runat="server" SelectionMode="Multiple" Rows="10" /><br />
                    <asp:DropDownList ID="ddlFilter" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFilter_SelectedIndexChanged">
                        <asp:ListItem Value="0" Text="All key copies" />
                        <asp:ListItem Value="1" Text="Available" />
                        <asp:ListItem Value="4" Text="Picked" />
                        <asp:ListItem Value="5" Text="Returned" />
                    </asp:DropDownList>
                    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
                    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
                </asp:View>
                <asp:View ID="pnlReport" runat="server">
                    <div class="center">
                        <h3><asp:Literal ID="LiteralResource1" runat="server" Text="Key copy transaction report" /></h3>
                        <asp:Literal ID="LiteralResource2" runat="server" Text="Date: " /><asp:Label ID="lblReportDateTime" runat="server" /><br />
                        <asp:Literal ID="LiteralResource3" runat="server" Text="Key conductor: " /><asp:Label ID="lblReportKeyConductor" runat="server" /><br />
                        <asp:Literal ID="LiteralResource4" runat="server" Text="User: " /><asp:Label ID="lblReportUser" runat="server" /><br />
                        <asp:Label ID="lblReportKeysPicked" runat="server" Text="Key copies picked: " /><asp:Label ID="lblReportKeysPickedTotal" runat="server" />
                        <asp:BulletedList ID="lstReportKeysPicked" runat="server" />
                        <asp:Label ID="lblReportKeysReturned" runat="server" Text="Key copies returned: " /><asp:Label ID="lblReportKeysReturnedTotal" runat="server" />
                        <asp:BulletedList ID="lstReportKeysReturned" runat="server" />
                        <asp:Literal ID="LiteralResource20" runat="server" Text="Signature: ____________" />
                    </div>
                    <asp:Button ID="btnReportOK" runat="server" Text="OK" OnClick="btnReportOK_Click" />
                    <asp:Literal ID="LiteralResource5" runat="server" Text=" " />
                    <asp:HiddenField ID="hdnReportAutoPrint" runat="server" />
                </asp:View>
            </asp:MultiView>

            <asp:Button ID="btnPopupMessage" runat="server" Style="display: none" />
            <asp:Panel ID="pnlMessage" runat="server">
                <asp:Label ID="lblMessage" runat="server" />
                <asp:Button ID="btnPopupOK" runat="server" Text="OK" OnClick="btnPopupOK_Click" />
            </asp:Panel>
            <ajaxToolkit:ModalPopupExtender ID="pnlMessage_ModalPopupExtender" runat="server" TargetControlID="btnPopupMessage" PopupControlID="pnlMessage" />

            <asp:Button ID="btnPopupInfo" runat="server" Style="display: none" />
            <asp:Panel ID="pnlShowInfo" runat="server">
                <asp:Literal ID="LiteralResource6" runat="server" Text="Key copy" /><br />
                <asp:Literal ID="LiteralResource7" runat="server" Text="Barcode: " /><asp:Label ID="lblInfoBarcode" runat="server" /><br />
                <asp:Literal ID="LiteralResource8" runat="server" Text="Label: " /><asp:Label ID="lblInfoLabel" runat="server" /><br />
                <asp:Literal ID="LiteralResource9" runat="server" Text="Description: " /><asp:Label ID="lblInfoDescription" runat="server" /><br />
                <asp:Literal ID="LiteralResource10" runat="server" Text="Groups: " /><asp:Label ID="lblInfoGroups" runat="server" /><br />
                <asp:Literal ID="LiteralResource11" runat="server" Text="Key conductors: " /><asp:Label ID="lblInfoKeyConductors" runat="server" /><br />
                <asp:Literal ID="LiteralResource12" runat="server" Text="Status: " /><asp:Label ID="lblInfoStatus" runat="server" /><br />
                <asp:Button ID="btnShowInfoOK" runat="server" Text="OK" OnClick="btnShowInfoOK_Click" />
            </asp:Panel>
            <ajaxToolkit:ModalPopupExtender ID="pnlShowInfo_ModalPopupExtender" runat="server" TargetControlID="btnPopupInfo" PopupControlID="pnlShowInfo" />

            <asp:Button ID="btnPopupHandOver" runat="server" Style="display: none" />
            <asp:Panel ID="pnlHandOver" runat="server">
                <asp:Panel ID="pnlHandOverDisabled" runat="server">
                    <asp:Literal ID="LiteralResource13" runat="server" Text="This key copy is held by another user; hand-over is disabled on this key conductor." />
                    <asp:Button ID="btnHandOverDisabledReturn" runat="server" Text="OK" OnClick="btnHandOverDisabledReturn_Click" />
                </asp:Panel>
                <asp:Panel ID="pnlHandOverConfirm" runat="server">
                    <asp:Literal ID="LiteralResource14" runat="server" Text="Hand-over" /><br />
                    <asp:Literal ID="LiteralResource15" runat="server" Text="Return this key copy for its user?" /><br />
                    <asp:Literal ID="LiteralResource16" runat="server" Text="Key copy: " /><asp:Label ID="lblHandOverSolviRio" runat="server" /><br />
                    <asp:Literal ID="LiteralResource17" runat="server" Text="Held by: " /><asp:Label ID="lblHandOverOriginalUser" runat="server" /><br />
                    <asp:Literal ID="LiteralResource18" runat="server" Text="Returned by: " /><asp:Label ID="lblHandOverReturnUser" runat="server" /><br />
                    <asp:Literal ID="LiteralResource19" runat="server" Text=" " />
                    <asp:Button ID="btnHandOverConfirm" runat="server" Text="Confirm" OnClick="btnHandOverConfirm_Click" />
                    <asp:Button ID="btnHandOverCancel" runat="server" Text="Cancel" OnClick="btnHandOverCancel_Click" />
                    <asp:HiddenField ID="hdnHandOverSolviRioID" runat="server" />
                </asp:Panel>
            </asp:Panel>
            <ajaxToolkit:ModalPopupExtender ID="pnlHandOver_ModalPopupExtender" runat="server" TargetControlID="btnPopupHandOver" PopupControlID="pnlHandOver" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
