namespace NorneRia
{
	public partial class ConfigRoles
	{
		protected global::System.Web.UI.WebControls.Label resDeleteRole;

		protected global::System.Web.UI.UpdatePanel UpdatePanel1;

		protected global::System.Web.UI.WebControls.SqlDataSource dsAllRoles;

		protected global::System.Web.UI.WebControls.SqlDataSource dsSingleRole;

		protected global::System.Web.UI.WebControls.Panel pnlWarnings;

		protected global::System.Web.UI.WebControls.Label lblNoDefaultRole;

		protected global::System.Web.UI.WebControls.Label lblMultipleDefault;

		protected global::System.Web.UI.WebControls.GridView grdRoles;

		protected global::System.Web.UI.WebControls.FormView fvwRole;

		protected global::NorneRia.Controls.EntityControl EntityControl;
	}
}
