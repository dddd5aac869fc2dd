<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SolviRioOverview.aspx.cs" Inherits="NorneRia.Reporting.SolviRioOverview" MasterPageFile="~/KCWebMgr.Master" Title="Key chain overview" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Key chain overview</h2>
    Key conductor
    <asp:DropDownList ID="ddlKeyConductor" runat="server" AutoPostBack="true" AppendDataBoundItems="true"
        DataSourceID="dsKeyConductors" DataTextField="Name" DataValueField="ID">
        <asp:ListItem Value="0" Text="All" />
    </asp:DropDownList>
    Rows
    <asp:DropDownList ID="ddlGridPageSize" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGridPageSize_SelectedIndexChanged">
        <asp:ListItem Value="15" /><asp:ListItem Value="30" /><asp:ListItem Value="50" /><asp:ListItem Value="100" />
    </asp:DropDownList>
    <asp:Button ID="btnExport" runat="server" Text="Export to Excel" OnClick="btnExport_Click" />
    <asp:SqlDataSource ID="dsKeyConductors" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT ID, Name FROM KeyConductor ORDER BY Name" />
    <asp:SqlDataSource ID="dsSolviRioOverview" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" OnSelecting="dsSolviRioOverview_Selecting"
        SelectCommand="SELECT KeyLabel, KeyNumber, Description, KeyConductorNames, LastDateTime, LastOfficerName, Notes FROM vwSolviRioOverview
            WHERE @KeyConductorID = 0 OR ID IN (SELECT KeyChain_ID FROM Bound_KeyConductor_KeyChain WHERE KeyConductor_ID = @KeyConductorID)
            ORDER BY KeyLabel">
        <SelectParameters>
            <asp:ControlParameter Name="KeyConductorID" ControlID="ddlKeyConductor" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="dsSolviRioOverview" AutoGenerateColumns="false" AllowPaging="true"
        OnRowDataBound="GridView1_RowDataBound">
        <Columns>
            <asp:BoundField DataField="KeyLabel" HeaderText="Label" />
            <asp:BoundField DataField="KeyNumber" HeaderText="Number" />
            <asp:BoundField DataField="Description" HeaderText="Description" />
            <asp:BoundField DataField="KeyConductorNames" HeaderText="Key conductors" />
            <asp:BoundField DataField="LastDateTime" HeaderText="Last registration" />
            <asp:BoundField DataField="LastOfficerName" HeaderText="Last user" />
            <asp:BoundField DataField="Notes" HeaderText="Notes" />
        </Columns>
    </asp:GridView>
</asp:Content>
