<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Registrations.aspx.cs" Inherits="NorneRia.Reporting.Registrations" MasterPageFile="~/KCWebMgr.Master" Title="Registrations" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Registrations</h2>
    From <asp:TextBox ID="txtDateFrom" runat="server" AutoPostBack="true" />
    to <asp:TextBox ID="txtDateTo" runat="server" AutoPostBack="true" />
    Key conductor
    <asp:DropDownList ID="ddlKeyConductor" runat="server" AutoPostBack="true" AppendDataBoundItems="true"
        DataSourceID="dsKeyConductors" DataTextField="Name" DataValueField="ID">
        <asp:ListItem Value="0" Text="All" />
    </asp:DropDownList>
    <asp:Button ID="btnEditSolviRioList" runat="server" OnClick="btnEditSolviRioList_Click" />
    <asp:Button ID="btnEditUserList" runat="server" OnClick="btnEditUserList_Click" />
    Rows
    <asp:DropDownList ID="ddlGridPageSize" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGridPageSize_SelectedIndexChanged">
        <asp:ListItem Value="15" /><asp:ListItem Value="30" /><asp:ListItem Value="50" /><asp:ListItem Value="100" />
    </asp:DropDownList>
    <asp:Button ID="btnExport" runat="server" Text="Export to Excel" OnClick="btnExport_Click" />
    <asp:Panel ID="pnlKeyCops" runat="server" BackColor="White">
        <asp:CheckBoxList ID="chkLstKeyCops" runat="server" DataSourceID="dsKeyCops" DataTextField="KeyLabel" DataValueField="ID" />
        <asp:Button ID="pnlKeyCopsOK" runat="server" Text="OK" OnClick="pnlKeyCopsOK_Click" />
        <asp:Button ID="pnlKeyCopsCancel" runat="server" Text="Cancel" OnClick="pnlKeyCopsCancel_Click" />
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="pnlKeyCops_ModalPopupExtender" runat="server" PopupControlID="pnlKeyCops" />
    <asp:Panel ID="pnlUsers" runat="server" BackColor="White">
        <asp:CheckBoxList ID="chkLstUsers" runat="server" DataSourceID="dsUsers" DataTextField="Username" DataValueField="ID" />
        <asp:Button ID="pnlUsersOK" runat="server" Text="OK" OnClick="pnlUsersOK_Click" />
        <asp:Button ID="pnlUsersCancel" runat="server" Text="Cancel" OnClick="pnlUsersCancel_Click" />
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="pnlUsers_ModalPopupExtender" runat="server" PopupControlID="pnlUsers" />
    <asp:SqlDataSource ID="dsKeyConductors" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT ID, Name FROM KeyConductor ORDER BY Name" />
    <asp:SqlDataSource ID="dsKeyCops" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT ID, KeyLabel FROM KeyChain ORDER BY KeyLabel" />
    <asp:SqlDataSource ID="dsUsers" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT ID, Username FROM [User] ORDER BY Username" />
    <asp:SqlDataSource ID="dsSolviRioRegistrations" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" OnSelecting="dsSolviRioRegistrations_Selecting"
        SelectCommand="SELECT DbServerDateTime, KeyConductorName, KeyLabel, OfficerName, KCEventType, LogMessage FROM UserSolviRioTransfer
            WHERE (@KeyConductorID = 0 OR KeyConductorID = @KeyConductorID)">
        <SelectParameters>
            <asp:ControlParameter Name="KeyConductorID" ControlID="ddlKeyConductor" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="dsSolviRioRegistrations" AutoGenerateColumns="false" AllowPaging="true"
        OnRowDataBound="GridView1_RowDataBound">
        <Columns>
            <asp:BoundField DataField="DbServerDateTime" HeaderText="Date" />
            <asp:BoundField DataField="KeyConductorName" HeaderText="Key conductor" />
            <asp:BoundField DataField="KeyLabel" HeaderText="Key chain" />
            <asp:BoundField DataField="OfficerName" HeaderText="User" />
            <asp:BoundField DataField="KCEventType" HeaderText="Event" />
            <asp:BoundField DataField="LogMessage" HeaderText="Message" />
        </Columns>
    </asp:GridView>
    <asp:Label ID="lblSQL" runat="server" Visible="false" />
</asp:Content>
