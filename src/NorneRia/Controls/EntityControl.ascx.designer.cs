namespace NorneRia.Controls
{
    public partial class EntityControl
    {
        protected global::System.Web.UI.WebControls.Panel pnlEntityControl;

        protected global::System.Web.UI.WebControls.ImageButton btnList;

        protected global::System.Web.UI.WebControls.ImageButton btnAdd;

        protected global::System.Web.UI.WebControls.ImageButton btnEntityControlDelete;

        protected global::System.Web.UI.WebControls.ImageButton btnEdit;

        protected global::System.Web.UI.WebControls.ImageButton btnUndo;

        protected global::System.Web.UI.WebControls.ImageButton btnEntityControlSave;
    }
}
