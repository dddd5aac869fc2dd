<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/KCWebMgr.Master" CodeBehind="ConfigAlerts.aspx.cs" Inherits="NorneRia.ConfigAlerts" EnableEventValidation="false" Title="Alerts" %>
<%@ Register Src="~/Controls/EntityControl.ascx" TagPrefix="kc" TagName="EntityControl" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="resDeleteAlert" runat="server" Text="Delete this alert?" Style="display: none" />
    <asp:SqlDataSource ID="dsUsers" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Username FROM [User] ORDER BY Username" />
    <asp:SqlDataSource ID="dsGroups" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Name FROM [Group] ORDER BY Name" />
    <asp:SqlDataSource ID="dsKeyConductors" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, Name FROM KeyConductor ORDER BY Name" />
    <asp:SqlDataSource ID="dsKeyChains" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" SelectCommand="SELECT ID, KeyLabel FROM KeyChain ORDER BY KeyLabel" />
    <asp:SqlDataSource ID="dsAllAlerts" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT ID, Name, Enabled, [Order], KCEventType, AlertLevel, MailTo FROM AlertFilter ORDER BY [Order]" />
    <asp:SqlDataSource ID="dsSingleAlert" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        OnInserting="dsSingleAlert_Inserting" OnUpdating="dsSingleAlert_Updating" OnInserted="dsSingleAlert_Inserted"
        SelectCommand="SELECT ID, Name, Enabled, [Order], UserID, GroupID, KeyConductorID, SolviRioID, KCEventType, TimeFrom, TimeTo, ActiveFlag, CAST(ISNULL(InactiveUser, 0) AS bit) AS InactiveUser, CAST(ISNULL(InactiveSolviRio, 0) AS bit) AS InactiveSolviRio, MailSubject, MailTo, CAST(ISNULL(MailToUser, 0) AS bit) AS MailToUser, MailTemplate, AlertLevel, ScriptEval FROM AlertFilter WHERE ID = @ID"
        InsertCommand="INSERT INTO AlertFilter (Name, Enabled, [Order], UserID, GroupID, KeyConductorID, SolviRioID, KCEventType, TimeFrom, TimeTo, ActiveFlag, InactiveUser, InactiveSolviRio, MailSubject, MailTo, MailToUser, MailTemplate, AlertLevel, ScriptEval) VALUES (@Name, @Enabled, @Order, @UserID, @GroupID, @KeyConductorID, @SolviRioID, @KCEventType, @TimeFrom, @TimeTo, @ActiveFlag, @InactiveUser, @InactiveSolviRio, @MailSubject, @MailTo, @MailToUser, @MailTemplate, @AlertLevel, @ScriptEval)"
        UpdateCommand="UPDATE AlertFilter SET Name = @Name, Enabled = @Enabled, [Order] = @Order, UserID = @UserID, GroupID = @GroupID, KeyConductorID = @KeyConductorID, SolviRioID = @SolviRioID, KCEventType = @KCEventType, TimeFrom = @TimeFrom, TimeTo = @TimeTo, ActiveFlag = @ActiveFlag, InactiveUser = @InactiveUser, InactiveSolviRio = @InactiveSolviRio, MailSubject = @MailSubject, MailTo = @MailTo, MailToUser = @MailToUser, MailTemplate = @MailTemplate, AlertLevel = @AlertLevel, ScriptEval = @ScriptEval WHERE ID = @ID"
        DeleteCommand="DELETE FROM AlertFilter WHERE ID = @ID">
        <SelectParameters>
            <asp:ControlParameter Name="ID" ControlID="grdAlerts" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="Order" Type="Int32" /><asp:Parameter Name="ActiveFlag" Type="Byte" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="Order" Type="Int32" /><asp:Parameter Name="ActiveFlag" Type="Byte" /><asp:Parameter Name="ID" Type="Int32" />
        </UpdateParameters>
        <DeleteParameters>
            <asp:Parameter Name="ID" Type="Int32" />
        </DeleteParameters>
    </asp:SqlDataSource>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <kc:EntityControl ID="EntityControl" runat="server" OnClicked="EntityControl_Clicked" />
            <asp:GridView ID="grdAlerts" runat="server" DataSourceID="dsAllAlerts" DataKeyNames="ID" AutoGenerateColumns="false"
                OnSelectedIndexChanged="grdAlerts_SelectedIndexChanged" OnRowDataBound="grdAlerts_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="Order" HeaderText="Order" />
                    <asp:BoundField DataField="Name" HeaderText="Name" />
                    <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
                    <asp:BoundField DataField="KCEventType" HeaderText="Event type" />
                    <asp:BoundField DataField="AlertLevel" HeaderText="Alert level" />
                    <asp:BoundField DataField="MailTo" HeaderText="Mail to" />
                </Columns>
            </asp:GridView>
            <asp:FormView ID="fvwAlert" runat="server" DataSourceID="dsSingleAlert" DataKeyNames="ID" Visible="false" OnItemDeleted="fvwAlert_ItemDeleted">
                <ItemTemplate>
                    Name: <%# Eval("Name") %><br />
                    Enabled: <%# Eval("Enabled") %><br />
                    Order: <%# Eval("Order") %><br />
                    User: <%# Eval("UserID") %>, group: <%# Eval("GroupID") %>, key conductor: <%# Eval("KeyConductorID") %>, key chain: <%# Eval("SolviRioID") %><br />
                    Event type: <%# Eval("KCEventType") %><br />
                    Hours: <%# Eval("TimeFrom") %> - <%# Eval("TimeTo") %>, days: <%# Eval("ActiveFlag") %><br />
                    Inactive user: <%# Eval("InactiveUser") %>, inactive key chain: <%# Eval("InactiveSolviRio") %><br />
                    Mail to: <%# Eval("MailTo") %>, to user: <%# Eval("MailToUser") %><br />
                    Subject: <%# Eval("MailSubject") %><br />
                    Template: <%# Eval("MailTemplate") %><br />
                    Alert level: <%# Eval("AlertLevel") %><br />
                    Script: <%# Eval("ScriptEval") %>
                </ItemTemplate>
                <EditItemTemplate>
                    Name: <asp:TextBox ID="txtName" runat="server" MaxLength="50" Text='<%# Bind("Name") %>' /><br />
                    Enabled: <asp:CheckBox ID="chkEnabled" runat="server" Checked='<%# Bind("Enabled") %>' /><br />
                    Order: <asp:TextBox ID="txtOrder" runat="server" Text='<%# Bind("Order") %>' /><br />
                    User: <asp:DropDownList ID="ddlUser" runat="server" DataSourceID="dsUsers" DataTextField="Username" DataValueField="ID" SelectedValue='<%# Bind("UserID") %>' OnDataBinding="PreventErrorOnbinding"><asp:ListItem Value="" /></asp:DropDownList>
                    Group: <asp:DropDownList ID="ddlGroup" runat="server" DataSourceID="dsGroups" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Bind("GroupID") %>' OnDataBinding="PreventErrorOnbinding"><asp:ListItem Value="" /></asp:DropDownList><br />
                    Key conductor: <asp:DropDownList ID="ddlKeyConductor" runat="server" DataSourceID="dsKeyConductors" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Bind("KeyConductorID") %>' OnDataBinding="PreventErrorOnbinding"><asp:ListItem Value="" /></asp:DropDownList>
                    Key chain: <asp:DropDownList ID="ddlSolviRio" runat="server" DataSourceID="dsKeyChains" DataTextField="KeyLabel" DataValueField="ID" SelectedValue='<%# Bind("SolviRioID") %>' OnDataBinding="PreventErrorOnbinding"><asp:ListItem Value="" /></asp:DropDownList><br />
                    Event type: <asp:TextBox ID="txtKCEventType" runat="server" Text='<%# Bind("KCEventType") %>' /><br />
                    Hours: <asp:TextBox ID="txtTimeFrom" runat="server" Text='<%# Bind("TimeFrom") %>' /> - <asp:TextBox ID="txtTimeTo" runat="server" Text='<%# Bind("TimeTo") %>' /><br />
                    Inactive user: <asp:CheckBox ID="chkInactiveUser" runat="server" Checked='<%# Bind("InactiveUser") %>' />
                    Inactive key chain: <asp:CheckBox ID="chkInactiveSolviRio" runat="server" Checked='<%# Bind("InactiveSolviRio") %>' /><br />
                    Mail to: <asp:TextBox ID="txtMailTo" runat="server" MaxLength="150" Text='<%# Bind("MailTo") %>' />
                    To user: <asp:CheckBox ID="chkMailToUser" runat="server" Checked='<%# Bind("MailToUser") %>' /><br />
                    Subject: <asp:TextBox ID="txtMailSubject" runat="server" MaxLength="150" Text='<%# Bind("MailSubject") %>' /><br />
                    Template: <asp:TextBox ID="txtMailTemplate" runat="server" TextMode="MultiLine" Text='<%# Bind("MailTemplate") %>' /><br />
                    Alert level: <asp:TextBox ID="txtAlertLevel" runat="server" Text='<%# Bind("AlertLevel") %>' /><br />
                    Script: <asp:TextBox ID="txtScriptEval" runat="server" TextMode="MultiLine" Text='<%# Bind("ScriptEval") %>' />
                </EditItemTemplate>
                <InsertItemTemplate>
                    Name: <asp:TextBox ID="txtName" runat="server" MaxLength="50" Text='<%# Bind("Name") %>' /><br />
                    Enabled: <asp:CheckBox ID="chkEnabled" runat="server" Checked='<%# Bind("Enabled") %>' /><br />
                    Order: <asp:TextBox ID="txtOrder" runat="server" Text='<%# Bind("Order") %>' /><br />
                    User: <asp:DropDownList ID="ddlUser" runat="server" DataSourceID="dsUsers" DataTextField="Username" DataValueField="ID" SelectedValue='<%# Bind("UserID") %>' OnDataBinding="PreventErrorOnbinding"><asp:ListItem Value="" /></asp:DropDownList>
                    Group: <asp:DropDownList ID="ddlGroup" runat="server" DataSourceID="dsGroups" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Bind("GroupID") %>' OnDataBinding="PreventErrorOnbinding"><asp:ListItem Value="" /></asp:DropDownList><br />
                    Key conductor: <asp:DropDownList ID="ddlKeyConductor" runat="server" DataSourceID="dsKeyConductors" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Bind("KeyConductorID") %>' OnDataBinding="PreventErrorOnbinding"><asp:ListItem Value="" /></asp:DropDownList>
                    Key chain: <asp:DropDownList ID="ddlSolviRio" runat="server" DataSourceID="dsKeyChains" DataTextField="KeyLabel" DataValueField="ID" SelectedValue='<%# Bind("SolviRioID") %>' OnDataBinding="PreventErrorOnbinding"><asp:ListItem Value="" /></asp:DropDownList><br />
                    Event type: <asp:TextBox ID="txtKCEventType" runat="server" Text='<%# Bind("KCEventType") %>' /><br />
                    Hours: <asp:TextBox ID="txtTimeFrom" runat="server" Text='<%# Bind("TimeFrom") %>' /> - <asp:TextBox ID="txtTimeTo" runat="server" Text='<%# Bind("TimeTo") %>' /><br />
                    Inactive user: <asp:CheckBox ID="chkInactiveUser" runat="server" Checked='<%# Bind("InactiveUser") %>' />
                    Inactive key chain: <asp:CheckBox ID="chkInactiveSolviRio" runat="server" Checked='<%# Bind("InactiveSolviRio") %>' /><br />
                    Mail to: <asp:TextBox ID="txtMailTo" runat="server" MaxLength="150" Text='<%# Bind("MailTo") %>' />
                    To user: <asp:CheckBox ID="chkMailToUser" runat="server" Checked='<%# Bind("MailToUser") %>' /><br />
                    Subject: <asp:TextBox ID="txtMailSubject" runat="server" MaxLength="150" Text='<%# Bind("MailSubject") %>' /><br />
                    Template: <asp:TextBox ID="txtMailTemplate" runat="server" TextMode="MultiLine" Text='<%# Bind("MailTemplate") %>' /><br />
                    Alert level: <asp:TextBox ID="txtAlertLevel" runat="server" Text='<%# Bind("AlertLevel") %>' /><br />
                    Script: <asp:TextBox ID="txtScriptEval" runat="server" TextMode="MultiLine" Text='<%# Bind("ScriptEval") %>' />
                </InsertItemTemplate>
            </asp:FormView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
