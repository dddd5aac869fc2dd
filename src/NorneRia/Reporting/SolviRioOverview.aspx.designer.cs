namespace NorneRia.Reporting
{
    public partial class SolviRioOverview
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlKeyConductor;
        protected global::System.Web.UI.WebControls.DropDownList ddlGridPageSize;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.WebControls.SqlDataSource dsSolviRioOverview;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
