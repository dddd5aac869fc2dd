<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/ConfigPages.Master" CodeBehind="ConfigReportSchedule.aspx.cs" Inherits="NorneRia.ConfigReportSchedule" EnableEventValidation="false" Title="Report schedules" %>
<%@ Register Src="~/Controls/EntityControl.ascx" TagPrefix="kc" TagName="EntityControl" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="resDeleteAlert" runat="server" Text="Delete this report schedule?" Style="display: none" />
    <asp:SqlDataSource ID="dsViews" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_SCHEMA = 'dbo' AND TABLE_NAME LIKE 'vw%' ORDER BY TABLE_NAME" />
    <asp:SqlDataSource ID="dsAllScheduleReports" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        SelectCommand="SELECT ID, Name, ViewName, RunTime, MailTo FROM ReportSchedule ORDER BY Name" />
    <asp:SqlDataSource ID="dsSingleSchedule" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>"
        OnInserting="dsSingleSchedule_Inserting" OnUpdating="dsSingleSchedule_Updating" OnInserted="dsSingleSchedule_Inserted" OnUpdated="dsSingleSchedule_Updated"
        SelectCommand="SELECT ID, Name, ViewName, RunDays, RunTime, MailTo FROM ReportSchedule WHERE ID = @ID"
        InsertCommand="INSERT INTO ReportSchedule (Name, ViewName, RunDays, RunTime, MailTo) VALUES (@Name, @ViewName, @RunDays, @RunTime, @MailTo)"
        UpdateCommand="UPDATE ReportSchedule SET Name = @Name, ViewName = @ViewName, RunDays = @RunDays, RunTime = @RunTime, MailTo = @MailTo WHERE ID = @ID"
        DeleteCommand="DELETE FROM ReportSchedule WHERE ID = @ID">
        <SelectParameters>
            <asp:ControlParameter Name="ID" ControlID="grdSchedule" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="Name" Type="String" /><asp:Parameter Name="ViewName" Type="String" /><asp:Parameter Name="RunDays" Type="Byte" />
            <asp:Parameter Name="RunTime" Type="Byte" DefaultValue="0" /><asp:Parameter Name="MailTo" Type="String" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="Name" Type="String" /><asp:Parameter Name="ViewName" Type="String" /><asp:Parameter Name="RunDays" Type="Byte" />
            <asp:Parameter Name="RunTime" Type="Byte" DefaultValue="0" /><asp:Parameter Name="MailTo" Type="String" /><asp:Parameter Name="ID" Type="Int32" />
        </UpdateParameters>
    </asp:SqlDataSource>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <kc:EntityControl ID="EntityControl" runat="server" OnClicked="EntityControl_Clicked" />
            <asp:GridView ID="grdSchedule" runat="server" DataSourceID="dsAllScheduleReports" DataKeyNames="ID" AutoGenerateColumns="false"
                OnSelectedIndexChanged="grdSchedule_SelectedIndexChanged" OnRowDataBound="grdSchedule_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="Name" HeaderText="Name" />
                    <asp:BoundField DataField="ViewName" HeaderText="Report" />
                    <asp:BoundField DataField="RunTime" HeaderText="Hour" />
                    <asp:BoundField DataField="MailTo" HeaderText="Mail to" />
                </Columns>
            </asp:GridView>
            <asp:FormView ID="fvwSchedule" runat="server" DataSourceID="dsSingleSchedule" DataKeyNames="ID" Visible="false" OnItemDeleted="fvwSchedule_ItemDeleted">
                <ItemTemplate>
                    Name: <%# Eval("Name") %><br />
                    Report: <%# Eval("ViewName") %><br />
                    Days: <asp:HiddenField ID="hdnViewReportScheduleRunDays" runat="server" Value='<%# Eval("RunDays") %>' /><asp:CheckBox ID="ViewReportScheduleRunDaysSun" runat="server" Text="Sun" Enabled="false" /> <asp:CheckBox ID="ViewReportScheduleRunDaysMon" runat="server" Text="Mon" Enabled="false" /> <asp:CheckBox ID="ViewReportScheduleRunDaysTue" runat="server" Text="Tue" Enabled="false" /> <asp:CheckBox ID="ViewReportScheduleRunDaysWed" runat="server" Text="Wed" Enabled="false" /> <asp:CheckBox ID="ViewReportScheduleRunDaysThu" runat="server" Text="Thu" Enabled="false" /> <asp:CheckBox ID="ViewReportScheduleRunDaysFri" runat="server" Text="Fri" Enabled="false" /> <asp:CheckBox ID="ViewReportScheduleRunDaysSat" runat="server" Text="Sat" Enabled="false" /><br />
                    Hour: <%# Eval("RunTime") %><br />
                    Mail to: <%# Eval("MailTo") %>
                </ItemTemplate>
                <EditItemTemplate>
                    Name: <asp:TextBox ID="txtName" runat="server" MaxLength="50" Text='<%# Bind("Name") %>' /><br />
                    Report: <asp:DropDownList ID="ddlViewName" runat="server" DataSourceID="dsViews" DataTextField="TABLE_NAME" DataValueField="TABLE_NAME" SelectedValue='<%# Bind("ViewName") %>' /><br />
                    Days: <asp:HiddenField ID="hdnEditReportScheduleRunDays" runat="server" Value='<%# Eval("RunDays") %>' /><asp:CheckBox ID="EditReportScheduleRunDaysSun" runat="server" Text="Sun" /> <asp:CheckBox ID="EditReportScheduleRunDaysMon" runat="server" Text="Mon" /> <asp:CheckBox ID="EditReportScheduleRunDaysTue" runat="server" Text="Tue" /> <asp:CheckBox ID="EditReportScheduleRunDaysWed" runat="server" Text="Wed" /> <asp:CheckBox ID="EditReportScheduleRunDaysThu" runat="server" Text="Thu" /> <asp:CheckBox ID="EditReportScheduleRunDaysFri" runat="server" Text="Fri" /> <asp:CheckBox ID="EditReportScheduleRunDaysSat" runat="server" Text="Sat" /><br />
                    Hour: <asp:TextBox ID="txtRunTime" runat="server" MaxLength="2" Text='<%# Bind("RunTime") %>' /><br />
                    Mail to: <asp:TextBox ID="txtMailTo" runat="server" MaxLength="150" Text='<%# Bind("MailTo") %>' />
                </EditItemTemplate>
                <InsertItemTemplate>
                    Name: <asp:TextBox ID="txtName" runat="server" MaxLength="50" Text='<%# Bind("Name") %>' /><br />
                    Report: <asp:DropDownList ID="ddlViewName" runat="server" DataSourceID="dsViews" DataTextField="TABLE_NAME" DataValueField="TABLE_NAME" SelectedValue='<%# Bind("ViewName") %>' /><br />
                    Days: <asp:CheckBox ID="InsertReportScheduleRunDaysSun" runat="server" Text="Sun" /> <asp:CheckBox ID="InsertReportScheduleRunDaysMon" runat="server" Text="Mon" /> <asp:CheckBox ID="InsertReportScheduleRunDaysTue" runat="server" Text="Tue" /> <asp:CheckBox ID="InsertReportScheduleRunDaysWed" runat="server" Text="Wed" /> <asp:CheckBox ID="InsertReportScheduleRunDaysThu" runat="server" Text="Thu" /> <asp:CheckBox ID="InsertReportScheduleRunDaysFri" runat="server" Text="Fri" /> <asp:CheckBox ID="InsertReportScheduleRunDaysSat" runat="server" Text="Sat" /><br />
                    Hour: <asp:TextBox ID="txtRunTime" runat="server" MaxLength="2" Text='<%# Bind("RunTime") %>' /><br />
                    Mail to: <asp:TextBox ID="txtMailTo" runat="server" MaxLength="150" Text='<%# Bind("MailTo") %>' />
                </InsertItemTemplate>
            </asp:FormView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
