<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SettingsMenu.ascx.cs" Inherits="NorneRia.UserControls.SettingsMenu" %>
<div class="settingsmenu">
    <asp:HyperLink runat="server" NavigateUrl="~/ConfigRoles.aspx" Text="Roles" />
    <asp:HyperLink runat="server" NavigateUrl="~/ConfigReportSchedule.aspx" Text="Report schedules" />
    <asp:HyperLink runat="server" NavigateUrl="~/ConfigAlerts.aspx" Text="Alerts" />
    <asp:HyperLink runat="server" NavigateUrl="~/AddEditUser.aspx" Text="Add user" />
    <asp:HyperLink runat="server" NavigateUrl="~/AddEditRole.aspx" Text="Add role" />
</div>
