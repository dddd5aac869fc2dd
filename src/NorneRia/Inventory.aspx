<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="Inventory.aspx.cs" Inherits="NorneRia.Inventory" MasterPageFile="~/KCWebMgr.Master" Title="Inventory" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:SqlDataSource ID="dsInventoryReports" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT [ID], [StartTime], [EndTime], [UserName], [Remarks] FROM [dbo].[InventorySession] WHERE [KeyConductorID] = @KeyConductorID ORDER BY [StartTime] DESC">
        <SelectParameters>
            <asp:ControlParameter Name="KeyConductorID" ControlID="optKeyConductors" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:Literal ID="LiteralResource0" runat="server" Text="Key conductor:" />
    <asp:RadioButtonList ID="optKeyConductors" runat="server" AutoPostBack="true" OnSelectedIndexChanged="optKeyConductors_SelectedIndexChanged" />
    <asp:Label ID="lblNoKeyConductors" runat="server" Text="No inventory key conductor." Visible="false" />
    <asp:HiddenField ID="hdnInventoryStarted" runat="server" />
    <asp:Button ID="btnStartStopInventory" runat="server" OnClick="btnStartStopInventory_Click" OnClientClick="return confirmInventory();" />
    <script type="text/javascript">
        function confirmInventory() { var c = document.getElementById('<%= hdnInventoryStarted.ClientID %>').value; return c == '' || confirm(c); }
    </script>
    <asp:GridView ID="grdReports" runat="server" DataSourceID="dsInventoryReports" DataKeyNames="ID" AutoGenerateColumns="false"
        OnSelectedIndexChanged="grdReports_SelectedIndexChanged" OnRowDataBound="grdReports_RowDataBound">
        <Columns>
            <asp:BoundField DataField="StartTime" HeaderText="Start" />
            <asp:BoundField DataField="EndTime" HeaderText="End" />
            <asp:BoundField DataField="UserName" HeaderText="User" />
            <asp:BoundField DataField="Remarks" HeaderText="Remarks" />
        </Columns>
    </asp:GridView>
</asp:Content>
