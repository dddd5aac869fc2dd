namespace NorneRia
{
    public partial class Reservation
    {
        protected System.Web.UI.WebControls.Button btnHiddenView;
        protected System.Web.UI.WebControls.Button btnHiddenEdit;
        protected System.Web.UI.UpdatePanel udpScheduler;
        protected System.Web.UI.WebControls.Literal LiteralResource0;
        protected System.Web.UI.WebControls.DropDownList cmbKeyConductor;
        protected System.Web.UI.WebControls.Literal LiteralResource1;
        protected System.Web.UI.WebControls.DropDownList cmbUser;
        protected System.Web.UI.WebControls.Literal LiteralResource2;
        protected System.Web.UI.WebControls.TextBox txtDate;
        protected AjaxControlToolkit.CalendarExtender txtDateExt;
        protected DayPilot.Web.Ui.DayPilotScheduler dpsReservations;
        protected System.Web.UI.WebControls.Panel pnlDetails;
        protected System.Web.UI.WebControls.Literal LiteralResource4;
        protected System.Web.UI.UpdatePanel udpDetails;
        protected System.Web.UI.WebControls.HiddenField fldDetailsID;
        protected System.Web.UI.WebControls.Literal LiteralResource5;
        protected System.Web.UI.WebControls.Label lblDetailsKeyConductor;
        protected System.Web.UI.WebControls.Literal LiteralResource6;
        protected System.Web.UI.WebControls.Label lblDetailsUser;
        protected System.Web.UI.WebControls.Literal LiteralResource7;
        protected System.Web.UI.WebControls.Label lblDetailsSolviRio;
        protected System.Web.UI.WebControls.Literal LiteralResource8;
        protected System.Web.UI.WebControls.Label lblDetailsGroup;
        protected System.Web.UI.WebControls.Literal LiteralResource9;
        protected System.Web.UI.WebControls.Label lblDetailsFrom;
        protected System.Web.UI.WebControls.Literal LiteralResource10;
        protected System.Web.UI.WebControls.Label lblDetailsTo;
        protected System.Web.UI.WebControls.Literal LiteralResource11;
        protected System.Web.UI.WebControls.Label lblDetailsStatus;
        protected System.Web.UI.WebControls.Literal LiteralResource12;
        protected System.Web.UI.WebControls.Label lblDetailsRemarks;
        protected System.Web.UI.WebControls.Button btnDetailsOK;
        protected System.Web.UI.WebControls.Button btnDetailsEdit;
        protected AjaxControlToolkit.ModalPopupExtender pnlDetails_ModalPopupExtender;
        protected System.Web.UI.WebControls.Panel pnlEdit;
        protected System.Web.UI.WebControls.Literal LiteralResource13;
        protected System.Web.UI.UpdatePanel udpEditor;
        protected System.Web.UI.WebControls.HiddenField fldEditID;
        protected System.Web.UI.WebControls.Label lblEditError;
        protected System.Web.UI.WebControls.Literal LiteralResource14;
        protected System.Web.UI.WebControls.DropDownList cmbEditKeyConductor;
        protected System.Web.UI.WebControls.Literal LiteralResource15;
        protected System.Web.UI.WebControls.DropDownList cmbEditUser;
        protected System.Web.UI.WebControls.Literal LiteralResource16;
        protected System.Web.UI.WebControls.DropDownList cmbEditSolviRio;
        protected System.Web.UI.WebControls.Literal LiteralResource17;
        protected System.Web.UI.WebControls.Literal LiteralResource19;
        protected System.Web.UI.WebControls.TextBox txtEditDateStart;
        protected AjaxControlToolkit.CalendarExtender txtEditDateStart_CalendarExtender;
        protected System.Web.UI.WebControls.DropDownList cmbEditTimeStart;
        protected System.Web.UI.WebControls.Literal LiteralResource20;
        protected System.Web.UI.WebControls.TextBox txtEditDateEnd;
        protected AjaxControlToolkit.CalendarExtender txtEditDateEnd_CalendarExtender;
        protected System.Web.UI.WebControls.DropDownList cmbEditTimeEnd;
        protected System.Web.UI.WebControls.Literal LiteralResource21;
        protected System.Web.UI.WebControls.Literal LiteralResource22;
        protected System.Web.UI.WebControls.TextBox txtEditRemarks;
        protected System.Web.UI.WebControls.Button btnEditSave;
        protected System.Web.UI.WebControls.Button btnEditCancel;
        protected System.Web.UI.WebControls.Button btnEditDelete;
        protected AjaxControlToolkit.ModalPopupExtender pnlEdit_ModalPopupExtender;
    }
}
