<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/ConfigPages.Master" CodeBehind="ConfigRoles.aspx.cs" Inherits="NorneRia.ConfigRoles" EnableEventValidation="false" Title="Roles" %>
<%@ Register Src="~/Controls/EntityControl.ascx" TagPrefix="kc" TagName="EntityControl" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="resDeleteRole" runat="server" Text="Delete this role?" Style="display: none" />
    <asp:SqlDataSource ID="dsAllRoles" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT ID, Name, Description, IsDefaultRole FROM Role ORDER BY Name" />
    <asp:SqlDataSource ID="dsSingleRole" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        OnUpdated="dsSingleRole_Updated" OnInserted="dsSingleRole_Inserted"
        SelectCommand="SELECT * FROM Role WHERE ID = @ID"
        InsertCommand="INSERT INTO Role (Name, Description, IsDefaultRole, CanViewStatus, CanRemoteRelease, CanViewUsers, CanEditUsers, CanViewGroups, CanEditGroups, CanViewKeyCops, CanEditKeyCops, CanViewKeyConductors, CanEditKeyConductors, CanSyncKeyConductors, CanExecuteInventory, CanViewSites, CanEditSites, CanEditSettings, CanEditAlerts, CanEditReports, CanEditRoles, CanViewAllReservations, CanEditAllReservations, CanViewOwnReservations, CanEditOwnReservations, CanDelete, CanViewOwnProfile, CanEditOwnCredentials, CanEditOwnProfile, CanViewReports) VALUES (@Name, @Description, @IsDefaultRole, @CanViewStatus, @CanRemoteRelease, @CanViewUsers, @CanEditUsers, @CanViewGroups, @CanEditGroups, @CanViewKeyCops, @CanEditKeyCops, @CanViewKeyConductors, @CanEditKeyConductors, @CanSyncKeyConductors, @CanExecuteInventory, @CanViewSites, @CanEditSites, @CanEditSettings, @CanEditAlerts, @CanEditReports, @CanEditRoles, @CanViewAllReservations, @CanEditAllReservations, @CanViewOwnReservations, @CanEditOwnReservations, @CanDelete, @CanViewOwnProfile, @CanEditOwnCredentials, @CanEditOwnProfile, @CanViewReports)"
        UpdateCommand="UPDATE Role SET Name = @Name, Description = @Description, IsDefaultRole = @IsDefaultRole, CanViewStatus = @CanViewStatus, CanRemoteRelease = @CanRemoteRelease, CanViewUsers = @CanViewUsers, CanEditUsers = @CanEditUsers, CanViewGroups = @CanViewGroups, CanEditGroups = @CanEditGroups, CanViewKeyCops = @CanViewKeyCops, CanEditKeyCops = @CanEditKeyCops, CanViewKeyConductors = @CanViewKeyConductors, CanEditKeyConductors = @CanEditKeyConductors, CanSyncKeyConductors = @CanSyncKeyConductors, CanExecuteInventory = @CanExecuteInventory, CanViewSites = @CanViewSites, CanEditSites = @CanEditSites, CanEditSettings = @CanEditSettings, CanEditAlerts = @CanEditAlerts, CanEditReports = @CanEditReports, CanEditRoles = @CanEditRoles, CanViewAllReservations = @CanViewAllReservations, CanEditAllReservations = @CanEditAllReservations, CanViewOwnReservations = @CanViewOwnReservations, CanEditOwnReservations = @CanEditOwnReservations, CanDelete = @CanDelete, CanViewOwnProfile = @CanViewOwnProfile, CanEditOwnCredentials = @CanEditOwnCredentials, CanEditOwnProfile = @CanEditOwnProfile, CanViewReports = @CanViewReports WHERE ID = @ID"
        DeleteCommand="DELETE FROM Role WHERE ID = @ID">
        <SelectParameters>
            <asp:ControlParameter Name="ID" ControlID="grdRoles" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlWarnings" runat="server" Visible="false">
                <asp:Label ID="lblNoDefaultRole" runat="server" Text="No role is the default role: mark one role as default." />
                <asp:Label ID="lblMultipleDefault" runat="server" Text="More than one role is marked as default: keep only one." />
            </asp:Panel>
            <kc:EntityControl ID="EntityControl" runat="server" OnClicked="EntityControl_Clicked" />
            <asp:GridView ID="grdRoles" runat="server" DataSourceID="dsAllRoles" DataKeyNames="ID" AutoGenerateColumns="false"
                OnSelectedIndexChanged="grdRoles_SelectedIndexChanged" OnRowDataBound="grdRoles_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="Name" HeaderText="Name" />
                    <asp:BoundField DataField="Description" HeaderText="Description" />
                    <asp:CheckBoxField DataField="IsDefaultRole" HeaderText="Default" />
                </Columns>
            </asp:GridView>
            <asp:FormView ID="fvwRole" runat="server" DataSourceID="dsSingleRole" DataKeyNames="ID" Visible="false"
                OnItemDeleted="fvwRole_ItemDeleted" OnDataBinding="fvwRole_DataBinding">
                <ItemTemplate>
                    Name: <%# Eval("Name") %><br />
                    Description: <%# Eval("Description") %><br />
                    <asp:CheckBox ID="IsDefaultRole" runat="server" Text="Default role" Checked='<%# Eval("IsDefaultRole") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanViewStatus" runat="server" Text="View status" Checked='<%# Eval("CanViewStatus") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanRemoteRelease" runat="server" Text="Remote release" Checked='<%# Eval("CanRemoteRelease") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanViewUsers" runat="server" Text="View users" Checked='<%# Eval("CanViewUsers") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditUsers" runat="server" Text="Edit users" Checked='<%# Eval("CanEditUsers") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanViewGroups" runat="server" Text="View groups" Checked='<%# Eval("CanViewGroups") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditGroups" runat="server" Text="Edit groups" Checked='<%# Eval("CanEditGroups") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanViewKeyCops" runat="server" Text="View key chains" Checked='<%# Eval("CanViewKeyCops") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditKeyCops" runat="server" Text="Edit key chains" Checked='<%# Eval("CanEditKeyCops") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanViewKeyConductors" runat="server" Text="View key conductors" Checked='<%# Eval("CanViewKeyConductors") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditKeyConductors" runat="server" Text="Edit key conductors" Checked='<%# Eval("CanEditKeyConductors") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanSyncKeyConductors" runat="server" Text="Sync key conductors" Checked='<%# Eval("CanSyncKeyConductors") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanExecuteInventory" runat="server" Text="Execute inventory" Checked='<%# Eval("CanExecuteInventory") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanViewSites" runat="server" Text="View sites" Checked='<%# Eval("CanViewSites") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditSites" runat="server" Text="Edit sites" Checked='<%# Eval("CanEditSites") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditSettings" runat="server" Text="Edit settings" Checked='<%# Eval("CanEditSettings") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditAlerts" runat="server" Text="Edit alerts" Checked='<%# Eval("CanEditAlerts") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditReports" runat="server" Text="Edit reports" Checked='<%# Eval("CanEditReports") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditRoles" runat="server" Text="Edit roles" Checked='<%# Eval("CanEditRoles") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanViewAllReservations" runat="server" Text="View all reservations" Checked='<%# Eval("CanViewAllReservations") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditAllReservations" runat="server" Text="Edit all reservations" Checked='<%# Eval("CanEditAllReservations") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanViewOwnReservations" runat="server" Text="View own reservations" Checked='<%# Eval("CanViewOwnReservations") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditOwnReservations" runat="server" Text="Edit own reservations" Checked='<%# Eval("CanEditOwnReservations") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanDelete" runat="server" Text="Delete" Checked='<%# Eval("CanDelete") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanViewOwnProfile" runat="server" Text="View own profile" Checked='<%# Eval("CanViewOwnProfile") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditOwnCredentials" runat="server" Text="Edit own credentials" Checked='<%# Eval("CanEditOwnCredentials") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanEditOwnProfile" runat="server" Text="Edit own profile" Checked='<%# Eval("CanEditOwnProfile") %>' Enabled="false" /><br />
                    <asp:CheckBox ID="CanViewReports" runat="server" Text="View reports" Checked='<%# Eval("CanViewReports") %>' Enabled="false" /><br />
                </ItemTemplate>
                <EditItemTemplate>
                    Name: <asp:TextBox ID="txtName" runat="server" MaxLength="50" Text='<%# Bind("Name") %>' /><br />
                    Description: <asp:TextBox ID="txtDescription" runat="server" MaxLength="255" Text='<%# Bind("Description") %>' /><br />
                    <asp:CheckBox ID="IsDefaultRole" runat="server" Text="Default role" Checked='<%# Bind("IsDefaultRole") %>' /><br />
                    <asp:CheckBox ID="CanViewStatus" runat="server" Text="View status" Checked='<%# Bind("CanViewStatus") %>' /><br />
                    <asp:CheckBox ID="CanRemoteRelease" runat="server" Text="Remote release" Checked='<%# Bind("CanRemoteRelease") %>' /><br />
                    <asp:CheckBox ID="CanViewUsers" runat="server" Text="View users" Checked='<%# Bind("CanViewUsers") %>' /><br />
                    <asp:CheckBox ID="CanEditUsers" runat="server" Text="Edit users" Checked='<%# Bind("CanEditUsers") %>' /><br />
                    <asp:CheckBox ID="CanViewGroups" runat="server" Text="View groups" Checked='<%# Bind("CanViewGroups") %>' /><br />
                    <asp:CheckBox ID="CanEditGroups" runat="server" Text="Edit groups" Checked='<%# Bind("CanEditGroups") %>' /><br />
                    <asp:CheckBox ID="CanViewKeyCops" runat="server" Text="View key chains" Checked='<%# Bind("CanViewKeyCops") %>' /><br />
                    <asp:CheckBox ID="CanEditKeyCops" runat="server" Text="Edit key chains" Checked='<%# Bind("CanEditKeyCops") %>' /><br />
                    <asp:CheckBox ID="CanViewKeyConductors" runat="server" Text="View key conductors" Checked='<%# Bind("CanViewKeyConductors") %>' /><br />
                    <asp:CheckBox ID="CanEditKeyConductors" runat="server" Text="Edit key conductors" Checked='<%# Bind("CanEditKeyConductors") %>' /><br />
                    <asp:CheckBox ID="CanSyncKeyConductors" runat="server" Text="Sync key conductors" Checked='<%# Bind("CanSyncKeyConductors") %>' /><br />
                    <asp:CheckBox ID="CanExecuteInventory" runat="server" Text="Execute inventory" Checked='<%# Bind("CanExecuteInventory") %>' /><br />
                    <asp:CheckBox ID="CanViewSites" runat="server" Text="View sites" Checked='<%# Bind("CanViewSites") %>' /><br />
                    <asp:CheckBox ID="CanEditSites" runat="server" Text="Edit sites" Checked='<%# Bind("CanEditSites") %>' /><br />
                    <asp:CheckBox ID="CanEditSettings" runat="server" Text="Edit settings" Checked='<%# Bind("CanEditSettings") %>' /><br />
                    <asp:CheckBox ID="CanEditAlerts" runat="server" Text="Edit alerts" Checked='<%# Bind("CanEditAlerts") %>' /><br />
                    <asp:CheckBox ID="CanEditReports" runat="server" Text="Edit reports" Checked='<%# Bind("CanEditReports") %>' /><br />
                    <asp:CheckBox ID="CanEditRoles" runat="server" Text="Edit roles" Checked='<%# Bind("CanEditRoles") %>' /><br />
                    <asp:CheckBox ID="CanViewAllReservations" runat="server" Text="View all reservations" Checked='<%# Bind("CanViewAllReservations") %>' /><br />
                    <asp:CheckBox ID="CanEditAllReservations" runat="server" Text="Edit all reservations" Checked='<%# Bind("CanEditAllReservations") %>' /><br />
                    <asp:CheckBox ID="CanViewOwnReservations" runat="server" Text="View own reservations" Checked='<%# Bind("CanViewOwnReservations") %>' /><br />
                    <asp:CheckBox ID="CanEditOwnReservations" runat="server" Text="Edit own reservations" Checked='<%# Bind("CanEditOwnReservations") %>' /><br />
                    <asp:CheckBox ID="CanDelete" runat="server" Text="Delete" Checked='<%# Bind("CanDelete") %>' /><br />
                    <asp:CheckBox ID="CanViewOwnProfile" runat="server" Text="View own profile" Checked='<%# Bind("CanViewOwnProfile") %>' /><br />
                    <asp:CheckBox ID="CanEditOwnCredentials" runat="server" Text="Edit own credentials" Checked='<%# Bind("CanEditOwnCredentials") %>' /><br />
                    <asp:CheckBox ID="CanEditOwnProfile" runat="server" Text="Edit own profile" Checked='<%# Bind("CanEditOwnProfile") %>' /><br />
                    <asp:CheckBox ID="CanViewReports" runat="server" Text="View reports" Checked='<%# Bind("CanViewReports") %>' /><br />
                </EditItemTemplate>
                <InsertItemTemplate>
                    Name: <asp:TextBox ID="txtName" runat="server" MaxLength="50" Text='<%# Bind("Name") %>' /><br />
                    Description: <asp:TextBox ID="txtDescription" runat="server" MaxLength="255" Text='<%# Bind("Description") %>' /><br />
                    <asp:CheckBox ID="IsDefaultRole" runat="server" Text="Default role" Checked='<%# Bind("IsDefaultRole") %>' /><br />
                    <asp:CheckBox ID="CanViewStatus" runat="server" Text="View status" Checked='<%# Bind("CanViewStatus") %>' /><br />
                    <asp:CheckBox ID="CanRemoteRelease" runat="server" Text="Remote release" Checked='<%# Bind("CanRemoteRelease") %>' /><br />
                    <asp:CheckBox ID="CanViewUsers" runat="server" Text="View users" Checked='<%# Bind("CanViewUsers") %>' /><br />
                    <asp:CheckBox ID="CanEditUsers" runat="server" Text="Edit users" Checked='<%# Bind("CanEditUsers") %>' /><br />
                    <asp:CheckBox ID="CanViewGroups" runat="server" Text="View groups" Checked='<%# Bind("CanViewGroups") %>' /><br />
                    <asp:CheckBox ID="CanEditGroups" runat="server" Text="Edit groups" Checked='<%# Bind("CanEditGroups") %>' /><br />
                    <asp:CheckBox ID="CanViewKeyCops" runat="server" Text="View key chains" Checked='<%# Bind("CanViewKeyCops") %>' /><br />
                    <asp:CheckBox ID="CanEditKeyCops" runat="server" Text="Edit key chains" Checked='<%# Bind("CanEditKeyCops") %>' /><br />
                    <asp:CheckBox ID="CanViewKeyConductors" runat="server" Text="View key conductors" Checked='<%# Bind("CanViewKeyConductors") %>' /><br />
                    <asp:CheckBox ID="CanEditKeyConductors" runat="server" Text="Edit key conductors" Checked='<%# Bind("CanEditKeyConductors") %>' /><br />
                    <asp:CheckBox ID="CanSyncKeyConductors" runat="server" Text="Sync key conductors" Checked='<%# Bind("CanSyncKeyConductors") %>' /><br />
                    <asp:CheckBox ID="CanExecuteInventory" runat="server" Text="Execute inventory" Checked='<%# Bind("CanExecuteInventory") %>' /><br />
                    <asp:CheckBox ID="CanViewSites" runat="server" Text="View sites" Checked='<%# Bind("CanViewSites") %>' /><br />
                    <asp:CheckBox ID="CanEditSites" runat="server" Text="Edit sites" Checked='<%# Bind("CanEditSites") %>' /><br />
                    <asp:CheckBox ID="CanEditSettings" runat="server" Text="Edit settings" Checked='<%# Bind("CanEditSettings") %>' /><br />
                    <asp:CheckBox ID="CanEditAlerts" runat="server" Text="Edit alerts" Checked='<%# Bind("CanEditAlerts") %>' /><br />
                    <asp:CheckBox ID="CanEditReports" runat="server" Text="Edit reports" Checked='<%# Bind("CanEditReports") %>' /><br />
                    <asp:CheckBox ID="CanEditRoles" runat="server" Text="Edit roles" Checked='<%# Bind("CanEditRoles") %>' /><br />
                    <asp:CheckBox ID="CanViewAllReservations" runat="server" Text="View all reservations" Checked='<%# Bind("CanViewAllReservations") %>' /><br />
                    <asp:CheckBox ID="CanEditAllReservations" runat="server" Text="Edit all reservations" Checked='<%# Bind("CanEditAllReservations") %>' /><br />
                    <asp:CheckBox ID="CanViewOwnReservations" runat="server" Text="View own reservations" Checked='<%# Bind("CanViewOwnReservations") %>' /><br />
                    <asp:CheckBox ID="CanEditOwnReservations" runat="server" Text="Edit own reservations" Checked='<%# Bind("CanEditOwnReservations") %>' /><br />
                    <asp:CheckBox ID="CanDelete" runat="server" Text="Delete" Checked='<%# Bind("CanDelete") %>' /><br />
                    <asp:CheckBox ID="CanViewOwnProfile" runat="server" Text="View own profile" Checked='<%# Bind("CanViewOwnProfile") %>' /><br />
                    <asp:CheckBox ID="CanEditOwnCredentials" runat="server" Text="Edit own credentials" Checked='<%# Bind("CanEditOwnCredentials") %>' /><br />
                    <asp:CheckBox ID="CanEditOwnProfile" runat="server" Text="Edit own profile" Checked='<%# Bind("CanEditOwnProfile") %>' /><br />
                    <asp:CheckBox ID="CanViewReports" runat="server" Text="View reports" Checked='<%# Bind("CanViewReports") %>' /><br />
                </InsertItemTemplate>
            </asp:FormView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
