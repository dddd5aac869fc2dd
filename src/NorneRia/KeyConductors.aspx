<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/KCWebMgr.Master" CodeBehind="KeyConductors.aspx.cs" Inherits="NorneRia.KeyConductors" EnableEventValidation="false" Title="Key conductors" %>
<%@ Register Src="~/Controls/EntityControl.ascx" TagPrefix="kc" TagName="EntityControl" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="resDeleteAlert" runat="server" Text="Delete this key conductor?" Style="display: none" />
    <asp:Label ID="resDeleteDisabled" runat="server" Text="You may not delete." Style="display: none" />
    <asp:HiddenField ID="hdnCanEditKeyConductors" runat="server" />
    <asp:SqlDataSource ID="dsSites" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Name FROM Site ORDER BY Name" />
    <asp:SqlDataSource ID="dsKeyConductors" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT kc.ID, kc.Name, kc.Location, kc.KCID, kc.Slots, s.Name AS SiteName FROM KeyConductor kc LEFT JOIN Site s ON s.ID = kc.SiteID WHERE (@Search = '' OR kc.Name LIKE '%' + CAST(@Search AS nvarchar(100)) + '%' OR kc.Location LIKE '%' + CAST(@Search AS nvarchar(100)) + '%') AND (@SiteID = 0 OR kc.SiteID = @SiteID) ORDER BY kc.Name">
        <SelectParameters>
            <asp:ControlParameter Name="Search" ControlID="txtSearch" PropertyName="Text" Type="String" DefaultValue="" ConvertEmptyStringToNull="false" />
            <asp:ControlParameter Name="SiteID" ControlID="ddlSiteFilter" PropertyName="SelectedValue" Type="Int32" DefaultValue="0" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="dsSingleKeyConductor" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        OnInserting="dsSingleKeyConductor_Inserting" OnUpdating="dsSingleKeyConductor_Updating" OnInserted="dsSingleKeyConductor_Inserted"
        SelectCommand="SELECT ID, Name, Description, Location, KCID, Hostname, Hostport, Slots, CAST(ISNULL(Enabled, 0) AS bit) AS Enabled, InterfaceType, LoginMethod, MaxNumberOfUsesCounter, COPType, OpenKeyCardMode, MaintenanceModePermission, OutputAsText, InhouseDoorOpenerEmulation, ReturnOptions, SiteID AS Site_Id FROM KeyConductor WHERE ID = @ID"
        InsertCommand="INSERT INTO KeyConductor (Name, Description, Location, KCID, Hostname, Hostport, Slots, Enabled, InterfaceType, MaxNumberOfUsesTimeFrame, MaxNumberOfUsesCounter, LoginMethod, COPType, OpenKeyCardMode, MaintenanceModePermission, OutputAsText, InhouseDoorOpenerEmulation, ReturnOptions, SiteID) VALUES (@Name, @Description, @Location, @KCID, @Hostname, @Hostport, @Slots, @Enabled, @MaxNumberOfUsesTimeFrame, @MaxNumberOfUsesTimeFrame, @MaxNumberOfUsesCounter, @LoginMethod, @COPType, @OpenKeyCardMode, @MaintenanceModePermission, @OutputAsText, @InhouseDoorOpenerEmulation, @ReturnOptions, @Site_Id); SELECT @ID = SCOPE_IDENTITY()"
        UpdateCommand="UPDATE KeyConductor SET Name = @Name, Description = @Description, Location = @Location, KCID = @KCID, Hostname = @Hostname, Hostport = @Hostport, Slots = @Slots, Enabled = @Enabled, InterfaceType = @MaxNumberOfUsesTimeFrame, MaxNumberOfUsesTimeFrame = @MaxNumberOfUsesTimeFrame, MaxNumberOfUsesCounter = @MaxNumberOfUsesCounter, LoginMethod = @LoginMethod, COPType = @COPType, OpenKeyCardMode = @OpenKeyCardMode, MaintenanceModePermission = @MaintenanceModePermission, OutputAsText = @OutputAsText, InhouseDoorOpenerEmulation = @InhouseDoorOpenerEmulation, ReturnOptions = @ReturnOptions, SiteID = @Site_Id WHERE ID = @ID"
        DeleteCommand="DELETE FROM KeyConductor WHERE ID = @ID">
        <SelectParameters>
            <asp:ControlParameter Name="ID" ControlID="grdKeyConductors" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="Name" Type="String" /><asp:Parameter Name="Description" Type="String" /><asp:Parameter Name="Location" Type="String" />
            <asp:Parameter Name="KCID" Type="String" /><asp:Parameter Name="Hostname" Type="String" /><asp:Parameter Name="Hostport" Type="Int32" />
            <asp:Parameter Name="Slots" Type="Byte" /><asp:Parameter Name="Enabled" Type="Boolean" />
            <asp:Parameter Name="MaxNumberOfUsesCounter" Type="Int32" /><asp:Parameter Name="MaxNumberOfUsesTimeFrame" Type="Byte" /><asp:Parameter Name="LoginMethod" Type="Byte" />
            <asp:Parameter Name="COPType" Type="Byte" /><asp:Parameter Name="OpenKeyCardMode" Type="Byte" /><asp:Parameter Name="MaintenanceModePermission" Type="Byte" />
            <asp:Parameter Name="OutputAsText" Type="Byte" /><asp:Parameter Name="InhouseDoorOpenerEmulation" Type="Byte" /><asp:Parameter Name="ReturnOptions" Type="Byte" />
            <asp:Parameter Name="Site_Id" Type="Int32" />
            <asp:Parameter Name="ID" Type="Int32" Direction="Output" Size="10" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="Name" Type="String" /><asp:Parameter Name="Description" Type="String" /><asp:Parameter Name="Location" Type="String" />
            <asp:Parameter Name="KCID" Type="String" /><asp:Parameter Name="Hostname" Type="String" /><asp:Parameter Name="Hostport" Type="Int32" />
            <asp:Parameter Name="Slots" Type="Byte" /><asp:Parameter Name="Enabled" Type="Boolean" />
            <asp:Parameter Name="MaxNumberOfUsesCounter" Type="Int32" /><asp:Parameter Name="MaxNumberOfUsesTimeFrame" Type="Byte" /><asp:Parameter Name="LoginMethod" Type="Byte" />
            <asp:Parameter Name="COPType" Type="Byte" /><asp:Parameter Name="OpenKeyCardMode" Type="Byte" /><asp:Parameter Name="MaintenanceModePermission" Type="Byte" />
            <asp:Parameter Name="OutputAsText" Type="Byte" /><asp:Parameter Name="InhouseDoorOpenerEmulation" Type="Byte" /><asp:Parameter Name="ReturnOptions" Type="Byte" />
            <asp:Parameter Name="Site_Id" Type="Int32" />
            <asp:Parameter Name="ID" Type="Int32" />
        </UpdateParameters>
        <DeleteParameters>
            <asp:Parameter Name="ID" Type="Int32" />
        </DeleteParameters>
    </asp:SqlDataSource>

    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <kc:EntityControl ID="EntityControl" runat="server" OnClicked="EntityControl_Clicked" />
            <asp:Panel ID="pnlGrid" runat="server">
                <asp:Panel ID="pnlFilter" runat="server" DefaultButton="btnSearch">
                    <asp:TextBox ID="txtSearch" runat="server" />
                    <ajaxToolkit:TextBoxWatermarkExtender ID="txtSearch_TextBoxWatermarkExtender" runat="server" TargetControlID="txtSearch" />
                    <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" CausesValidation="false" />
                    <asp:DropDownList ID="ddlSiteFilter" runat="server" DataSourceID="dsSites" DataTextField="Name" DataValueField="ID" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddlSiteFilter_SelectedIndexChanged">
                        <asp:ListItem Value="0">(All sites)</asp:ListItem>
                    </asp:DropDownList>
                    <asp:DropDownList ID="ddlGridPageSize" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGridPageSize_SelectedIndexChanged">
                        <asp:ListItem>15</asp:ListItem><asp:ListItem>30</asp:ListItem><asp:ListItem>50</asp:ListItem><asp:ListItem>100</asp:ListItem>
                    </asp:DropDownList>
                </asp:Panel>
                <asp:GridView ID="grdKeyConductors" runat="server" DataSourceID="dsKeyConductors" DataKeyNames="ID" AutoGenerateColumns="false" AllowPaging="true"
                    OnSelectedIndexChanged="grdKeyConductors_SelectedIndexChanged" OnRowDataBound="grdKeyConductors_RowDataBound">
                    <Columns>
                        <asp:BoundField DataField="Name" HeaderText="Name" />
                        <asp:BoundField DataField="Location" HeaderText="Location" />
                        <asp:BoundField DataField="SiteName" HeaderText="Site" />
                        <asp:BoundField DataField="Slots" HeaderText="Slots" />
                        <asp:BoundField DataField="KCID" HeaderText="KCID" />
                    </Columns>
                </asp:GridView>
            </asp:Panel>
            <asp:FormView ID="fvwKeyConductor" runat="server" DataSourceID="dsSingleKeyConductor" DataKeyNames="ID" Visible="false"
                OnItemUpdating="fvwKeyConductor_ItemUpdating" OnItemUpdated="fvwKeyConductor_ItemUpdated" OnItemDeleted="fvwKeyConductor_ItemDeleted">
                <ItemTemplate>
                    Name: <%# Eval("Name") %><br />
                    Description: <%# Eval("Description") %><br />
                    Location: <%# Eval("Location") %><br />
                    KCID: <%# Eval("KCID") %><br />
                    Host: <%# Eval("Hostname") %> : <%# Eval("Hostport") %><br />
                    Slots: <%# Eval("Slots") %><br />
                    <asp:CheckBox ID="chkRegEnabled" runat="server" Text="Enabled" Checked='<%# Eval("Enabled") %>' Enabled="false" /><br />
                    Site: <asp:DropDownList ID="ddlRegKCSitename" runat="server" DataSourceID="dsSites" DataTextField="Name" DataValueField="ID" AppendDataBoundItems="true" SelectedValue='<%# Eval("Site_Id") %>' Enabled="false"><asp:ListItem Value="" /></asp:DropDownList><br />
                    Interface: <asp:HiddenField ID="hdnRegkcIntType" runat="server" Value='<%# Eval("InterfaceType") %>' /><asp:DropDownList ID="ddlRegkcIntType" runat="server" Enabled="false" /><br />
                    Number of uses: <asp:HiddenField ID="hdnRegNumberOfUses" runat="server" Value='<%# Eval("MaxNumberOfUsesCounter") %>' /><asp:DropDownList ID="ddlRegNumberOfUses" runat="server" Enabled="false" /><br />
                    Login: <asp:HiddenField ID="hdnRegkcLogin" runat="server" Value='<%# Eval("LoginMethod") %>' /><asp:DropDownList ID="ddlRegkcLogin" runat="server" Enabled="false" /><br />
                    Type: <asp:HiddenField ID="hdnRegkcIsMasterKC" runat="server" Value='<%# Eval("COPType") %>' /><asp:DropDownList ID="ddlRegkcIsMasterKC" runat="server" Enabled="false" /><br />
                    Open key card mode: <asp:HiddenField ID="hdnRegOpenKeyCardMode" runat="server" Value='<%# Eval("OpenKeyCardMode") %>' /><asp:DropDownList ID="ddlRegOpenKeyCardMode" runat="server" Enabled="false" /><br />
                    Maintenance: <asp:HiddenField ID="hdnRegMaintenanceModePermission" runat="server" Value='<%# Eval("MaintenanceModePermission") %>' /><asp:DropDownList ID="ddlRegMaintenanceModePermission" runat="server" Enabled="false" /><br />
                    <asp:HiddenField ID="hdnRegKCKCOutputAsText" runat="server" Value='<%# Eval("OutputAsText") %>' /><asp:CheckBox ID="chkRegKCKCOutputAsText" runat="server" Text="Output as text" Enabled="false" />
                    <asp:HiddenField ID="hdnRegKCKCInhouseDoor" runat="server" Value='<%# Eval("InhouseDoorOpenerEmulation") %>' /><asp:CheckBox ID="chkRegKCKCInhouseDoor" runat="server" Text="Inhouse door opener emulation" Enabled="false" /><br />
                    <asp:HiddenField ID="hdnRegReturnOptions" runat="server" Value='<%# Eval("ReturnOptions") %>' />
                    <asp:CheckBox ID="chkRegAllowPartialReturn" runat="server" Text="Partial return" Enabled="false" />
                    <asp:CheckBox ID="chkRegAllowUnauthorizedReturn" runat="server" Text="Unauthorized return" Enabled="false" />
                    <asp:CheckBox ID="chkRegAllowDirectReturn" runat="server" Text="Direct return" Enabled="false" />
                    <asp:CheckBox ID="chkRegDisableHandOver" runat="server" Text="No hand-over" Enabled="false" /><br />
                    Key chains:
                    <asp:SqlDataSource ID="dsKeyChainList" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, KeyLabel + ' - ' + ISNULL(Description, '') AS Text FROM KeyChain ORDER BY KeyLabel" />
                    <asp:CheckBoxList ID="chkRegKeyChains" runat="server" DataSourceID="dsKeyChainList" DataTextField="Text" DataValueField="ID" Enabled="false" OnDataBound="chkListKC_BndKCKC_DataBound" />
                </ItemTemplate>
                <EditItemTemplate>
                    Name: <asp:TextBox ID="txtKCName" runat="server" Text='<%# Bind("Name") %>' /><br />
                    Description: <asp:TextBox ID="txtKCDescription" runat="server" Text='<%# Bind("Description") %>' /><br />
                    Location: <asp:TextBox ID="txtKCLocation" runat="server" Text='<%# Bind("Location") %>' /><br />
                    KCID: <asp:TextBox ID="txtKCKCID" runat="server" Text='<%# Bind("KCID") %>' MaxLength="12" />
                    <asp:CustomValidator ID="txtKCKCIDValidator" runat="server" ControlToValidate="txtKCKCID" OnServerValidate="txtKCKCIDValidator_ServerValidate" ErrorMessage="Invalid KCID" /><br />
                    Host: <asp:TextBox ID="txtKCHostname" runat="server" Text='<%# Bind("Hostname") %>' /> : <asp:TextBox ID="txtKCHostport" runat="server" Text='<%# Bind("Hostport") %>' /><br />
                    Slots: <asp:TextBox ID="txtKCSlots" runat="server" Text='<%# Bind("Slots") %>' /><br />
                    <asp:CheckBox ID="chkKCEnabled" runat="server" Text="Enabled" Checked='<%# Bind("Enabled") %>' /><br />
                    Site: <asp:DropDownList ID="ddlEditKCSitename" runat="server" DataSourceID="dsSites" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Bind("Site_Id") %>' AutoPostBack="true" OnSelectedIndexChanged="ddlKCEditSite_SelectedIndexChanged" />
                    <asp:HiddenField ID="hdnNewSiteSelected" runat="server" Value="1" Visible="false" /><br />
                    Interface: <asp:HiddenField ID="hdnEditkcIntType" runat="server" Value='<%# Eval("InterfaceType") %>' /><asp:DropDownList ID="ddlEditkcIntType" runat="server" /><br />
                    Number of uses: <asp:HiddenField ID="hdnEditNumberOfUses" runat="server" Value='<%# Eval("MaxNumberOfUsesCounter") %>' /><asp:DropDownList ID="ddlEditNumberOfUses" runat="server" /><br />
                    Login: <asp:HiddenField ID="hdnEditkcLogin" runat="server" Value='<%# Eval("LoginMethod") %>' /><asp:DropDownList ID="ddlEditkcLogin" runat="server" /><br />
                    Type: <asp:HiddenField ID="hdnEditkcIsMasterKC" runat="server" Value='<%# Eval("COPType") %>' /><asp:DropDownList ID="ddlEditkcIsMasterKC" runat="server" /><br />
                    Open key card mode: <asp:HiddenField ID="hdnEditOpenKeyCardMode" runat="server" Value='<%# Eval("OpenKeyCardMode") %>' /><asp:DropDownList ID="ddlEditOpenKeyCardMode" runat="server" /><br />
                    Maintenance: <asp:HiddenField ID="hdnEditMaintenanceModePermission" runat="server" Value='<%# Eval("MaintenanceModePermission") %>' /><asp:DropDownList ID="ddlEditMaintenanceModePermission" runat="server" /><br />
                    <asp:HiddenField ID="hdnEditKCKCOutputAsText" runat="server" Value='<%# Eval("OutputAsText") %>' /><asp:CheckBox ID="chkEditKCKCOutputAsText" runat="server" Text="Output as text" />
                    <asp:HiddenField ID="hdnEditKCKCInhouseDoor" runat="server" Value='<%# Eval("InhouseDoorOpenerEmulation") %>' /><asp:CheckBox ID="chkEditKCKCInhouseDoor" runat="server" Text="Inhouse door opener emulation" /><br />
                    <asp:HiddenField ID="hdnEditReturnOptions" runat="server" Value='<%# Eval("ReturnOptions") %>' />
                    <asp:CheckBox ID="chkEditAllowPartialReturn" runat="server" Text="Partial return" />
                    <asp:CheckBox ID="chkEditAllowUnauthorizedReturn" runat="server" Text="Unauthorized return" />
                    <asp:CheckBox ID="chkEditAllowDirectReturn" runat="server" Text="Direct return" />
                    <asp:CheckBox ID="chkEditDisableHandOver" runat="server" Text="No hand-over" /><br />
                    Key chains:
                    <asp:SqlDataSource ID="dsKeyChainList" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, KeyLabel + ' - ' + ISNULL(Description, '') AS Text FROM KeyChain ORDER BY KeyLabel" />
                    <asp:CheckBoxList ID="chkInsKeyChains" runat="server" DataSourceID="dsKeyChainList" DataTextField="Text" DataValueField="ID" OnDataBound="chkListKC_BndKCKC_DataBound" />
                </EditItemTemplate>
                <InsertItemTemplate>
                    Name: <asp:TextBox ID="txtKCName" runat="server" Text='<%# Bind("Name") %>' /><br />
                    Description: <asp:TextBox ID="txtKCDescription" runat="server" Text='<%# Bind("Description") %>' /><br />
                    Location: <asp:TextBox ID="txtKCLocation" runat="server" Text='<%# Bind("Location") %>' /><br />
                    KCID: <asp:TextBox ID="txtKCKCID" runat="server" Text='<%# Bind("KCID") %>' MaxLength="12" />
                    <asp:CustomValidator ID="txtKCKCIDValidator" runat="server" ControlToValidate="txtKCKCID" OnServerValidate="txtKCKCIDValidator_ServerValidate" ErrorMessage="Invalid KCID" /><br />
                    Host: <asp:TextBox ID="txtKCHostname" runat="server" Text='<%# Bind("Hostname") %>' /> : <asp:TextBox ID="txtKCHostport" runat="server" Text='<%# Bind("Hostport") %>' /><br />
                    Slots: <asp:TextBox ID="txtKCSlots" runat="server" Text='<%# Bind("Slots") %>' /><br />
                    <asp:CheckBox ID="chkKCEnabled" runat="server" Text="Enabled" Checked='<%# Bind("Enabled") %>' /><br />
                    Site: <asp:DropDownList ID="ddlInsKCSitename" runat="server" DataSourceID="dsSites" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Bind("Site_Id") %>' OnDataBound="ddlKCAddSite_DataBound" /><br />
                    Interface: <asp:HiddenField ID="hdnInskcIntType" runat="server" /><asp:DropDownList ID="ddlInskcIntType" runat="server" /><br />
                    Number of uses: <asp:HiddenField ID="hdnInsNumberOfUses" runat="server" /><asp:DropDownList ID="ddlInsNumberOfUses" runat="server" /><br />
                    Login: <asp:HiddenField ID="hdnInskcLogin" runat="server" /><asp:DropDownList ID="ddlInskcLogin" runat="server" /><br />
                    Type: <asp:HiddenField ID="hdnInskcIsMasterKC" runat="server" /><asp:DropDownList ID="ddlInskcIsMasterKC" runat="server" /><br />
                    Open key card mode: <asp:HiddenField ID="hdnInsOpenKeyCardMode" runat="server" /><asp:DropDownList ID="ddlInsOpenKeyCardMode" runat="server" /><br />
                    Maintenance: <asp:HiddenField ID="hdnInsMaintenanceModePermission" runat="server" /><asp:DropDownList ID="ddlInsMaintenanceModePermission" runat="server" /><br />
                    <asp:HiddenField ID="hdnInsKCKCOutputAsText" runat="server" /><asp:CheckBox ID="chkInsKCKCOutputAsText" runat="server" Text="Output as text" />
                    <asp:HiddenField ID="hdnInsKCKCInhouseDoor" runat="server" /><asp:CheckBox ID="chkInsKCKCInhouseDoor" runat="server" Text="Inhouse door opener emulation" /><br />
                    <asp:HiddenField ID="hdnInsReturnOptions" runat="server" />
                    <asp:CheckBox ID="chkInsAllowPartialReturn" runat="server" Text="Partial return" />
                    <asp:CheckBox ID="chkInsAllowUnauthorizedReturn" runat="server" Text="Unauthorized return" />
                    <asp:CheckBox ID="chkInsAllowDirectReturn" runat="server" Text="Direct return" />
                    <asp:CheckBox ID="chkInsDisableHandOver" runat="server" Text="No hand-over" /><br />
                    Key chains:
                    <asp:SqlDataSource ID="dsKeyChainList" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, KeyLabel + ' - ' + ISNULL(Description, '') AS Text FROM KeyChain ORDER BY KeyLabel" />
                    <asp:CheckBoxList ID="chkInsKeyChains" runat="server" DataSourceID="dsKeyChainList" DataTextField="Text" DataValueField="ID" OnDataBound="chkListKC_BndKCKC_DataBound" />
                </InsertItemTemplate>
            </asp:FormView>

            <asp:Button ID="btnPositionHidden1" runat="server" Style="display: none" OnClick="btnPositionHidden1_Click" />
            <asp:Button ID="btnPositionHidden2" runat="server" Style="display: none" OnClick="btnPositionHidden2_Click" CausesValidation="false" />
            <asp:HiddenField ID="hdnPositionBoundKCKC" runat="server" />
            <asp:Panel ID="pnlPosition" runat="server" Style="background: #fff; padding: 12px;">
                <h3><asp:Literal ID="LiteralResource57" runat="server" Text="Change position" /></h3>
                <asp:Literal ID="LiteralResource58" runat="server" Text="Key conductor: " /><asp:Label ID="lblPosKeyConductor" runat="server" /><br />
                <asp:Literal ID="LiteralResource59" runat="server" Text="Key chain: " /><asp:Label ID="lblPosSolviRio" runat="server" /><br />
                <asp:Literal ID="LiteralResource60" runat="server" Text="Free positions:" />
                <asp:Panel ID="pnlPositionRadList" runat="server" Style="max-height: 300px; overflow: auto">
                    <asp:RadioButtonList ID="ddlPosition" runat="server" />
                </asp:Panel>
                <asp:Button ID="btnPosOK" runat="server" Text="OK" OnClick="btnPosOK_Click" CausesValidation="false" />
                <asp:Button ID="btnPosCancel" runat="server" Text="Cancel" OnClick="btnPosCancel_Click" CausesValidation="false" />
            </asp:Panel>
            <ajaxToolkit:ModalPopupExtender ID="pnlPosition_ModalPopupExtender" runat="server" TargetControlID="btnPositionHidden1" PopupControlID="pnlPosition" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <script type="text/javascript">
        function kcPage() {
            var del = document.querySelector('[id$=btnEntityControlDelete]');
            if (del) del.onclick = function () { return confirm(document.getElementById('<%= resDeleteAlert.ClientID %>').innerHTML); };
            if (document.getElementById('<%= hdnCanEditKeyConductors.ClientID %>').value != 'True') return;
            var items = document.querySelectorAll('[KCKC_ID]');
            for (var i = 0; i < items.length; i++) {
                var a = document.createElement('a');
                a.href = '#';
                a.textContent = ' (position ' + items[i].getAttribute('KEY_SLOT') + ')';
                a.setAttribute('data-kckc', items[i].getAttribute('KCKC_ID'));
                a.onclick = function () {
                    document.getElementById('<%= hdnPositionBoundKCKC.ClientID %>').value = this.getAttribute('data-kckc');
                    document.getElementById('<%= btnPositionHidden2.ClientID %>').click();
                    return false;
                };
                items[i].appendChild(a);
            }
        }
        if (window.Sys && Sys.Application) Sys.Application.add_load(kcPage); else window.onload = kcPage;
    </script>
</asp:Content>
