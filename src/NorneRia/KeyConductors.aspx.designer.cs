namespace NorneRia
{
    public partial class KeyConductors
    {
        protected global::System.Web.UI.WebControls.Label resDeleteAlert;

        protected global::System.Web.UI.WebControls.Label resDeleteDisabled;

        protected global::System.Web.UI.WebControls.HiddenField hdnCanEditKeyConductors;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.SqlDataSource dsKeyConductors;

        protected global::System.Web.UI.WebControls.SqlDataSource dsSingleKeyConductor;

        protected global::System.Web.UI.WebControls.SqlDataSource dsSites;

        protected global::System.Web.UI.WebControls.Panel pnlGrid;

        protected global::System.Web.UI.WebControls.Panel pnlFilter;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::AjaxControlToolkit.TextBoxWatermarkExtender txtSearch_TextBoxWatermarkExtender;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.DropDownList ddlSiteFilter;

        protected global::System.Web.UI.WebControls.DropDownList ddlGridPageSize;

        protected global::System.Web.UI.WebControls.GridView grdKeyConductors;

        protected global::System.Web.UI.WebControls.FormView fvwKeyConductor;

        protected global::NorneRia.Controls.EntityControl EntityControl;

        protected global::System.Web.UI.WebControls.Button btnPositionHidden1;

        protected global::System.Web.UI.WebControls.Button btnPositionHidden2;

        protected global::System.Web.UI.WebControls.HiddenField hdnPositionBoundKCKC;

        protected global::System.Web.UI.WebControls.Panel pnlPosition;

        protected global::System.Web.UI.WebControls.Literal LiteralResource57;

        protected global::System.Web.UI.WebControls.Literal LiteralResource58;

        protected global::System.Web.UI.WebControls.Label lblPosKeyConductor;

        protected global::System.Web.UI.WebControls.Literal LiteralResource59;

        protected global::System.Web.UI.WebControls.Label lblPosSolviRio;

        protected global::System.Web.UI.WebControls.Literal LiteralResource60;

        protected global::System.Web.UI.WebControls.Panel pnlPositionRadList;

        protected global::System.Web.UI.WebControls.RadioButtonList ddlPosition;

        protected global::System.Web.UI.WebControls.Button btnPosOK;

        protected global::System.Web.UI.WebControls.Button btnPosCancel;

        protected global::AjaxControlToolkit.ModalPopupExtender pnlPosition_ModalPopupExtender;
    }
}
