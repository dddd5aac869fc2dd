<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Report_CurrentRegistrations.aspx.cs" Inherits="NorneRia.Reporting.Report_CurrentRegistrations" MasterPageFile="~/KCWebMgr.Master" Title="Current registrations" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2><asp:Literal ID="LiteralResource0" runat="server" Text="Current registrations" /></h2>
    <asp:Panel ID="pnlParameters" runat="server">
        <asp:Literal ID="LiteralResource1" runat="server" Text="Include returned" />
        <asp:CheckBox ID="chkIncludeReturned" runat="server" />
        <asp:Literal ID="LiteralResource3" runat="server" Text="Key conductor" />
        <asp:DropDownList ID="ddlKeyConductor" runat="server" AppendDataBoundItems="true"
            DataSourceID="dsKeyConductors" DataTextField="Name" DataValueField="ID">
            <asp:ListItem Value="0" Text="All" />
        </asp:DropDownList>
        <asp:Literal ID="LiteralResource2" runat="server" Text="Rows" />
        <asp:DropDownList ID="ddlGridPageSize" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGridPageSize_SelectedIndexChanged">
            <asp:ListItem Value="15" /><asp:ListItem Value="30" /><asp:ListItem Value="50" /><asp:ListItem Value="100" />
        </asp:DropDownList>
        <asp:Button ID="btnGenerate" runat="server" Text="Generate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnExport" runat="server" Text="Export to Excel" OnClick="btnExport_Click" />
    </asp:Panel>
    <asp:SqlDataSource ID="dsKeyConductors" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT ID, Name FROM KeyConductor ORDER BY Name" />
    <asp:SqlDataSource ID="dsCurRegistrations" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT EventDateTime, KeyConductorName, KeyLabel, OfficerName, EventTypeID FROM vwCurrentRegistrations
            WHERE (@KeyConductorID = 0 OR KeyConductorID = @KeyConductorID) AND (@IncludeReturned = 1 OR EventTypeID = 12)
            ORDER BY EventDateTime DESC">
        <SelectParameters>
            <asp:ControlParameter Name="KeyConductorID" ControlID="ddlKeyConductor" PropertyName="SelectedValue" Type="Int32" />
            <asp:ControlParameter Name="IncludeReturned" ControlID="chkIncludeReturned" PropertyName="Checked" Type="Boolean" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="dsCurRegistrations" AutoGenerateColumns="false" AllowPaging="true"
        OnRowDataBound="GridView1_RowDataBound">
        <Columns>
            <asp:BoundField DataField="EventDateTime" HeaderText="Date" />
            <asp:BoundField DataField="KeyConductorName" HeaderText="Key conductor" />
            <asp:BoundField DataField="KeyLabel" HeaderText="Key chain" />
            <asp:BoundField DataField="OfficerName" HeaderText="User" />
            <asp:BoundField DataField="EventTypeID" HeaderText="Event" />
        </Columns>
    </asp:GridView>
</asp:Content>
