<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/ConfigPages.Master" CodeBehind="AddEditRole.aspx.cs" Inherits="NorneRia.AddEditRole" Title="Role" %>
<%@ Register Src="~/UserControls/SettingsMenu.ascx" TagPrefix="kc" TagName="SettingsMenu" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <kc:SettingsMenu ID="SettingsMenu" runat="server" />
    <h2><asp:Label ID="lblTitle" runat="server" Text="Add / edit role" /></h2>
    <table id="tblInputData" runat="server">
        <tr><td><asp:Label ID="Label1" runat="server" Text="Name" AssociatedControlID="txtName" /></td>
            <td><asp:TextBox ID="txtName" runat="server" MaxLength="50" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidatorName" runat="server" ControlToValidate="txtName" Text="*" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidatorRoleName" runat="server" ControlToValidate="txtName" ValidationExpression="^[^<>]{1,50}$" Text="Up to 50 characters, no &lt; &gt;" /></td></tr>
        <tr><td><asp:Label ID="Label2" runat="server" Text="Description" AssociatedControlID="txtDescription" /></td>
            <td><asp:TextBox ID="txtDescription" runat="server" MaxLength="255" /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="cbxIsDefaultRole" runat="server" Text="Default role" /></td></tr>
    </table>
    <asp:Button ID="btnAttributes" runat="server" Text="Attributes..." CausesValidation="false" />
    <ajaxToolkit:ModalPopupExtender ID="mdlPopupAttributes" runat="server" TargetControlID="btnAttributes" PopupControlID="pnlPopupAttributes" />
    <asp:Panel ID="pnlPopupAttributes" runat="server" Style="background: #fff; padding: 12px;">
        <a href="AddEditRole.aspx">Close</a>
    </asp:Panel>
</asp:Content>
