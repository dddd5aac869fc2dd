namespace NorneRia.Reporting
{
    public partial class Registrations
    {
        protected global::System.Web.UI.WebControls.TextBox txtDateFrom;
        protected global::System.Web.UI.WebControls.TextBox txtDateTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlKeyConductor;
        protected global::System.Web.UI.WebControls.Button btnEditSolviRioList;
        protected global::System.Web.UI.WebControls.Button btnEditUserList;
        protected global::System.Web.UI.WebControls.DropDownList ddlGridPageSize;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.WebControls.CheckBoxList chkLstKeyCops;
        protected global::AjaxControlToolkit.ModalPopupExtender pnlKeyCops_ModalPopupExtender;
        protected global::System.Web.UI.WebControls.CheckBoxList chkLstUsers;
        protected global::AjaxControlToolkit.ModalPopupExtender pnlUsers_ModalPopupExtender;
        protected global::System.Web.UI.WebControls.SqlDataSource dsSolviRioRegistrations;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.Label lblSQL;
    }
}
