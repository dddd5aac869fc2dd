namespace NorneRia
{
    public partial class KeyCops
    {
        protected global::System.Web.UI.WebControls.Label resDeleteAlert;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.SqlDataSource dsKeyCops;

        protected global::System.Web.UI.WebControls.SqlDataSource dsSingleSolviRio;

        protected global::System.Web.UI.WebControls.SqlDataSource dsSites;

        protected global::System.Web.UI.WebControls.Panel pnlGrid;

        protected global::System.Web.UI.WebControls.Panel pnlFilter;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::AjaxControlToolkit.TextBoxWatermarkExtender txtSearch_TextBoxWatermarkExtender;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.DropDownList ddlSiteFilter;

        protected global::System.Web.UI.WebControls.DropDownList ddlGridPageSize;

        protected global::System.Web.UI.WebControls.GridView grdKeyCops;

        protected global::System.Web.UI.WebControls.FormView fvwSolviRio;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::NorneRia.Controls.EntityControl EntityControl;
    }
}
