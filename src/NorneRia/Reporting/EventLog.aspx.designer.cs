namespace NorneRia.Reporting
{
    public partial class EventLog
    {
        protected global::System.Web.UI.WebControls.TextBox txtDateFrom;
        protected global::System.Web.UI.WebControls.TextBox txtDateTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlKeyConductor;
        protected global::System.Web.UI.WebControls.DropDownList ddlAlertLevel;
        protected global::System.Web.UI.WebControls.DropDownList ddlGridPageSize;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.WebControls.SqlDataSource dsEventLog;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.Label lblSQL;
    }
}
