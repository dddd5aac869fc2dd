<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="NorneRia.Login" MasterPageFile="~/KCWebMgr.Master" Title="Login" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="resLogoutConfirm" runat="server" Visible="false" Text="Do you want to log out?" />
    <asp:Panel ID="pnlLogin" runat="server">
        <asp:Login ID="Login1" runat="server" OnAuthenticate="Login1_Authenticate" DisplayRememberMe="true" RememberMeText="Remember me" />
        <asp:Panel ID="pnlDemoAccounts" runat="server" Visible="false">
            <asp:Literal ID="LiteralResource1" runat="server" Text="Demo accounts:" />
            <asp:Literal ID="LiteralResource2" runat="server" Text="admin / admin" />
            <asp:Literal ID="LiteralResource3" runat="server" Text="" />
        </asp:Panel>
    </asp:Panel>
    <asp:Panel ID="pnlLoggedIn" runat="server">
        <asp:HiddenField ID="hdnPasswordComplexity" runat="server" />
        <asp:MultiView ID="mvAccount" runat="server" ActiveViewIndex="1">
            <asp:View ID="vwSimple" runat="server">
                <asp:Literal ID="LiteralResource0" runat="server" Text="Logged in as " />
                <asp:Label ID="lblLoginName" runat="server" />
                <asp:Button ID="btnLogout" runat="server" Text="Log out" OnClick="btnLogout_Click" />
            </asp:View>
            <asp:View ID="vwAccount" runat="server">
                <asp:SqlDataSource ID="dsUser" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" OnUpdating="dsUser_Updating"
                    SelectCommand="SELECT ID, Username, Description, Firstname, Lastname, EMail1, Phonenumber1 FROM dbo.[User] WHERE Username = @Username"
                    UpdateCommand="UPDATE dbo.[User] SET Description = @Description, Firstname = @Firstname, Lastname = @Lastname, EMail1 = @EMail1, Phonenumber1 = @Phonenumber1 WHERE ID = @ID">
                    <SelectParameters><asp:ControlParameter Name="Username" ControlID="lblLoginName" PropertyName="Text" /></SelectParameters>
                </asp:SqlDataSource>
                <asp:SqlDataSource ID="dsUserCredentials" runat="server" ConnectionString="<%$ ConnectionStrings:KCDataContext %>" OnUpdating="dsUserCredentials_Updating"
                    SelectCommand="SELECT ID, '' AS PASSWORD, UserPin AS USER_PIN, PasswordExpiresOn AS PASSWORD_EXPIRES_ON, PincodeExpiresOn AS PINCODE_EXPIRES_ON FROM dbo.[User] WHERE Username = @Username"
                    UpdateCommand="UPDATE dbo.[User] SET Password = @PASSWORD, UserPin = @USER_PIN, PasswordExpiresOn = @PASSWORD_EXPIRES_ON, PincodeExpiresOn = @PINCODE_EXPIRES_ON WHERE ID = @ID">
                    <SelectParameters><asp:ControlParameter Name="Username" ControlID="lblLoginName" PropertyName="Text" /></SelectParameters>
                    <UpdateParameters>
                        <asp:Parameter Name="PASSWORD" Type="String" />
                        <asp:Parameter Name="USER_PIN" Type="Int16" />
                        <asp:Parameter Name="PASSWORD_EXPIRES_ON" Type="DateTime" />
                        <asp:Parameter Name="PINCODE_EXPIRES_ON" Type="DateTime" />
                        <asp:Parameter Name="ID" Type="Int32" />
                    </UpdateParameters>
                </asp:SqlDataSource>
                <h3><asp:Literal ID="LiteralResource5" runat="server" Text="My profile" /></h3>
                <asp:FormView ID="fvwAccount" runat="server" DataSourceID="dsUser" DataKeyNames="ID" OnModeChanging="fvwAccount_ModeChanging">
                    <ItemTemplate>
                        <table>
                            <tr><td>User name</td><td><%# Eval("Username") %></td></tr>
                            <tr><td>Description</td><td><%# Eval("Description") %></td></tr>
                            <tr><td>First name</td><td><%# Eval("Firstname") %></td></tr>
                            <tr><td>Last name</td><td><%# Eval("Lastname") %></td></tr>
                            <tr><td>E-mail</td><td><%# Eval("EMail1") %></td></tr>
                            <tr><td>Phone</td><td><%# Eval("Phonenumber1") %></td></tr>
                        </table>
                        <asp:Panel ID="pnlButtons" runat="server"><asp:Button ID="btnEditProfile" runat="server" CommandName="Edit" Text="Edit" /></asp:Panel>
                        <asp:Panel ID="pnlPassword" runat="server" />
                    </ItemTemplate>
                    <EditItemTemplate>
                        <table>
                            <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" MaxLength="16" Text='<%# Bind("Description") %>' /></td></tr>
                            <tr><td>First name</td><td><asp:TextBox ID="txtFirstname" runat="server" Text='<%# Bind("Firstname") %>' /></td></tr>
                            <tr><td>Last name</td><td><asp:TextBox ID="txtLastname" runat="server" Text='<%# Bind("Lastname") %>' /></td></tr>
                            <tr><td>E-mail</td><td><asp:TextBox ID="txtEMail1" runat="server" Text='<%# Bind("EMail1") %>' /></td></tr>
                            <tr><td>Phone</td><td><asp:TextBox ID="txtPhonenumber1" runat="server" MaxLength="16" Text='<%# Bind("Phonenumber1") %>' /></td></tr>
                        </table>
                        <asp:Panel ID="pnlButtons" runat="server">
                            <asp:Button ID="btnUpdateProfile" runat="server" CommandName="Update" Text="Save" />
                            <asp:Button ID="btnCancelProfile" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                        </asp:Panel>
                    </EditItemTemplate>
                </asp:FormView>
                <h3><asp:Literal ID="LiteralResource6" runat="server" Text="Password and key pad PIN" /></h3>
                <asp:FormView ID="fvwPassword" runat="server" DataSourceID="dsUserCredentials" DataKeyNames="ID" OnModeChanging="fvwPassword_ModeChanging">
                    <ItemTemplate>
                        <%# GetExpireText("PasswordExpire", Eval("PASSWORD_EXPIRES_ON")) %>
                        <%# GetExpireText("PincodeExpire", Eval("PINCODE_EXPIRES_ON")) %>
                        <asp:Button ID="btnEditPassword" runat="server" CommandName="Edit" Text="Change password or PIN" />
                    </ItemTemplate>
                    <EditItemTemplate>
                        <table>
                            <tr><td>Current password</td><td><asp:TextBox ID="CurrentPasswordTextBox" runat="server" TextMode="Password" />
                                <asp:CustomValidator ID="CurrentPasswordTextBoxValidator" runat="server" ControlToValidate="CurrentPasswordTextBox" ValidateEmptyText="true"
                                    OnServerValidate="CurrentPasswordTextBoxValidator_ServerValidate" ErrorMessage="The current password is wrong." /></td></tr>
                            <tr><td>New password</td><td><asp:TextBox ID="PasswordTextBox" runat="server" TextMode="Password" Text='<%# Bind("PASSWORD") %>' /></td></tr>
                            <tr><td>Key pad PIN</td><td><asp:TextBox ID="UserPinTextBox" runat="server" MaxLength="4" Text='<%# Bind("USER_PIN") %>' />
                                <asp:CustomValidator ID="UserPinTextBoxValidator" runat="server" ControlToValidate="UserPinTextBox"
                                    OnServerValidate="UserPinTextBoxValidator_ServerValidate" ErrorMessage="This PIN is in use." /></td></tr>
                        </table>
                        <asp:Button ID="btnUpdatePassword" runat="server" CommandName="Update" Text="Save" />
                        <asp:Button ID="btnCancelPassword" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                    </EditItemTemplate>
                </asp:FormView>
                <asp:Literal ID="LiteralResource7" runat="server" Text="" />
                <asp:Button ID="btnLogout2" runat="server" Text="Log out" OnClick="btnLogout_Click" CausesValidation="false" />
            </asp:View>
        </asp:MultiView>
    </asp:Panel>
</asp:Content>
