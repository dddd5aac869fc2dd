namespace NorneRia
{
	public partial class ConfigReportSchedule
	{
		protected global::System.Web.UI.WebControls.Label resDeleteAlert;

		protected global::System.Web.UI.UpdatePanel UpdatePanel1;

		protected global::System.Web.UI.WebControls.SqlDataSource dsAllScheduleReports;

		protected global::System.Web.UI.WebControls.SqlDataSource dsSingleSchedule;

		protected global::System.Web.UI.WebControls.SqlDataSource dsViews;

		protected global::System.Web.UI.WebControls.GridView grdSchedule;

		protected global::System.Web.UI.WebControls.FormView fvwSchedule;

		protected global::NorneRia.Controls.EntityControl EntityControl;
	}
}
