<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EventLog.aspx.cs" Inherits="NorneRia.Reporting.EventLog" MasterPageFile="~/KCWebMgr.Master" Title="Event log" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Event log</h2>
    From <asp:TextBox ID="txtDateFrom" runat="server" AutoPostBack="true" />
    to <asp:TextBox ID="txtDateTo" runat="server" AutoPostBack="true" />
    Key conductor
    <asp:DropDownList ID="ddlKeyConductor" runat="server" AutoPostBack="true" AppendDataBoundItems="true"
        DataSourceID="dsKeyConductors" DataTextField="Name" DataValueField="ID">
        <asp:ListItem Value="0" Text="All" />
    </asp:DropDownList>
    Alert level
    <asp:DropDownList ID="ddlAlertLevel" runat="server" AutoPostBack="true">
        <asp:ListItem Value="-1" Text="All" />
        <asp:ListItem Value="1" Text="Warning" />
        <asp:ListItem Value="2" Text="Error" />
    </asp:DropDownList>
    Rows
    <asp:DropDownList ID="ddlGridPageSize" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGridPageSize_SelectedIndexChanged">
        <asp:ListItem Value="15" /><asp:ListItem Value="30" /><asp:ListItem Value="50" /><asp:ListItem Value="100" />
    </asp:DropDownList>
    <asp:Button ID="btnExport" runat="server" Text="Export to Excel" OnClick="btnExport_Click" />
    <asp:SqlDataSource ID="dsKeyConductors" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT ID, Name FROM KeyConductor ORDER BY Name" />
    <asp:SqlDataSource ID="dsEventLog" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" OnSelecting="dsEventLog_Selecting"
        SelectCommand="SELECT EventDateTime, KeyConductorName, OfficerName, KCEventType, LogMessage FROM vwEventLog
            WHERE (@KeyConductorID = 0 OR KeyConductorID = @KeyConductorID) AND (@AlertLevel &lt; 0 OR AlertLevel = @AlertLevel) [xxMasterWhereClauseReplacementxx]
            ORDER BY EventDateTime DESC">
        <SelectParameters>
            <asp:ControlParameter Name="KeyConductorID" ControlID="ddlKeyConductor" PropertyName="SelectedValue" Type="Int32" />
            <asp:ControlParameter Name="AlertLevel" ControlID="ddlAlertLevel" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="dsEventLog" AutoGenerateColumns="false" AllowPaging="true"
        OnRowDataBound="GridView1_RowDataBound">
        <Columns>
            <asp:BoundField DataField="EventDateTime" HeaderText="Date" />
            <asp:BoundField DataField="KeyConductorName" HeaderText="Key conductor" />
            <asp:BoundField DataField="OfficerName" HeaderText="User" />
            <asp:BoundField DataField="KCEventType" HeaderText="Event" />
            <asp:BoundField DataField="LogMessage" HeaderText="Message" />
        </Columns>
    </asp:GridView>
    <asp:Label ID="lblSQL" runat="server" Visible="false" />
</asp:Content>
