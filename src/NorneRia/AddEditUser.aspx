<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/ConfigPages.Master" CodeBehind="AddEditUser.aspx.cs" Inherits="NorneRia.AddEditUser" Title="User" %>
<%@ Register Src="~/UserControls/SettingsMenu.ascx" TagPrefix="kc" TagName="SettingsMenu" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <kc:SettingsMenu ID="SettingsMenu" runat="server" />
    <h2><asp:Label ID="lblTitle" runat="server" Text="Add / edit user" /></h2>
    <table id="tblInputData" runat="server">
        <tr><td><asp:Label ID="Label1" runat="server" Text="User name" AssociatedControlID="tbUserName" /></td>
            <td><asp:TextBox ID="tbUserName" runat="server" MaxLength="100" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbUserName" Text="*" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidation" runat="server" ControlToValidate="tbUserName" ValidationExpression="^[\w.@-]{1,100}$" Text="Letters, digits, . @ - only" /></td></tr>
        <tr><td><asp:Label ID="Label2" runat="server" Text="Description" AssociatedControlID="tbDescription" /></td>
            <td><asp:TextBox ID="tbDescription" runat="server" MaxLength="16" /></td></tr>
        <tr><td><asp:Label ID="Label3" runat="server" Text="PIN code" AssociatedControlID="tbPinCode" /></td>
            <td><asp:TextBox ID="tbPinCode" runat="server" TextMode="Password" MaxLength="4" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="tbPinCode" ValidationExpression="^\d{1,4}$" Text="1 to 9999" /></td></tr>
        <tr><td><asp:Label ID="lblLast" runat="server" Text="Old PIN code" AssociatedControlID="tbOldPin" /></td>
            <td><asp:TextBox ID="tbOldPin" runat="server" TextMode="Password" MaxLength="4" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="tbOldPin" ValidationExpression="^\d{1,4}$" Text="1 to 9999" /></td></tr>
        <tr><td><asp:Label ID="Label4" runat="server" Text="Status and role" AssociatedControlID="ddlStatus" /></td>
            <td><asp:DropDownList ID="ddlStatus" runat="server">
                    <asp:ListItem Value="1" Text="Enabled" />
                    <asp:ListItem Value="0" Text="Disabled" />
                </asp:DropDownList>
                <asp:DropDownList ID="ddlRole" runat="server" DataTextField="Name" DataValueField="ID" /></td></tr>
    </table>
    <asp:Button ID="btnAttributes" runat="server" Text="Sites..." CausesValidation="false" />
    <ajaxToolkit:ModalPopupExtender ID="mdlPopupAttributes" runat="server" TargetControlID="btnAttributes" PopupControlID="pnlPopupAttributes" />
    <asp:Panel ID="pnlPopupAttributes" runat="server" Style="background: #fff; padding: 12px;">
        <input type="button" id="btnSitesAll" runat="server" value="All sites"
            onclick="var b=document.querySelectorAll('input[id*=BoundSiteIDs_]');for(var i=0;i<b.length;i++)b[i].checked=true;" />
        <asp:CheckBoxList ID="BoundSiteIDs" runat="server" DataTextField="Name" DataValueField="ID" />
        <a href="AddEditUser.aspx">Close</a>
    </asp:Panel>
</asp:Content>
