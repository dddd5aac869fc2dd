<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/KCWebMgr.Master" CodeBehind="KeyCops.aspx.cs" Inherits="NorneRia.KeyCops" EnableEventValidation="false" Title="Key chains" %>
<%@ Register Src="~/Controls/EntityControl.ascx" TagPrefix="kc" TagName="EntityControl" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="resDeleteAlert" runat="server" Text="Delete this key chain?" Style="display: none" />
    <asp:SqlDataSource ID="dsSites" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Name FROM Site ORDER BY Name" />
    <asp:SqlDataSource ID="dsKeyCops" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT k.ID, k.KeyLabel, k.KeyNumber, k.Description, s.Name AS SiteName, k.PersonName, k.Notes FROM KeyChain k LEFT JOIN Site s ON s.ID = k.SiteID WHERE (@Search = '' OR k.KeyLabel LIKE '%' + CAST(@Search AS nvarchar(100)) + '%' OR k.KeyNumber LIKE '%' + CAST(@Search AS nvarchar(100)) + '%' OR k.Description LIKE '%' + CAST(@Search AS nvarchar(100)) + '%') AND (@SiteID = 0 OR k.SiteID = @SiteID) ORDER BY k.KeyLabel">
        <SelectParameters>
            <asp:ControlParameter Name="Search" ControlID="txtSearch" PropertyName="Text" Type="String" DefaultValue="" ConvertEmptyStringToNull="false" />
            <asp:ControlParameter Name="SiteID" ControlID="ddlSiteFilter" PropertyName="SelectedValue" Type="Int32" DefaultValue="0" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="dsSingleSolviRio" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        OnInserting="dsSingleSolviRio_InsertingUpdating" OnUpdating="dsSingleSolviRio_InsertingUpdating" OnInserted="dsSingleSolviRio_Inserted"
        SelectCommand="SELECT k.ID, k.KeyLabel, k.KeyNumber, k.Description, k.SiteID, s.Name AS SiteName, k.Notes, k.RestrictByCD_Days, k.UpdateStampHours, k.DownloadHour, k.PersonName, k.PersonEmail, CAST(ISNULL(k.PersonActive, 0) AS bit) AS PersonActive FROM KeyChain k LEFT JOIN Site s ON s.ID = k.SiteID WHERE k.ID = @ID"
        InsertCommand="INSERT INTO KeyChain (KeyLabel, KeyNumber, Description, SiteID, Notes, Enabled, RestrictByCD_Days, UpdateStampHours, DownloadRadio, DownloadHour, PersonName, PersonEmail, PersonActive) VALUES (@KeyLabel, @KeyNumber, @Description, @SiteID, @Notes, 1, @SKC_RestrictByCD_Days, @SKC_UpdateStampHours, @SKC_DownloadRadio, @SKC_DownloadHour, @PersonName, @PersonEmail, @PersonActive); SELECT @SKC_ID = SCOPE_IDENTITY()"
        UpdateCommand="UPDATE KeyChain SET KeyLabel = @KeyLabel, KeyNumber = @KeyNumber, Description = @Description, SiteID = @SiteID, Notes = @Notes, RestrictByCD_Days = @SKC_RestrictByCD_Days, UpdateStampHours = @SKC_UpdateStampHours, DownloadRadio = @SKC_DownloadRadio, DownloadHour = @SKC_DownloadHour, PersonName = @PersonName, PersonEmail = @PersonEmail, PersonActive = @PersonActive WHERE ID = @ID"
        DeleteCommand="DELETE FROM KeyChain WHERE ID = @ID">
        <SelectParameters>
            <asp:ControlParameter Name="ID" ControlID="grdKeyCops" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="KeyLabel" Type="String" /><asp:Parameter Name="KeyNumber" Type="String" /><asp:Parameter Name="Description" Type="String" />
            <asp:Parameter Name="SiteID" Type="Int32" /><asp:Parameter Name="Notes" Type="String" />
            <asp:Parameter Name="SKC_RestrictByCD_Days" Type="Byte" /><asp:Parameter Name="SKC_UpdateStampHours" Type="Byte" />
            <asp:Parameter Name="SKC_DownloadRadio" Type="Int32" /><asp:Parameter Name="SKC_DownloadHour" Type="Int32" />
            <asp:Parameter Name="PersonName" Type="String" /><asp:Parameter Name="PersonEmail" Type="String" /><asp:Parameter Name="PersonActive" Type="Boolean" />
            <asp:Parameter Name="SKC_ID" Type="Int32" Direction="Output" Size="10" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="KeyLabel" Type="String" /><asp:Parameter Name="KeyNumber" Type="String" /><asp:Parameter Name="Description" Type="String" />
            <asp:Parameter Name="SiteID" Type="Int32" /><asp:Parameter Name="Notes" Type="String" />
            <asp:Parameter Name="SKC_RestrictByCD_Days" Type="Byte" /><asp:Parameter Name="SKC_UpdateStampHours" Type="Byte" />
            <asp:Parameter Name="SKC_DownloadRadio" Type="Int32" /><asp:Parameter Name="SKC_DownloadHour" Type="Int32" />
            <asp:Parameter Name="PersonName" Type="String" /><asp:Parameter Name="PersonEmail" Type="String" /><asp:Parameter Name="PersonActive" Type="Boolean" />
            <asp:Parameter Name="ID" Type="Int32" />
        </UpdateParameters>
        <DeleteParameters>
            <asp:Parameter Name="ID" Type="Int32" />
        </DeleteParameters>
    </asp:SqlDataSource>

    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <kc:EntityControl ID="EntityControl" runat="server" OnClicked="EntityControl_Clicked" />
            <asp:Label ID="lblMessage" runat="server" />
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
                <asp:GridView ID="grdKeyCops" runat="server" DataSourceID="dsKeyCops" DataKeyNames="ID" AutoGenerateColumns="false" AllowPaging="true"
                    OnSelectedIndexChanged="grdKeyCops_SelectedIndexChanged" OnRowDataBound="grdKeyCops_RowDataBound">
                    <Columns>
                        <asp:BoundField DataField="KeyLabel" HeaderText="Label" />
                        <asp:BoundField DataField="KeyNumber" HeaderText="Number" />
                        <asp:BoundField DataField="Description" HeaderText="Description" />
                        <asp:BoundField DataField="SiteName" HeaderText="Site" />
                        <asp:BoundField DataField="PersonName" HeaderText="Person" />
                        <asp:BoundField DataField="Notes" HeaderText="Notes" />
                    </Columns>
                </asp:GridView>
            </asp:Panel>
            <asp:FormView ID="fvwSolviRio" runat="server" DataSourceID="dsSingleSolviRio" DataKeyNames="ID" Visible="false" OnDataBound="fvwSolviRio_DataBound"
                OnItemDeleted="fvwSolviRio_ItemDeleted" OnItemUpdating="fvwSolviRio_ItemUpdating" OnItemUpdated="fvwSolviRio_ItemUpdated">
                <ItemTemplate>
                    <asp:Literal ID="litSolviRioID" runat="server" /><br />
                    Label: <%# Eval("KeyLabel") %><br />
                    Number: <%# Eval("KeyNumber") %><br />
                    Description: <%# Eval("Description") %><br />
                    Site: <%# Eval("SiteName") %><br />
                    Notes: <%# Eval("Notes") %><br />
                    Person: <%# Eval("PersonName") %> &lt;<%# Eval("PersonEmail") %>&gt;
                    <asp:CheckBox ID="edlSKPActive" runat="server" Text="Active" Checked='<%# Eval("PersonActive") %>' Enabled="false" /><br />
                    Days: <asp:HiddenField ID="hfiSKCActiveDays" runat="server" Value='<%# Eval("RestrictByCD_Days") %>' />
                    <asp:CheckBox ID="ediSKCRCDSun" runat="server" Text="Sun" Enabled="false" /><asp:CheckBox ID="ediSKCRCDMon" runat="server" Text="Mon" Enabled="false" /><asp:CheckBox ID="ediSKCRCDTue" runat="server" Text="Tue" Enabled="false" /><asp:CheckBox ID="ediSKCRCDWed" runat="server" Text="Wed" Enabled="false" />
                    <asp:CheckBox ID="ediSKCRCDThu" runat="server" Text="Thu" Enabled="false" /><asp:CheckBox ID="ediSKCRCDFri" runat="server" Text="Fri" Enabled="false" /><asp:CheckBox ID="ediSKCRCDSat" runat="server" Text="Sat" Enabled="false" /><br />
                    Update stamp hours: <asp:HiddenField ID="hfiSKCUpdateStampVals" runat="server" Value='<%# Eval("UpdateStampHours") %>' /><asp:DropDownList ID="ediSKCUpdateStampVals" runat="server" Enabled="false" /><br />
                    Download: <asp:RadioButton ID="ediSKCDownloadHourly" runat="server" GroupName="Download" Text="Hourly" Enabled="false" />
                    <asp:RadioButton ID="ediSKCDownloadDaily" runat="server" GroupName="Download" Text="Daily at" Enabled="false" />
                    <asp:HiddenField ID="hfiSKCDownloadHour" runat="server" Value='<%# Eval("DownloadHour") %>' />
                    <asp:DropDownList ID="ediSKCDownloadHour" runat="server" AppendDataBoundItems="true" DataSource='<%# System.Linq.Enumerable.Range(0, 24) %>' Enabled="false"><asp:ListItem Value="">(None)</asp:ListItem></asp:DropDownList><br />
                    Groups:
                    <asp:SqlDataSource ID="dsGroupList" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Name FROM [Group] ORDER BY Name" />
                    <asp:CheckBoxList ID="chkListKC_BndGK" runat="server" DataSourceID="dsGroupList" DataTextField="Name" DataValueField="ID" Enabled="false" OnDataBound="chkListKC_BndGK_DataBound" />
                    Key conductors:
                    <asp:SqlDataSource ID="dsKeyConductorList" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Name FROM KeyConductor ORDER BY Name" />
                    <asp:CheckBoxList ID="chkListKC_BndKCKC" runat="server" DataSourceID="dsKeyConductorList" DataTextField="Name" DataValueField="ID" Enabled="false" OnDataBound="chkListKC_BndKCKC_DataBound" />
                </ItemTemplate>
                <EditItemTemplate>
                    Label: <asp:TextBox ID="txteSolviRioKeyLabel" runat="server" Text='<%# Bind("KeyLabel") %>'/>
                    <asp:CustomValidator ID="txtSolviRioKeyLabelValidator" runat="server" ControlToValidate="txteSolviRioKeyLabel" ValidateEmptyText="true" OnServerValidate="txtSolviRioKeyLabelValidator_ServerValidate" ErrorMessage="The label must be 3 digits." /><br />
                    Number: <asp:TextBox ID="txteSolviRioKeyNumber" runat="server" Text='<%# Bind("KeyNumber") %>'/>
                    <asp:CustomValidator ID="txtSolviRioKeyNumberValidator" runat="server" ControlToValidate="txteSolviRioKeyNumber" ValidateEmptyText="true" OnServerValidate="txtSolviRioKeyNumberValidator_ServerValidate" ErrorMessage="The number must be 12 digits, unique, with a valid check digit." /><br />
                    Description: <asp:TextBox ID="txteSolviRioDescription" runat="server" Text='<%# Bind("Description") %>' /><br />
                    Site: <asp:DropDownList ID="ddlSolviRioEditSite" runat="server" DataSourceID="dsSites" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Bind("SiteID") %>' AutoPostBack="true" OnSelectedIndexChanged="ddlSolviRioEditSite_SelectedIndexChanged" />
                    <asp:Literal ID="ltlChangeSiteMsgSolviRioHiddenEd" runat="server" Text="The site has changed." Visible="false" /><br />
                    Notes: <asp:TextBox ID="txteSolviRioNotes" runat="server" Text='<%# Bind("Notes") %>' /><br />
                    Person: <asp:TextBox ID="edlSKPName" runat="server" Text='<%# Bind("PersonName") %>' /> <asp:TextBox ID="edlSKPEmail" runat="server" Text='<%# Bind("PersonEmail") %>' />
                    <asp:CheckBox ID="edlSKPActive" runat="server" Text="Active" Checked='<%# Bind("PersonActive") %>' /><br />
                    Days: <asp:HiddenField ID="hfeSKCActiveDays" runat="server" Value='<%# Eval("RestrictByCD_Days") %>' />
                    <asp:CheckBox ID="edeSKCRCDSun" runat="server" Text="Sun" /><asp:CheckBox ID="edeSKCRCDMon" runat="server" Text="Mon" /><asp:CheckBox ID="edeSKCRCDTue" runat="server" Text="Tue" /><asp:CheckBox ID="edeSKCRCDWed" runat="server" Text="Wed" />
                    <asp:CheckBox ID="edeSKCRCDThu" runat="server" Text="Thu" /><asp:CheckBox ID="edeSKCRCDFri" runat="server" Text="Fri" /><asp:CheckBox ID="edeSKCRCDSat" runat="server" Text="Sat" /><br />
                    Update stamp hours: <asp:HiddenField ID="hfeSKCUpdateStampVals" runat="server" Value='<%# Eval("UpdateStampHours") %>' /><asp:DropDownList ID="edeSKCUpdateStampVals" runat="server" /><br />
                    Download: <asp:RadioButton ID="edeSKCDownloadHourly" runat="server" GroupName="Download" Text="Hourly" />
                    <asp:RadioButton ID="edeSKCDownloadDaily" runat="server" GroupName="Download" Text="Daily at" />
                    <asp:HiddenField ID="hfeSKCDownloadHour" runat="server" Value='<%# Eval("DownloadHour") %>' />
                    <asp:DropDownList ID="edeSKCDownloadHour" runat="server" AppendDataBoundItems="true" DataSource='<%# System.Linq.Enumerable.Range(0, 24) %>'><asp:ListItem Value="">(None)</asp:ListItem></asp:DropDownList><br />
                    Groups:
                    <asp:SqlDataSource ID="dsGroupList" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Name FROM [Group] ORDER BY Name" />
                    <asp:CheckBoxList ID="chkListKC_BndGK" runat="server" DataSourceID="dsGroupList" DataTextField="Name" DataValueField="ID" OnDataBound="chkListKC_BndGK_DataBound" />
                    Key conductors:
                    <asp:SqlDataSource ID="dsKeyConductorList" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Name FROM KeyConductor ORDER BY Name" />
                    <asp:CheckBoxList ID="chkListKC_BndKCKC" runat="server" DataSourceID="dsKeyConductorList" DataTextField="Name" DataValueField="ID" OnDataBound="chkListKC_BndKCKC_DataBound" />
                </EditItemTemplate>
                <InsertItemTemplate>
                    Label: <asp:TextBox ID="txtiSolviRioKeyLabel" runat="server" Text='<%# Bind("KeyLabel") %>'/>
                    <asp:CustomValidator ID="txtSolviRioKeyLabelValidator" runat="server" ControlToValidate="txtiSolviRioKeyLabel" ValidateEmptyText="true" OnServerValidate="txtSolviRioKeyLabelValidator_ServerValidate" ErrorMessage="The label must be 3 digits." /><br />
                    Number: <asp:TextBox ID="txtiSolviRioKeyNumber" runat="server" Text='<%# Bind("KeyNumber") %>'/>
                    <asp:CustomValidator ID="txtSolviRioKeyNumberValidator" runat="server" ControlToValidate="txtiSolviRioKeyNumber" ValidateEmptyText="true" OnServerValidate="txtSolviRioKeyNumberValidator_ServerValidate" ErrorMessage="The number must be 12 digits, unique, with a valid check digit." /><br />
                    Description: <asp:TextBox ID="txtiSolviRioDescription" runat="server" Text='<%# Bind("Description") %>' /><br />
                    Site: <asp:DropDownList ID="ddlSolviRioAddSite" runat="server" DataSourceID="dsSites" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Bind("SiteID") %>' OnDataBound="ddlSolviRioAddSite_DataBound" /><br />
                    Notes: <asp:TextBox ID="txtiSolviRioNotes" runat="server" Text='<%# Bind("Notes") %>' /><br />
                    Person: <asp:TextBox ID="edlSKPName" runat="server" Text='<%# Bind("PersonName") %>' /> <asp:TextBox ID="edlSKPEmail" runat="server" Text='<%# Bind("PersonEmail") %>' />
                    <asp:CheckBox ID="edlSKPActive" runat="server" Text="Active" Checked='<%# Bind("PersonActive") %>' /><br />
                    Days: <asp:HiddenField ID="hfiSKCActiveDays" runat="server" />
                    <asp:CheckBox ID="ediSKCRCDSun" runat="server" Text="Sun" /><asp:CheckBox ID="ediSKCRCDMon" runat="server" Text="Mon" /><asp:CheckBox ID="ediSKCRCDTue" runat="server" Text="Tue" /><asp:CheckBox ID="ediSKCRCDWed" runat="server" Text="Wed" />
                    <asp:CheckBox ID="ediSKCRCDThu" runat="server" Text="Thu" /><asp:CheckBox ID="ediSKCRCDFri" runat="server" Text="Fri" /><asp:CheckBox ID="ediSKCRCDSat" runat="server" Text="Sat" /><br />
                    Update stamp hours: <asp:HiddenField ID="hfiSKCUpdateStampVals" runat="server" /><asp:DropDownList ID="ediSKCUpdateStampVals" runat="server" /><br />
                    Download: <asp:RadioButton ID="ediSKCDownloadHourly" runat="server" GroupName="Download" Text="Hourly" />
                    <asp:RadioButton ID="ediSKCDownloadDaily" runat="server" GroupName="Download" Text="Daily at" />
                    <asp:HiddenField ID="hfiSKCDownloadHour" runat="server" />
                    <asp:DropDownList ID="ediSKCDownloadHour" runat="server" AppendDataBoundItems="true" DataSource='<%# System.Linq.Enumerable.Range(0, 24) %>'><asp:ListItem Value="">(None)</asp:ListItem></asp:DropDownList><br />
                    Groups:
                    <asp:SqlDataSource ID="dsGroupList" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Name FROM [Group] ORDER BY Name" />
                    <asp:CheckBoxList ID="chkListKC_BndGK" runat="server" DataSourceID="dsGroupList" DataTextField="Name" DataValueField="ID" OnDataBound="chkListKC_BndGK_DataBound" />
                    Key conductors:
                    <asp:SqlDataSource ID="dsKeyConductorList" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Name FROM KeyConductor ORDER BY Name" />
                    <asp:CheckBoxList ID="chkListKC_BndKCKC" runat="server" DataSourceID="dsKeyConductorList" DataTextField="Name" DataValueField="ID" OnDataBound="chkListKC_BndKCKC_DataBound" />
                </InsertItemTemplate>
            </asp:FormView>
        </ContentTemplate>
    </asp:UpdatePanel>
    <script type="text/javascript">
        function kcDeleteConfirm() {
            var del = document.querySelector('[id$=btnEntityControlDelete]');
            if (del) del.onclick = function () { return confirm(document.getElementById('<%= resDeleteAlert.ClientID %>').innerHTML); };
        }
        if (window.Sys && Sys.Application) Sys.Application.add_load(kcDeleteConfirm); else window.onload = kcDeleteConfirm;
    </script>
</asp:Content>
