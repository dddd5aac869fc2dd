namespace NorneRia
{
    public partial class Login
    {
        protected global::System.Web.UI.WebControls.Label resLogoutConfirm;
        protected global::System.Web.UI.WebControls.Panel pnlLogin;
        protected global::System.Web.UI.WebControls.Login Login1;
        protected global::System.Web.UI.WebControls.Panel pnlDemoAccounts;
        protected global::System.Web.UI.WebControls.Literal LiteralResource1;
        protected global::System.Web.UI.WebControls.Literal LiteralResource2;
        protected global::System.Web.UI.WebControls.Literal LiteralResource3;
        protected global::System.Web.UI.WebControls.Panel pnlLoggedIn;
        protected global::System.Web.UI.WebControls.HiddenField hdnPasswordComplexity;
        protected global::System.Web.UI.WebControls.MultiView mvAccount;
        protected global::System.Web.UI.WebControls.View vwSimple;
        protected global::System.Web.UI.WebControls.Literal LiteralResource0;
        protected global::System.Web.UI.WebControls.Label lblLoginName;
        protected global::System.Web.UI.WebControls.Button btnLogout;
        protected global::System.Web.UI.WebControls.View vwAccount;
        protected global::System.Web.UI.WebControls.SqlDataSource dsUser;
        protected global::System.Web.UI.WebControls.SqlDataSource dsUserCredentials;
        protected global::System.Web.UI.WebControls.Literal LiteralResource5;
        protected global::System.Web.UI.WebControls.Literal LiteralResource6;
        protected global::System.Web.UI.WebControls.Literal LiteralResource7;
        protected global::System.Web.UI.WebControls.FormView fvwAccount;
        protected global::System.Web.UI.WebControls.FormView fvwPassword;
        protected global::System.Web.UI.WebControls.Button btnLogout2;
    }
}
