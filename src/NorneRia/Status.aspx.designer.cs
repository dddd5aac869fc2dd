namespace NorneRia
{
    public partial class Status
    {
        protected global::System.Web.UI.WebControls.Button btnHiddenDetails;
        protected global::System.Web.UI.UpdatePanel udpStatus;
        protected global::System.Web.UI.WebControls.Panel pnlFilter;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::AjaxControlToolkit.TextBoxWatermarkExtender txtSearch_TextBoxWatermarkExtender;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.DropDownList cmbKeyConductor;
        protected global::System.Web.UI.WebControls.Button btnRefresh;
        protected global::System.Web.UI.WebControls.CheckBox chkAutoReload;
        protected global::System.Web.UI.Timer timAutoReload;
        protected global::System.Web.UI.WebControls.Button btnShowInfo;
        protected global::System.Web.UI.WebControls.Panel pnlOutOfDateWarning;
        protected global::System.Web.UI.WebControls.Literal LiteralResource0;
        protected global::System.Web.UI.WebControls.Label lblOutOfDate;
        protected global::System.Web.UI.WebControls.Literal LiteralResource1;
        protected global::System.Web.UI.WebControls.Literal LiteralResource2;
        protected global::System.Web.UI.WebControls.Literal LiteralResource7;
        protected global::NorneRia.Controls.SingleRow SingleRow1;
        protected global::NorneRia.Controls.SingleRow SingleRow2;
        protected global::NorneRia.Controls.SingleRow SingleRow3;
        protected global::NorneRia.Controls.SingleRow SingleRow4;
        protected global::NorneRia.Controls.SingleRow SingleRow5;
        protected global::NorneRia.Controls.SingleRow SingleRow6;
        protected global::NorneRia.Controls.SingleRow SingleRow7;
        protected global::NorneRia.Controls.SingleRow SingleRow8;
        protected global::NorneRia.Controls.SingleRow SingleRow9;
        protected global::NorneRia.Controls.SingleRow SingleRow10;
        protected global::NorneRia.Controls.SingleRow SingleRow11;
        protected global::NorneRia.Controls.SingleRow SingleRow12;
        protected global::NorneRia.Controls.SingleRow SingleRow13;
        protected global::NorneRia.Controls.SingleRow SingleRow14;
        protected global::NorneRia.Controls.SingleRow SingleRow15;
        protected global::System.Web.UI.WebControls.Panel pnlSlotDetails;
        protected global::System.Web.UI.UpdatePanel updDetails;
        protected global::System.Web.UI.WebControls.Literal LiteralResource3;
        protected global::System.Web.UI.WebControls.Label lblDetailsPosition;
        protected global::System.Web.UI.WebControls.Literal LiteralResource4;
        protected global::System.Web.UI.WebControls.Label lblDetailsStatus;
        protected global::System.Web.UI.WebControls.Literal LiteralResource5;
        protected global::System.Web.UI.WebControls.Label lblDetailsLabel;
        protected global::System.Web.UI.WebControls.Literal LiteralResource6;
        protected global::System.Web.UI.WebControls.Label lblDetailsDesc;
        protected global::System.Web.UI.WebControls.Label lblCurrentLocation;
        protected global::System.Web.UI.WebControls.Literal LiteralResource8;
        protected global::System.Web.UI.WebControls.Label lblDetailsReservation;
        protected global::System.Web.UI.WebControls.Label lblRemoteRelease;
        protected global::System.Web.UI.WebControls.Panel pnlRemoteRelease;
        protected global::System.Web.UI.WebControls.Literal LiteralResource9;
        protected global::System.Web.UI.WebControls.DropDownList ddlRemoteReleaseUser;
        protected global::System.Web.UI.WebControls.Literal LiteralResource10;
        protected global::System.Web.UI.WebControls.RadioButtonList optRemoteReleaseReason;
        protected global::System.Web.UI.WebControls.Button btnRemoteRelease;
        protected global::System.Web.UI.WebControls.HiddenField hdnSolviRioID;
        protected global::System.Web.UI.WebControls.Button btnDetailsClose;
        protected global::AjaxControlToolkit.ModalPopupExtender pnlSlotDetails_ModalPopupExtender;
    }
}
