<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="synchronize.aspx.cs" Inherits="NorneRia.Synchronize" MasterPageFile="~/KCWebMgr.Master" Title="Synchronize" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:SqlDataSource ID="dsKeyConductors" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" DataSourceMode="DataSet"
        SelectCommand="SELECT [ID], [Name], [LastSync], [NextSync], [LastLog], [LastLiveView] FROM [dbo].[KeyConductor] WHERE [Enabled] = 1 AND [InterfaceType] = 1 ORDER BY [Name]" />
    <asp:UpdatePanel ID="udpScheduler" runat="server">
        <ContentTemplate>
            <asp:Timer ID="Timer1" runat="server" Interval="10000" OnTick="Timer1_Tick" />
            <table>
                <asp:Repeater ID="rptSync" runat="server" DataSourceID="dsKeyConductors" OnItemDataBound="rptSync_ItemDataBound">
                    <ItemTemplate>
                        <tr>
                            <td><asp:HiddenField ID="hdnKeyConductorID" runat="server" Value='<%# Eval("ID") %>' /><asp:CheckBox ID="chkSync" runat="server" /></td>
                            <td><%# Eval("Name") %></td>
                            <td><asp:Image ID="imgStatus" runat="server" ImageUrl='<%# GetStatusImage(Eval("LastSync"), Eval("NextSync"), Eval("LastLog"), Eval("LastLiveView")) %>' /></td>
                            <td><%# GetSyncText(Eval("LastSync"), Eval("NextSync"), Eval("LastLog"), Eval("LastLiveView")) %></td>
                        </tr>
                    </ItemTemplate>
                </asp:Repeater>
            </table>
            <asp:Button ID="btnSync2" runat="server" Text="Synchronize" OnClick="btnSync2_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
