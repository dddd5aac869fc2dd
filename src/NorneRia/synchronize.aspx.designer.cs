namespace NorneRia
{
    public partial class Synchronize
    {
        protected global::System.Web.UI.UpdatePanel udpScheduler;

        protected global::System.Web.UI.WebControls.SqlDataSource dsKeyConductors;

        protected global::System.Web.UI.Timer Timer1;

        protected global::System.Web.UI.WebControls.Repeater rptSync;

        protected global::System.Web.UI.WebControls.Button btnSync2;
    }
}
