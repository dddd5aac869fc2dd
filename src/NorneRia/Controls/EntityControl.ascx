<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="EntityControl.ascx.cs" Inherits="NorneRia.Controls.EntityControl" %>
<asp:Panel ID="pnlEntityControl" runat="server">
    <asp:ImageButton ID="btnList" runat="server" ImageUrl="~/images/menu.png" AlternateText="List" ToolTip="List" OnClick="btnList_Click" CausesValidation="false" />
    <asp:ImageButton ID="btnAdd" runat="server" ImageUrl="~/images/menu.png" AlternateText="Add" ToolTip="Add" OnClick="btnAdd_Click" CausesValidation="false" />
    <asp:ImageButton ID="btnEntityControlDelete" runat="server" ImageUrl="~/images/menu.png" AlternateText="Delete" ToolTip="Delete" OnClick="btnEntityControlDelete_Click" CausesValidation="false" />
    <asp:ImageButton ID="btnEdit" runat="server" ImageUrl="~/images/menu.png" AlternateText="Edit" ToolTip="Edit" OnClick="btnEdit_Click" CausesValidation="false" />
    <asp:ImageButton ID="btnUndo" runat="server" ImageUrl="~/images/menu.png" AlternateText="Undo" ToolTip="Undo" OnClick="btnUndo_Click" CausesValidation="false" />
    <asp:ImageButton ID="btnEntityControlSave" runat="server" ImageUrl="~/images/menu.png" AlternateText="Save" ToolTip="Save" OnClick="btnEntityControlSave_Click" />
</asp:Panel>
