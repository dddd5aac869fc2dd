namespace NorneRia
{
    public partial class Inventory
    {
        protected global::System.Web.UI.WebControls.SqlDataSource dsInventoryReports;

        protected global::System.Web.UI.WebControls.Literal LiteralResource0;

        protected global::System.Web.UI.WebControls.RadioButtonList optKeyConductors;

        protected global::System.Web.UI.WebControls.Label lblNoKeyConductors;

        protected global::System.Web.UI.WebControls.GridView grdReports;

        protected global::System.Web.UI.WebControls.Button btnStartStopInventory;

        protected global::System.Web.UI.WebControls.HiddenField hdnInventoryStarted;
    }
}
