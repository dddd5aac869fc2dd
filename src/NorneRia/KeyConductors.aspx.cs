/*
 * Code-behind for a page that lists key conductors in a paged grid and shows one at a time in a
 * form view for viewing, editing, inserting and deleting, all driven by the shared EntityControl
 * toolbar. Page_Load takes the data context, settings and current user from the master page, and
 * Page_LoadComplete decides which toolbar actions are offered. Page_PreRenderComplete refills the
 * form's drop-down lists and check boxes from hidden fields that hold the bound values. On save,
 * SetDatafieldValue turns those controls back into SQL parameters of the single-record data
 * source, and the ticked key chains are stored as slot-numbered binding rows through the LINQ
 * context, both on update and after insert. A modal popup lets the user move one binding to
 * another free slot.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using NorneRia.Classes;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using MultiLang;
using NorneRia.Controls;
using System.Globalization;
using AjaxControlToolkit;

namespace NorneRia
{
    public partial class KeyConductors : System.Web.UI.Page
    {
        /// <summary>
        /// One NLog logger shared by all instances of the page; only the site preselection and the
        /// timestamp validator write to it.
        /// </summary>
        private static NLog.Logger mLogger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// LINQ to SQL context taken from the master page on each load; every key chain binding
        /// read and write below goes through it and reaches the database only on SubmitChanges.
        /// </summary>
        KCDataDataContext _DB;

        /// <summary>
        /// Settings from the master page, used for the license limit on adding conductors and to
        /// stamp the last database change after writes.
        /// </summary>
        DBSettings _DBSettings;

        /// <summary>
        /// Set in Page_Load; the role decides the view, edit and delete rights, and the user's ID
        /// picks the default site on insert.
        /// </summary>
        User _CurrentUser;
        Role _CurrentUserRole;

        /// <summary>
        /// Set by either Validate override, so FixValidationError can tell a page that was never
        /// validated from one whose validation failed; reading Page.IsValid before any validation
        /// has run throws in ASP.NET.
        /// </summary>
        bool _ValidateCalled = false;

        /// <summary>
        /// Runs on every request, so the fields above are only usable in handlers that run after
        /// it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The cast requires the master page to implement IKCMasterPage; any other master
            // throws InvalidCastException here.
            IKCMasterPage pageMaster = (IKCMasterPage)this.Page.Master;

            _DB = pageMaster.Database;
            _DBSettings = pageMaster.DatabaseSettings;

            _CurrentUser = pageMaster.CurrentUser;
            _CurrentUserRole = pageMaster.CurrentUserRole;

            WebHelpers.HasPermission(_DB, _CurrentUserRole, RolePermission.CanViewKeyConductors);

            // The cookie is read only on the first request; on postbacks the grid keeps the page
            // size it holds in its view state.
            if (!IsPostBack)
            {
                if (Request.Cookies["GridPageSize"] != null)
                {
                    // Each cookie value is paired with the list position showing the same size, so
                    // this mapping expects the list order 15, 30, 50, 100; any other value, for
                    // example "25", falls back to 15 at index 0.
                    switch (Request.Cookies["GridPageSize"].Value)
                    {
                        case "30":
                            ddlGridPageSize.SelectedIndex = 1;
                            grdKeyConductors.PageSize = 30;
                            break;
                        case "50":
                            ddlGridPageSize.SelectedIndex = 2;
                            grdKeyConductors.PageSize = 50;
                            break;
                        case "100":
                            ddlGridPageSize.SelectedIndex = 3;
                            grdKeyConductors.PageSize = 100;
                            break;
                        default:
                            ddlGridPageSize.SelectedIndex = 0;
                            grdKeyConductors.PageSize = 15;
                            break;
                    }
                }
                else
                {
                    ddlGridPageSize.SelectedIndex = 0;
                    grdKeyConductors.PageSize = 15;
                }
            }

            //set watermark text for keykonductor
            txtSearch_TextBoxWatermarkExtender.WatermarkText = Localizer.ml_string(2304, "KeyConductor");

            //ToolTips
            ddlGridPageSize.ToolTip = Localizer.ml_string(2305, "Set Grid-Page-Size");
        }

        /// <summary>
        /// Runs after all postback event handlers, so the toolbar mode reflects the final
        /// visibility and form mode those handlers chose in this request.
        /// </summary>
        protected void Page_LoadComplete(object sender, EventArgs e)
        {
            // Set EntityControlMode
            if (pnlGrid.Visible)
            {
                EntityControl.ControlMode = EntityControlMode.List;
            }
            else
            {
                // Edit and Insert both fall to the default branch and show the toolbar in form
                // mode.
                switch (fvwKeyConductor.CurrentMode)
                {
                    case FormViewMode.ReadOnly:
                        EntityControl.ControlMode = EntityControlMode.ReadOnly;
                        break;
                    default:
                        EntityControl.ControlMode = EntityControlMode.Form;
                        break;
                }
            }

            EntityControl.CanEdit = _CurrentUserRole.CanEditKeyConductors;
            EntityControl.CanDelete = _CurrentUserRole.CanDelete;

            // With a limited license, Add is switched off once the table holds as many conductors
            // as allowed, for example 25 rows against a maximum of 25; the count covers every row
            // in the table, not only those the grid shows.
            if (_DBSettings.License.LimitMaxKeyConductors)
            {
                if (_DB.KeyConductors.Select(kc => kc).Count() >= _DBSettings.License.GetMaxKeyConductors)
                {
                    EntityControl.CanAdd = false;
                }
            }

            // bool.ToString writes "True" or "False", which puts the edit right into the rendered
            // page.
            hdnCanEditKeyConductors.Value = _CurrentUserRole.CanEditKeyConductors.ToString();
        }

        /// <summary>
        /// Runs after all data binding, so the lists built there are the ones that get rendered.
        /// </summary>
        protected void Page_PreRenderComplete(object sender, EventArgs e)
        {
            FixValidationError();
        }

        /// <summary>
        /// Marks that validation ran, then delegates to the base class.
        /// </summary>
        public override void Validate()
        {
            _ValidateCalled = true;
            base.Validate();
        }

        /// <summary>
        /// Validation started through a validation group arrives through this overload, so it needs
        /// the same flag.
        /// </summary>
        public override void Validate(string validationGroup)
        {
            _ValidateCalled = true;
            base.Validate(validationGroup);
        }

        /// <summary>
        /// Rebuilds the form's drop-down lists and check boxes on each render from hidden fields
        /// that carry the bound column values, so the shown choice matches the record. Control IDs
        /// are built from a mode suffix, so every template must name its controls "hdn", "ddl" or
        /// "chk" plus the suffix plus the field, for example "ddlEditNumberOfUses". Each section is
        /// skipped silently when its controls are absent from the current template.
        /// </summary>
        private void FixValidationError()
        {
            //keep the user's input if the validation has failed
            if (_ValidateCalled && !this.Page.IsValid) return;

            //and only continue if we have a fvw
            if (!fvwKeyConductor.Visible) return;

            // "Reg" stays for read-only mode, the one mode the switch below does not name.
            var formEditInsertSuffix = "Reg";

            //get right fvw suffix
            switch (fvwKeyConductor.CurrentMode)
            {
                case FormViewMode.Edit:

                    formEditInsertSuffix = "Edit";
                    break;

                case FormViewMode.Insert:

                    formEditInsertSuffix = "Ins";
                    break;
            }

            //======================
            // NumberOfUses
            //======================

            var hdnNumberOfUses = (HiddenField)WebHelpers.FindControlById(fvwKeyConductor, $"hdn{formEditInsertSuffix}NumberOfUses", 0);
            // The hidden field holds the stored use counter, and the list shows it in steps of
            // twelve.
            var ddlNumberOfUses = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, $"ddl{formEditInsertSuffix}NumberOfUses", 0);

            if (hdnNumberOfUses != null && ddlNumberOfUses != null)
            {
                // Cleared first because this runs on every render and the list's items persist
                // across postbacks; otherwise the sixteen items would be added again.
                ddlNumberOfUses.Items.Clear();

                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(135, "1 time only"), "1"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(136, "2 times"), "2"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(137, "3 times"), "3"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(138, "4 times"), "4"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(139, "5 times"), "5"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(140, "6 times"), "6"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(141, "7 times"), "7"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(142, "8 times"), "8"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(143, "9 times"), "9"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(144, "10 times"), "10"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(145, "11 times"), "11"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(146, "12 times"), "12"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(147, "13 times"), "13"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(148, "14 times"), "14"));
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(149, "15 times"), "15"));
                // The last item's value is 250 while the first fifteen are 1 to 15; the selected
                // position, not the item value, is what SetDatafieldValue saves.
                ddlNumberOfUses.Items.Add(new ListItem(Localizer.ml_string(2515, "Multiple use within timeframe "), "250"));

                // When the hidden value does not parse, TryParse sets numberOfUses to 0 in place
                // of this initial 12, which also lands on the default case.
                var numberOfUses = 12;
                int.TryParse(hdnNumberOfUses.Value, out numberOfUses);

                // Stored counters are multiples of twelve: a counter of n×12 selects position n−1,
                // so 36 shows "3 times" at index 2, and 250 selects the timeframe item at index
                // 15. SetDatafieldValue applies the reverse rule 12×(index+1) when saving.
                switch (numberOfUses)
                {
                    case 12:
                        ddlNumberOfUses.SelectedIndex = 0;
                        break;

                    case 24:
                        ddlNumberOfUses.SelectedIndex = 1;
                        break;

                    case 36:
                        ddlNumberOfUses.SelectedIndex = 2;
                        break;

                    case 48:
                        ddlNumberOfUses.SelectedIndex = 3;
                        break;

                    case 60:
                        ddlNumberOfUses.SelectedIndex = 4;
                        break;

                    case 72:
                        ddlNumberOfUses.SelectedIndex = 5;
                        break;

                    case 84:
                        ddlNumberOfUses.SelectedIndex = 6;
                        break;

                    case 96:
                        ddlNumberOfUses.SelectedIndex = 7;
                        break;

                    case 108:
                        ddlNumberOfUses.SelectedIndex = 8;
                        break;

                    case 120:
                        ddlNumberOfUses.SelectedIndex = 9;
                        break;

                    case 132:
                        ddlNumberOfUses.SelectedIndex = 10;
                        break;

                    case 144:
                        ddlNumberOfUses.SelectedIndex = 11;
                        break;

                    case 156:
                        ddlNumberOfUses.SelectedIndex = 12;
                        break;

                    case 168:
                        ddlNumberOfUses.SelectedIndex = 13;
                        break;

                    case 180:
                        ddlNumberOfUses.SelectedIndex = 14;
                        break;

                    case 250:
                        ddlNumberOfUses.SelectedIndex = 15;
                        break;

                    // Any other counter, including 0, selects "1 time only".
                    default:
                        ddlNumberOfUses.SelectedIndex = 0;
                        break;
                }
            }

            //======================
            // InterfaceType
            //======================

            var hdnInterfaceType = (HiddenField)WebHelpers.FindControlById(fvwKeyConductor, $"hdn{formEditInsertSuffix}kcIntType", 0);
            var ddlInterfaceType = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, $"ddl{formEditInsertSuffix}kcIntType", 0);

            // Only TCP and Application are offered; a stored value that is not Application, or
            // cannot be parsed, shows TCP.
            if (hdnInterfaceType != null && ddlInterfaceType != null)
            {
                ddlInterfaceType.Items.Clear();

                ddlInterfaceType.Items.Add(new ListItem(Localizer.ml_string(151, "TCP/IP"), Convert.ToInt32(KCEnums.InterfaceType.TCP).ToString()));
                ddlInterfaceType.Items.Add(new ListItem(Localizer.ml_string(152, "Application"), Convert.ToInt32(KCEnums.InterfaceType.Application).ToString()));

                var interfaceType = KCEnums.InterfaceType.TCP;
                // Enum.TryParse accepts a member name or its number; on failure it sets the enum's
                // zero value in place of TCP from the line above.
                Enum.TryParse(hdnInterfaceType.Value, out interfaceType);

                if (interfaceType == KCEnums.InterfaceType.Application)
                {
                    ddlInterfaceType.SelectedIndex = 1;
                }
                else
                {
                    ddlInterfaceType.SelectedIndex = 0;
                }
            }

            //======================
            // LoginMethod
            //======================

            var hdnLoginMethod = (HiddenField)WebHelpers.FindControlById(fvwKeyConductor, $"hdn{formEditInsertSuffix}kcLogin", 0);
            var ddlLoginMethod = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, $"ddl{formEditInsertSuffix}kcLogin", 0);

            if (hdnLoginMethod != null && ddlLoginMethod != null)
            {
                // The nine items follow the same order as the positions the switch below selects;
                // SetDatafieldValue saves the position, mapped to a stored number, not the item
                // value.
                ddlLoginMethod.Items.Clear();

                ddlLoginMethod.Items.Add(new ListItem(Localizer.ml_string(156, "UserCode and PinCode"), Convert.ToInt32(KCEnums.LoginMethod.UserCodeAndPinCode).ToString()));
                ddlLoginMethod.Items.Add(new ListItem(Localizer.ml_string(157, "PinCode only"), Convert.ToInt32(KCEnums.LoginMethod.PinCodeOnly).ToString()));
                ddlLoginMethod.Items.Add(new ListItem(Localizer.ml_string(158, "SwipeCard and PinCode"), Convert.ToInt32(KCEnums.LoginMethod.SwipeCardAndPinCode).ToString()));
                ddlLoginMethod.Items.Add(new ListItem(Localizer.ml_string(1968, "SwipeCard only"), Convert.ToInt32(KCEnums.LoginMethod.SwipecardOnly).ToString()));
                ddlLoginMethod.Items.Add(new ListItem(Localizer.ml_string(1969, "UserCode or SwipeCard with PinCode"), Convert.ToInt32(KCEnums.LoginMethod.UserCodeOrSwipeCardAndPinCode).ToString()));
                ddlLoginMethod.Items.Add(new ListItem(Localizer.ml_string(1970, "UserCode and PinCode external"), Convert.ToInt32(KCEnums.LoginMethod.UserCodeAndPinCodeExternal).ToString()));
                ddlLoginMethod.Items.Add(new ListItem(Localizer.ml_string(1971, "PinCode only external"), Convert.ToInt32(KCEnums.LoginMethod.PinCodeOnlyExternal).ToString()));
                ddlLoginMethod.Items.Add(new ListItem(Localizer.ml_string(1972, "SwipeCard and PinCode external"), Convert.ToInt32(KCEnums.LoginMethod.SwipeCardAndPinCodeExternal).ToString()));
                ddlLoginMethod.Items.Add(new ListItem(Localizer.ml_string(1973, "SwipeCard only external"), Convert.ToInt32(KCEnums.LoginMethod.SwipecardOnlyExternal).ToString()));

                var loginMethod = KCEnums.LoginMethod.UserCodeAndPinCode;
                // On failure Enum.TryParse sets loginMethod to the enum's zero value.
                Enum.TryParse(hdnLoginMethod.Value, out loginMethod);

                switch (loginMethod)
                {
                    case KCEnums.LoginMethod.UserCodeAndPinCode:
                        ddlLoginMethod.SelectedIndex = 0;
                        break;

                    case KCEnums.LoginMethod.PinCodeOnly:
                        ddlLoginMethod.SelectedIndex = 1;
                        break;

                    case KCEnums.LoginMethod.SwipeCardAndPinCode:
                        ddlLoginMethod.SelectedIndex = 2;
                        break;

                    case KCEnums.LoginMethod.SwipecardOnly:
                        ddlLoginMethod.SelectedIndex = 3;
                        break;

                    case KCEnums.LoginMethod.UserCodeOrSwipeCardAndPinCode:
                        ddlLoginMethod.SelectedIndex = 4;
                        break;

                    case KCEnums.LoginMethod.UserCodeAndPinCodeExternal:
                        ddlLoginMethod.SelectedIndex = 5;
                        break;

                    case KCEnums.LoginMethod.PinCodeOnlyExternal:
                        ddlLoginMethod.SelectedIndex = 6;
                        break;

                    case KCEnums.LoginMethod.SwipeCardAndPinCodeExternal:
                        ddlLoginMethod.SelectedIndex = 7;
                        break;

                    case KCEnums.LoginMethod.SwipecardOnlyExternal:
                        ddlLoginMethod.SelectedIndex = 8;
                        break;

                    case KCEnums.LoginMethod.UserCodeOrSwipeCardAndPinCodeExternal:
                        ddlLoginMethod.SelectedIndex = 9;
                        break;
                }
            }

            //======================
            // MasterKeyConductor
            //======================

            var hdnMasterKeyConductor = (HiddenField)WebHelpers.FindControlById(fvwKeyConductor, $"hdn{formEditInsertSuffix}kcIsMasterKC", 0);
            var ddlMasterKeyConductor = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, $"ddl{formEditInsertSuffix}kcIsMasterKC", 0);

            // The list is only rebuilt when both the hidden field and the list exist in the
            // current template.
            if (hdnMasterKeyConductor != null && ddlMasterKeyConductor != null)
            {
                ddlMasterKeyConductor.Items.Clear();

                ddlMasterKeyConductor.Items.Add(new ListItem(Localizer.ml_string(164, "Undefined"), ((int)KCEnums.CopType.Undefined).ToString()));
                ddlMasterKeyConductor.Items.Add(new ListItem(Localizer.ml_string(165, "Normal KeyConductor"), ((int)KCEnums.CopType.Normal).ToString()));
                ddlMasterKeyConductor.Items.Add(new ListItem(Localizer.ml_string(166, "Master KeyConductor"), ((int)KCEnums.CopType.MasterWithLoginRights).ToString()));
                ddlMasterKeyConductor.Items.Add(new ListItem(Localizer.ml_string(167, "Master KeyConductor with Keychains"), ((int)KCEnums.CopType.MasterWithLoginAndKeyChainRights).ToString()));
                ddlMasterKeyConductor.Items.Add(new ListItem(Localizer.ml_string(168, "Master KeyConductor with Code"), ((int)KCEnums.CopType.MasterCodeWithLoginRights).ToString()));
                ddlMasterKeyConductor.Items.Add(new ListItem(Localizer.ml_string(169, "Master KeyConductor for Admin/Library Mode"), ((int)KCEnums.CopType.MasterCodeWithLoginRightsForMaintenace).ToString()));
                ddlMasterKeyConductor.Items.Add(new ListItem(Localizer.ml_string(170, "Master KeyConductor Comparison"), ((int)KCEnums.CopType.MasterComparison).ToString()));
                // This item's text does not go through Localizer, so it reads the same in every
                // language.
                ddlMasterKeyConductor.Items.Add(new ListItem("Special KeyConductor for KeyMapping ", ((int)KCEnums.CopType.KeyMappingPackage).ToString()));

                int masterKeyConductorIndex = 0;
                // The stored type number is used directly as the list position, so this holds only
                // while each item's enum value equals its position; SetDatafieldValue saves
                // SelectedIndex back, which keeps the two in step. A value that does not parse
                // gives 0, the first item.
                int.TryParse(hdnMasterKeyConductor.Value, out masterKeyConductorIndex);

                ddlMasterKeyConductor.SelectedIndex = masterKeyConductorIndex;
            }

            //======================
            // OpenKeyCard Mode
            //======================

            var hdnOpenKeyCardMode = (HiddenField)WebHelpers.FindControlById(fvwKeyConductor, $"hdn{formEditInsertSuffix}OpenKeyCardMode", 0);
            var ddlOpenKeyCardMode = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, $"ddl{formEditInsertSuffix}OpenKeyCardMode", 0);

            if (hdnOpenKeyCardMode != null && ddlOpenKeyCardMode != null)
            {
                ddlOpenKeyCardMode.Items.Clear();

                ddlOpenKeyCardMode.Items.Add(new ListItem(Localizer.ml_string(1277, "Undefined"), Convert.ToInt32(KCEnums.OpenKeyCardMode.Undefined).ToString()));
                ddlOpenKeyCardMode.Items.Add(new ListItem(Localizer.ml_string(1279, "Update Mode"), Convert.ToInt32(KCEnums.OpenKeyCardMode.Update).ToString()));
                ddlOpenKeyCardMode.Items.Add(new ListItem(Localizer.ml_string(1227, "Cancel Mode"), Convert.ToInt32(KCEnums.OpenKeyCardMode.Cancel).ToString()));
                ddlOpenKeyCardMode.Items.Add(new ListItem(Localizer.ml_string(1229, "Cancel and Update Mode"), Convert.ToInt32(KCEnums.OpenKeyCardMode.CancelAndUpdate).ToString()));
                ddlOpenKeyCardMode.Items.Add(new ListItem(Localizer.ml_string(1231, "Verify Mode"), Convert.ToInt32(KCEnums.OpenKeyCardMode.Verify).ToString()));
                ddlOpenKeyCardMode.Items.Add(new ListItem(Localizer.ml_string(1233, "Verify and Update Mode"), Convert.ToInt32(KCEnums.OpenKeyCardMode.VerifyAndUpdate).ToString()));
                ddlOpenKeyCardMode.Items.Add(new ListItem(Localizer.ml_string(1235, "Verify and Cancel Mode"), Convert.ToInt32(KCEnums.OpenKeyCardMode.VerifyAndCancel).ToString()));
                ddlOpenKeyCardMode.Items.Add(new ListItem(Localizer.ml_string(1237, "Verify and Cancel and Update Mode"), Convert.ToInt32(KCEnums.OpenKeyCardMode.VerifyAndCancelAndUpdate).ToString()));

                int openKeyCardModeIndex = 0;
                // Same position-as-value rule as the conductor type: a stored 3 selects the fourth
                // item, "Cancel and Update Mode".
                int.TryParse(hdnOpenKeyCardMode.Value, out openKeyCardModeIndex);

                ddlOpenKeyCardMode.SelectedIndex = openKeyCardModeIndex;
            }

            //======================
            // MaintenanceModePermission
            //======================

            var hdnMaintenanceModePermission = (HiddenField)WebHelpers.FindControlById(fvwKeyConductor, $"hdn{formEditInsertSuffix}MaintenanceModePermission", 0);
            var ddlMaintenanceModePermission = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, $"ddl{formEditInsertSuffix}MaintenanceModePermission", 0);

            if (hdnMaintenanceModePermission != null && ddlMaintenanceModePermission != null)
            {
                ddlMaintenanceModePermission.Items.Clear();

                ddlMaintenanceModePermission.Items.Add(new ListItem(Localizer.ml_string(175, "No Maintenance"), Convert.ToInt32(KCEnums.KCMaintenanceMode.Undefined).ToString()));
                ddlMaintenanceModePermission.Items.Add(new ListItem(Localizer.ml_string(176, "Administration"), Convert.ToInt32(KCEnums.KCMaintenanceMode.Administration).ToString()));
                ddlMaintenanceModePermission.Items.Add(new ListItem(Localizer.ml_string(177, "Librarian & Recovery"), Convert.ToInt32(KCEnums.KCMaintenanceMode.Library).ToString()));
                ddlMaintenanceModePermission.Items.Add(new ListItem(Localizer.ml_string(178, "Special Service"), Convert.ToInt32(KCEnums.KCMaintenanceMode.SpecialService).ToString()));
                ddlMaintenanceModePermission.Items.Add(new ListItem(Localizer.ml_string(179, "Serviceman"), Convert.ToInt32(KCEnums.KCMaintenanceMode.Serviceman).ToString()));
                ddlMaintenanceModePermission.Items.Add(new ListItem(Localizer.ml_string(180, "Manufacturer"), Convert.ToInt32(KCEnums.KCMaintenanceMode.Manufacturer).ToString()));


                int maintenanceModePermissionIndex = 0;
                // Same rule again: a stored 2 selects the third item, and SetDatafieldValue writes
                // the position back as the permission number.
                int.TryParse(hdnMaintenanceModePermission.Value, out maintenanceModePermissionIndex);

                ddlMaintenanceModePermission.SelectedIndex = maintenanceModePermissionIndex;
            }

            //==============================
            // Differen checkboxes - keycard
            //==============================

            // Output als Text
            var hdnKCKCOutputAsText = (HiddenField)WebHelpers.FindControlById(fvwKeyConductor, string.Format("hdn{0}KCKCOutputAsText", formEditInsertSuffix), 0);

            // The check box is ticked only when the hidden value is exactly "1"; any other value
            // unticks it.
            if (hdnKCKCOutputAsText != null)
            {
                var chkKCKCOutputAsText = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, string.Format("chk{0}KCKCOutputAsText", formEditInsertSuffix), 0);

                if (chkKCKCOutputAsText != null)
                {
                    chkKCKCOutputAsText.Checked = (hdnKCKCOutputAsText.Value == "1") ? true : false;
                }
            }

            // Fake card (Inhouse door opener emulation)
            var hdnInhouseDoorOpenerEmulation = (HiddenField)WebHelpers.FindControlById(fvwKeyConductor, string.Format("hdn{0}KCKCInhouseDoor", formEditInsertSuffix), 0);

            // Same "1"-only rule for the door opener check box; SetDatafieldValue writes 1 or 0
            // back.
            if (hdnInhouseDoorOpenerEmulation != null)
            {
                var chkInhouseDoorOpenerEmulation = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, string.Format("chk{0}KCKCInhouseDoor", formEditInsertSuffix), 0);

                if (chkInhouseDoorOpenerEmulation != null)
                {
                    chkInhouseDoorOpenerEmulation.Checked = (hdnInhouseDoorOpenerEmulation.Value == "1") ? true : false;
                }
            }

            //==============================
            // ReturnOptions
            //==============================

            var hdnReturnOptions = (HiddenField)WebHelpers.FindControlById(fvwKeyConductor, $"hdn{formEditInsertSuffix}ReturnOptions", 0);

            var chkAllowPartialReturn = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, $"chk{formEditInsertSuffix}AllowPartialReturn", 0);
            var chkAllowUnauthorizedReturn = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, $"chk{formEditInsertSuffix}AllowUnauthorizedReturn", 0);
            var chkAllowDirectReturn = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, $"chk{formEditInsertSuffix}AllowDirectReturn", 0);
            var chkDisableHandOver = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, $"chk{formEditInsertSuffix}DisableHandOver", 0);

            // All five controls must exist; otherwise none of the four boxes is touched.
            if (hdnReturnOptions != null && chkAllowPartialReturn != null && chkAllowUnauthorizedReturn != null && chkAllowDirectReturn != null && chkDisableHandOver != null)
            {
                KCEnums.ReturnOptions returnOptions = KCEnums.ReturnOptions.AllowPartialReturn;
                // The value is parsed as a flags enum, so a number combining several flags, or a
                // comma-separated list of member names, ticks each matching box; on failure the
                // value becomes zero and, as long as the four flags are nonzero, no box is ticked.
                Enum.TryParse(hdnReturnOptions.Value, out returnOptions);

                chkAllowPartialReturn.Checked = returnOptions.HasFlag(KCEnums.ReturnOptions.AllowPartialReturn);
                chkAllowUnauthorizedReturn.Checked = returnOptions.HasFlag(KCEnums.ReturnOptions.AllowUnauthorizedReturn);
                chkAllowDirectReturn.Checked = returnOptions.HasFlag(KCEnums.ReturnOptions.AllowDirectReturn);
                chkDisableHandOver.Checked = returnOptions.HasFlag(KCEnums.ReturnOptions.DisableHandOver);
            }

            //==============================
            // Site
            //==============================

            var ddlSite = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, $"ddl{formEditInsertSuffix}KCSitename", 0);

            // The site list is filled once and then kept across renders; a list that already has
            // items, or a template without it, ends the method here.
            if (ddlSite == null || ddlSite.Items.Count != 0) return;

            // Only enabled users are listed. Each item shows the UserID padded to three digits and
            // the description, so UserID 7 becomes "007 - " followed by the description, and its
            // value is the row's ID.
            foreach (User s in _DB.Users.Where(u => u.Enabled == true))
            {
                ddlSite.Items.Add(new ListItem(s.UserID.Value.ToString("000") + " - " + s.Description, s.ID.ToString()));
            }
        }

        /// <summary>
        /// Runs after the key chain check box list is bound. It ticks the chains already bound to
        /// the selected conductor and tags each ticked item with its binding ID and slot as HTML
        /// attributes. In Insert mode it clears every tick instead, so a new conductor starts with
        /// no chains.
        /// </summary>
        protected void chkListKC_BndKCKC_DataBound(object sender, EventArgs e)
        {
            if (grdKeyConductors.SelectedValue != null && fvwKeyConductor.CurrentMode != FormViewMode.Insert)
            {
                int copID = (int)grdKeyConductors.SelectedValue;
                if (copID > 0)
                {
                    // Only bindings that have a slot count here; rows whose Slot is null are
                    // ignored, as they are in SetKeyConductorKeyChains.
                    var KCKCLIST = from KCKC in _DB.Bound_KeyConductor_KeyChains
                                   where (KCKC.KeyConductor_ID == copID) && KCKC.Slot.HasValue
                                   select KCKC;

                    var lst = (System.Web.UI.WebControls.CheckBoxList)sender;
                    foreach (Bound_KeyConductor_KeyChain kckcLink in KCKCLIST)
                    {
                        // Each binding ticks the first item whose value equals its chain ID; item
                        // values must be integers, or int.Parse throws.
                        foreach (System.Web.UI.WebControls.ListItem lstItem in lst.Items)
                        {
                            if (kckcLink.KeyChain_ID == int.Parse(lstItem.Value))
                            {
                                lstItem.Attributes.Add("KCKC_ID", kckcLink.ID.ToString());
                                lstItem.Attributes.Add("KEY_SLOT", kckcLink.Slot.Value.ToString());
                                lstItem.Selected = true;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                if (fvwKeyConductor.CurrentMode == FormViewMode.Insert)
                {
                    foreach (System.Web.UI.WebControls.ListItem lstitem in ((System.Web.UI.WebControls.CheckBoxList)sender).Items)
                    {
                        lstitem.Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the data source's update command, so the binding changes are committed by
        /// SetKeyConductorKeyChains before the conductor row itself is written.
        /// </summary>
        protected void fvwKeyConductor_ItemUpdating(object sender, FormViewUpdateEventArgs e)
        {
            SetKeyConductorKeyChains();
        }

        /// <summary>
        /// After the update the grid is rebound and its selected key is compared with the one from
        /// before; if they differ, the selected row index now points at another conductor.
        /// </summary>
        protected void fvwKeyConductor_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            int lastSelectedValue = 0;
            if (grdKeyConductors.SelectedValue != null)
            {
                lastSelectedValue = (int)grdKeyConductors.SelectedValue;
            }

            grdKeyConductors.DataBind();

            int selectedValue = 0;
            if (grdKeyConductors.SelectedValue != null)
            {
                selectedValue = (int)grdKeyConductors.SelectedValue;
            }


            // To find the edited conductor again, the search box and site filter are cleared, the
            // grid is rebound, and then it is searched page by page, starting from the current
            // page index.
            if (lastSelectedValue != selectedValue)
            {
                txtSearch.Text = "";
                ddlSiteFilter.SelectedIndex = 0;
                grdKeyConductors.DataBind();


                grdKeyConductors.SelectedIndex = -1;
                for (int pageCout = 0; pageCout <= grdKeyConductors.PageCount - 1; pageCout++)
                {
                    // Scans the current page's data keys from last to first; a match sets
                    // SelectedIndex and ends both loops.
                    for (int i = grdKeyConductors.DataKeys.Count - 1; i >= 0; i--)
                    {
                        if ((int)grdKeyConductors.DataKeys[i].Value == lastSelectedValue)
                        {
                            grdKeyConductors.SelectedIndex = i;
                            break;
                        }
                    }
                    // Not found on this page: move to the next page, rebind and try again; if the
                    // key never turns up, SelectedIndex stays -1.
                    if (grdKeyConductors.SelectedIndex == -1)
                    {
                        grdKeyConductors.PageIndex++;
                        grdKeyConductors.DataBind();
                        continue;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Makes the stored bindings match the ticked chains for the selected conductor: a chain
        /// that is ticked but not yet bound gets a new row in the next free slot, and a bound chain
        /// that is no longer ticked is deleted. For example, with bindings for chains {3, 5} and
        /// ticks on {5, 8}, chain 8 is inserted and chain 3 removed. Without a selected conductor
        /// that has a positive ID, nothing changes.
        /// </summary>
        private void SetKeyConductorKeyChains()
        {
            int copID = 0;

            if (grdKeyConductors.SelectedValue == null) return;
            else copID = (int)grdKeyConductors.SelectedValue;

            if (copID <= 0) return;

            var existingKeys = from existingKCKCIndexAssoc in _DB.Bound_KeyConductor_KeyChains
                               where ((existingKCKCIndexAssoc.KeyConductor_ID == copID) && existingKCKCIndexAssoc.Slot.HasValue)
                               select existingKCKCIndexAssoc.KeyChain_ID;
            List<int> existingKeyIndexes = existingKeys.ToList();

            List<int> checkedKeyIndexes = new List<int>();
            // The list is looked up under its insert-template ID even during an edit, so the edit
            // template must use the same ID; if it is not found, nothing is added or removed.
            System.Web.UI.WebControls.CheckBoxList cbxList = WebHelpers.FindControlById(fvwKeyConductor, "chkInsKeyChains", 0) as System.Web.UI.WebControls.CheckBoxList;
            if (cbxList != null)
            {
                foreach (System.Web.UI.WebControls.ListItem listitem in cbxList.Items)
                {
                    int actKeyID = int.Parse(listitem.Value);
                    if (listitem.Selected == true)
                    {
                        checkedKeyIndexes.Add(actKeyID);
                        if (existingKeyIndexes.Contains(actKeyID) == false)
                        {
                            // When FindFreeSlot returns 0 or less, this chain is skipped and stays
                            // unbound.
                            int nextFreeSlot = WebHelpers.FindFreeSlot(_DB, copID);

                            if (nextFreeSlot <= 0) continue;

                            Bound_KeyConductor_KeyChain newBoundKCKC = new Bound_KeyConductor_KeyChain();
                            newBoundKCKC.KeyChain_ID = actKeyID;
                            newBoundKCKC.KeyConductor_ID = copID;
                            newBoundKCKC.Slot = nextFreeSlot;

                            _DB.Bound_KeyConductor_KeyChains.InsertOnSubmit(newBoundKCKC);
                        }
                    }
                    // Submitting after each item writes a new row before the next FindFreeSlot
                    // call, so that call can see the slot just taken.
                    _DB.SubmitChanges();
                }

                // Deletes are only queued here; the final SubmitChanges writes them.
                foreach (int existKeyIndex in existingKeyIndexes)
                {
                    if (checkedKeyIndexes.Contains(existKeyIndex) == false)
                    {
                        // FirstOrDefault removes one binding per chain, and unlike the query above
                        // this lookup does not filter on Slot.
                        Bound_KeyConductor_KeyChain boundKCKC = _DB.Bound_KeyConductor_KeyChains.FirstOrDefault(kckc => (kckc.KeyConductor_ID == copID) && (kckc.KeyChain_ID == existKeyIndex));
                        if (boundKCKC != null)
                        {
                            _DB.Bound_KeyConductor_KeyChains.DeleteOnSubmit(boundKCKC);
                        }
                    }
                }
            }

            _DB.SubmitChanges();
        }

        protected void dsSingleKeyConductor_Inserted(object sender, SqlDataSourceStatusEventArgs e)
        {
            if (e.AffectedRows != 1) return;

            int newKCID = Convert.ToInt32(e.Command.Parameters["@ID"].Value);
            if (newKCID <= 0) return;

            System.Web.UI.WebControls.CheckBoxList cbxList = WebHelpers.FindControlById(fvwKeyConductor, "chkInsKeyChains", 0) as System.Web.UI.WebControls.CheckBoxList;
            if (cbxList == null) return;

            foreach (System.Web.UI.WebControls.ListItem listitem in cbxList.Items)
            {
                if (listitem.Selected != true) continue;

                int actKeyID = int.Parse(listitem.Value);

                // Each ticked chain gets the next free slot; when none is free the chain is
                // skipped. The SubmitChanges right after writes the row before the next slot is
                // looked up.
                int nextFreeSlot = WebHelpers.FindFreeSlot(_DB, newKCID);

                if (nextFreeSlot > 0)
                {
                    Bound_KeyConductor_KeyChain newBoundKCKC = new Bound_KeyConductor_KeyChain();
                    newBoundKCKC.KeyChain_ID = actKeyID;
                    newBoundKCKC.KeyConductor_ID = newKCID;
                    newBoundKCKC.Slot = nextFreeSlot;

                    _DB.Bound_KeyConductor_KeyChains.InsertOnSubmit(newBoundKCKC);
                }

                _DB.SubmitChanges();
            }
            _DB.SubmitChanges();

            grdKeyConductors.DataBind();

            // The same page-by-page search as after an update, here for the new ID; it starts from
            // the grid's current page index and leaves SelectedIndex at -1 if the row is not
            // reached.
            grdKeyConductors.SelectedIndex = -1;
            for (int pageCout = 0; pageCout <= grdKeyConductors.PageCount - 1; pageCout++)
            {
                for (int i = grdKeyConductors.DataKeys.Count - 1; i >= 0; i--)
                {
                    if ((int)grdKeyConductors.DataKeys[i].Value == newKCID)
                    {
                        grdKeyConductors.SelectedIndex = i;
                        break;
                    }
                }
                if (grdKeyConductors.SelectedIndex == -1)
                {
                    grdKeyConductors.PageIndex++;
                    grdKeyConductors.DataBind();
                    continue;
                }

                break;
            }
        }

        /// <summary>
        /// After a delete, the grid is shown again and rebound so the removed row disappears.
        /// </summary>
        protected void fvwKeyConductor_ItemDeleted(object sender, FormViewDeletedEventArgs e)
        {
            pnlGrid.Visible = true;
            fvwKeyConductor.Visible = false;
            grdKeyConductors.DataBind();
        }

        /// <summary>
        /// Raised by the "Select$" postback from a clicked row; the form view replaces the grid and
        /// opens read-only.
        /// </summary>
        protected void grdKeyConductors_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlGrid.Visible = false;
            fvwKeyConductor.Visible = true;
            fvwKeyConductor.ChangeMode(FormViewMode.ReadOnly);
        }

        /// <summary>
        /// The suffixes passed here and in the Inserting handler must match the ones
        /// FixValidationError uses for Edit and Insert mode.
        /// </summary>
        protected void dsSingleKeyConductor_Updating(object sender, SqlDataSourceCommandEventArgs e)
        {
            var editOrInsert = "Edit";

            SetDatafieldValue(editOrInsert, e);
        }

        protected void dsSingleKeyConductor_Inserting(object sender, SqlDataSourceCommandEventArgs e)
        {
            var editOrInsert = "Ins";

            SetDatafieldValue(editOrInsert, e);
        }

        /// <summary>
        /// Copies the form's drop-down positions and check boxes into the data source command's
        /// parameters before the update or insert runs. Every control is found by "ddl" or "chk"
        /// plus the suffix plus the field name and cast directly, so each of them must exist in
        /// both the edit and the insert template. List positions are turned back into stored
        /// numbers, the reverse of what FixValidationError does.
        /// </summary>
        private void SetDatafieldValue(string editOrInsert, SqlDataSourceCommandEventArgs e)
        {
            //================================
            // NumberOfUses
            //================================

            var ddl = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, "ddl" + editOrInsert + "NumberOfUses", 0);

            // Position to counter: index 0 saves 12, index 2 saves 36 and index 14 saves 180; the
            // timeframe item at index 15 gives 192, which is adjusted below.
            var count = 12 * (ddl.SelectedIndex + 1);

            var numbOfUsesCounter = e.Command.Parameters["@MaxNumberOfUsesCounter"];

            numbOfUsesCounter.Value = count;

            //================================
            // Access Duration
            //================================
            var ddlAccessDurationOptions = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, "ddl" + editOrInsert + "kcIntType", 0);

            // The interface type list sets the timeframe: position 0 saves 1, and any other
            // position saves 2.
            e.Command.Parameters["@MaxNumberOfUsesTimeFrame"].Value = ddlAccessDurationOptions.SelectedIndex == 0 ? 1 : 2;

            // Only the timeframe item exceeds 180. With interface position 0 it is saved as 180
            // and reads back as "15 times"; otherwise it is saved as 250 and reads back as the
            // timeframe item.
            if (count > 180)
            {
                count = ddlAccessDurationOptions.SelectedIndex == 0 ? 180 : 250;

                numbOfUsesCounter.Value = count;
            }

            //================================
            // Login-Method
            //================================
            var ddlLoginMethod = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, "ddl" + editOrInsert + "kcLogin", 0);

            // Starts at 0, so a position outside both ranges below, such as -1 when nothing is
            // selected, still saves a value.
            e.Command.Parameters["@LoginMethod"].Value = 0;

            var loginMethodIndex = ddlLoginMethod.SelectedIndex;
            // Positions 0 to 4 are saved unchanged; positions 5 to 9 are shifted by 11, so
            // position 5 saves 16 and position 8 saves 19.
            if (loginMethodIndex >= 0 && loginMethodIndex <= 4)
            {
                e.Command.Parameters["@LoginMethod"].Value = (byte)loginMethodIndex;
            }
            else if (loginMethodIndex >= 5 && loginMethodIndex <= 9)
            {
                e.Command.Parameters["@LoginMethod"].Value = (byte)(loginMethodIndex + 11);
            }

            //================================
            // Master-KC
            //================================
            var ddlMasterKC = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, "ddl" + editOrInsert + "kcIsMasterKC", 0);

            // The list position is saved as the type number, which is the number
            // FixValidationError later uses as the position.
            e.Command.Parameters["@COPType"].Value = ddlMasterKC.SelectedIndex;

            //================================
            // Open-Key-Card-Mode
            //================================
            var ddlOpenKeyCardMode = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, "ddl" + editOrInsert + "OpenKeyCardMode", 0);

            // The position is saved as the mode number.
            e.Command.Parameters["@OpenKeyCardMode"].Value = ddlOpenKeyCardMode.SelectedIndex;

            //================================
            // Maintenance-Mode
            //================================
            var ddlMaintenanceModePermission = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, "ddl" + editOrInsert + "MaintenanceModePermission", 0);

            // The position is saved as the permission number.
            e.Command.Parameters["@MaintenanceModePermission"].Value = ddlMaintenanceModePermission.SelectedIndex;

            //==========================
            // Different Checkboxes
            //==========================
            var chkOutputAsText = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, "chk" + editOrInsert + "KCKCOutputAsText", 0);

            // Check boxes are saved as 1 or 0, and "1" is the value FixValidationError tests for.
            e.Command.Parameters["@OutputAsText"].Value = chkOutputAsText.Checked ? 1 : 0;

            var chkInhouseDoorOpenerEmulation = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, "chk" + editOrInsert + "KCKCInhouseDoor", 0);

            e.Command.Parameters["@InhouseDoorOpenerEmulation"].Value = chkInhouseDoorOpenerEmulation.Checked ? 1 : 0;

            //================================
            // ReturnOptions
            //================================

            var chkAllowPartialReturn = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, "chk" + editOrInsert + "AllowPartialReturn", 0);
            var chkAllowUnauthorizedReturn = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, "chk" + editOrInsert + "AllowUnauthorizedReturn", 0);
            var chkAllowDirectReturn = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, "chk" + editOrInsert + "AllowDirectReturn", 0);
            var chkDisableHandOver = (CheckBox)WebHelpers.FindControlById(fvwKeyConductor, "chk" + editOrInsert + "DisableHandOver", 0);

            // Starts from None and adds one flag for each ticked box; for example, ticking partial
            // and direct return gives AllowPartialReturn | AllowDirectReturn.
            KCEnums.ReturnOptions returnOptions = KCEnums.ReturnOptions.None;

            if (chkAllowPartialReturn.Checked)
            {
                returnOptions |= KCEnums.ReturnOptions.AllowPartialReturn;
            }
            if (chkAllowUnauthorizedReturn.Checked)
            {
                returnOptions |= KCEnums.ReturnOptions.AllowUnauthorizedReturn;
            }
            if (chkAllowDirectReturn.Checked)
            {
                returnOptions |= KCEnums.ReturnOptions.AllowDirectReturn;
            }
            if (chkDisableHandOver.Checked)
            {
                returnOptions |= KCEnums.ReturnOptions.DisableHandOver;
            }

            // The cast to byte keeps only the low eight bits, so every flag must fit within one
            // byte.
            e.Command.Parameters["@ReturnOptions"].Value = (byte)returnOptions;

            // Save Site
            if (e.Command.Parameters["@Site_Id"].Value == null)
            {
                // When no site was bound to the parameter, a fixed site ID is used so the command
                // always gets a value.
                e.Command.Parameters["@Site_Id"].Value = 2101;
            }
        }

        /// <summary>
        /// Handles the toolbar. List and Add switch between grid and form, Edit and Undo change the
        /// form's mode, and Delete and Save act on the form and then stamp the last database change
        /// in the settings. Delete, Edit, Undo and Save do nothing while the form is hidden.
        /// </summary>
        protected void EntityControl_Clicked(object sender, EntityClickEventArgs e)
        {
            switch (e.Action)
            {
                case EntityAction.List:
                    pnlGrid.Visible = true;
                    fvwKeyConductor.Visible = false;
                    grdKeyConductors.SelectedIndex = -1;
                    break;

                case EntityAction.Add:
                    pnlGrid.Visible = false;
                    fvwKeyConductor.Visible = true;
                    fvwKeyConductor.ChangeMode(FormViewMode.Insert);

                    break;

                case EntityAction.Delete:
                    if (fvwKeyConductor.Visible == true)
                    {
                        fvwKeyConductor.DeleteItem();
                        _DBSettings.SetLastDatabaseChange();
                    }

                    break;

                case EntityAction.Edit:
                    if (fvwKeyConductor.Visible == true && fvwKeyConductor.CurrentMode == FormViewMode.ReadOnly)
                    {
                        fvwKeyConductor.ChangeMode(FormViewMode.Edit);
                    }

                    break;

                case EntityAction.Undo:
                    if (fvwKeyConductor.Visible == true)
                    {
                        if (fvwKeyConductor.CurrentMode == FormViewMode.Edit)
                        {
                            fvwKeyConductor.ChangeMode(FormViewMode.ReadOnly);
                        }
                        else if (fvwKeyConductor.CurrentMode == FormViewMode.Insert)
                        {
                            // Cancelling an insert has no record to show read-only, so it returns
                            // to the grid.
                            fvwKeyConductor.Visible = false;
                            pnlGrid.Visible = true;
                        }
                    }

                    break;

                case EntityAction.Save:
                    if (fvwKeyConductor.Visible == true)
                    {
                        if (fvwKeyConductor.CurrentMode == FormViewMode.Edit)
                        {
                            // Passing true runs page validation first; if it fails, no update or
                            // insert takes place. Otherwise the updating and inserting events, and
                            // SetDatafieldValue, run inside this call.
                            fvwKeyConductor.UpdateItem(true);
                        }
                        else if (fvwKeyConductor.CurrentMode == FormViewMode.Insert)
                        {
                            fvwKeyConductor.InsertItem(true);
                        }

                        _DBSettings.SetLastDatabaseChange();
                    }

                    break;
            }
        }

        /// <summary>
        /// Makes the whole data row clickable: the client script posts back "Select$" with the row
        /// index, which the GridView handles as a select command before raising
        /// SelectedIndexChanged.
        /// </summary>
        protected void grdKeyConductors_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Select this row when it is clicked
                e.Row.Attributes["onclick"] = this.Page.ClientScript.GetPostBackClientHyperlink(this.grdKeyConductors, "Select$" + e.Row.RowIndex);
            }
        }

        /// <summary>
        /// Moves one key chain binding, identified by the ID in the hidden field, to the slot
        /// chosen in the popup's list. If the slot is unchanged, nothing is written. A changed slot
        /// is saved and stamped as a database change, and both the grid and the form are rebound to
        /// show it. Then the popup is closed.
        /// </summary>
        protected void btnPosOK_Click(object sender, EventArgs e)
        {
            // Save Position
            var kc_kc_KeyChain = _DB.Bound_KeyConductor_KeyChains.FirstOrDefault(x => x.ID == int.Parse(hdnPositionBoundKCKC.Value));

            if (kc_kc_KeyChain != null)
            {
                var newSlotNumber = int.Parse(ddlPosition.SelectedValue);

                var existingSlotNumber = kc_kc_KeyChain.Slot.Value;

                if (newSlotNumber != existingSlotNumber)
                {
                    kc_kc_KeyChain.Slot = newSlotNumber;

                    _DB.SubmitChanges();

                    _DBSettings.SetLastDatabaseChange();


                    grdKeyConductors.DataBind();

                    fvwKeyConductor.DataBind();
                }
            }

            pnlPosition_ModalPopupExtender.Hide();
        }

        /// <summary>
        /// Cancel writes nothing; it only rebinds both views and closes the popup.
        /// </summary>
        protected void btnPosCancel_Click(object sender, EventArgs e)
        {
            grdKeyConductors.DataBind();
            fvwKeyConductor.DataBind();

            pnlPosition_ModalPopupExtender.Hide();
        }

        protected void btnPositionHidden1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fills and opens the position popup for the binding whose ID is in the hidden field; an
        /// empty field does nothing. The list shows each of the conductor's slots that no other
        /// binding occupies, plus the binding's own slot, which is preselected.
        /// </summary>
        protected void btnPositionHidden2_Click(object sender, EventArgs e)
        {
            if (hdnPositionBoundKCKC.Value.Length <= 0) return;

            var kc_kc_KeyChain = _DB.Bound_KeyConductor_KeyChains.FirstOrDefault(x => x.ID == int.Parse(hdnPositionBoundKCKC.Value));

            var kc = _DB.KeyConductors.FirstOrDefault(x => x.ID == kc_kc_KeyChain.KeyConductor_ID);

            // KC
            lblPosKeyConductor.Text = kc.Name;

            var keyChain = _DB.KeyChains.FirstOrDefault(x => x.ID == kc_kc_KeyChain.KeyChain_ID);

            // KCKC
            lblPosSolviRio.Text = keyChain.Description;

            // This query collects the slots already taken by the conductor's bindings; the loop
            // below leaves those out.
            var freeSlots = from kckc in _DB.Bound_KeyConductor_KeyChains
                            where (kckc.KeyConductor_ID == kc.ID) && kckc.Slot.HasValue
                            select kckc.Slot.Value;
            var freeSlotsList = freeSlots.ToList();

            ddlPosition.Items.Clear();

            // A conductor without a slot count is treated as having 12 slots.
            int anzRei = kc.Slots ?? 12;

            //Insgesamt 15x12 Zeilen sind möglich -Stand 06.10.2014
            if (kc.Slots > 180)
                anzRei = (kc.InterfaceType == (int)KCEnums.InterfaceType.TCP) ? 180 : 756;

            // Counts above 180 are replaced by 180 for TCP conductors and 756 otherwise; counts up
            // to 180 are used as stored.
            for (int i = 1; i <= anzRei; i++)
            {
                // Slots are numbered from 1; the binding's own slot stays in the list even though
                // it is in the taken list.
                if (freeSlotsList.Contains(i) != true || i == kc_kc_KeyChain.Slot.Value)
                {
                    // Twelve slots per row: slot 14 gives row 13 / 12 + 1 = 2 and column 13 − 12 +
                    // 1 = 2, while slot 12 gives row 1, column 12.
                    int row = ((i - 1) / 12) + 1;
                    int column = ((i - 1) - ((row - 1) * 12)) + 1;

                    ListItem lstItem = new ListItem(String.Format("Row:{0} Column:{1} = position:{2}", row, column, i), i.ToString());
                    if (i == kc_kc_KeyChain.Slot.Value)
                    {
                        lstItem.Selected = true;
                    }

                    ddlPosition.Items.Add(lstItem);
                }
            }

            // Show makes the modal popup open on the client when this response is rendered.
            pnlPosition_ModalPopupExtender.Show();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            grdKeyConductors.DataBind();
        }

        protected void ddlSiteFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            grdKeyConductors.DataBind();
        }

        /// <summary>
        /// Keeps the chosen size in a cookie so Page_Load restores it on the next first request.
        /// The cookie has no expiry set, so it lasts only for the browser session. If the value
        /// does not parse, the grid uses 15 and no cookie is written.
        /// </summary>
        protected void ddlGridPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                grdKeyConductors.PageSize = int.Parse(ddlGridPageSize.SelectedValue);
                Response.Cookies.Set(new HttpCookie("GridPageSize", grdKeyConductors.PageSize.ToString()));
            }
            catch (Exception)
            {
                grdKeyConductors.PageSize = 15;
            }
        }

        /// <summary>
        /// Reads the language and culture strings from the session; a missing or empty entry keeps
        /// the page's default. "SelectedLang" sets Culture, which governs formatting, and
        /// "SelectedCulture" sets UICulture, which governs resource lookup.
        /// </summary>
        private void SetCultureByPage()
        {
            string lang = (string)Session["SelectedLang"];
            if (lang != null)
            {
                if (lang.Length > 0)
                    this.Page.Culture = lang;
            }

            string culture = (string)Session["SelectedCulture"];
            if (culture != null)
            {
                if (culture.Length > 0)
                    this.Page.UICulture = culture;
            };
        }

        /// <summary>
        /// ASP.NET calls this before the page's controls are created, early enough for both
        /// cultures to apply to localized text and formatting in this request.
        /// </summary>
        protected override void InitializeCulture()
        {
            SetCultureByPage();
        }

        /// <summary>
        /// Preselects, in the insert template's site list, the site assigned to the current user;
        /// only the first mapping found is used. Any exception is logged and the list keeps its
        /// default selection.
        /// </summary>
        protected void ddlKCAddSite_DataBound(object sender, EventArgs e)
        {
            try
            {
                //für aktuellen User die Länderzuordnung suchen
                var uSite = _DB.Bound_Site_Users.FirstOrDefault(i => i.User_ID == _CurrentUser.ID);

                var ddlSite = (DropDownList)WebHelpers.FindControlById(fvwKeyConductor, "ddlInsKCSitename", 0);

                if (uSite != null && ddlSite != null)
                {
                    foreach (ListItem s in ddlSite.Items)
                    {
                        if (s.Value == uSite.Site_ID.ToString())
                        {
                            s.Selected = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                mLogger.Error(x, "siteDropdownBinding: {Message}");
            }
        }

        /// <summary>
        /// Accepts only a value of exactly 12 characters that parses as yyMMddHHmmss and falls
        /// after the code's 2010 cutoff. Anything else, parse errors included, is invalid because
        /// IsValid is set to false first. The null provider means the current culture's calendar
        /// decides which century a two-digit year belongs to.
        /// </summary>
        protected void txtKCKCIDValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
            try
            {
                args.IsValid = false;
                if (args.Value.Length == 12)
                {
                    DateTime ConvertedTimeStamp = DateTime.Now;
                    if (DateTime.TryParseExact(args.Value, "yyMMddHHmmss", null, DateTimeStyles.None, out ConvertedTimeStamp))
                    {
                        if (ConvertedTimeStamp > new DateTime(2010, 01, 01))
                        {
                            mLogger.Info("KCKC old id '{value}' from PDA accepted", args.Value);
                            args.IsValid = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Visible set on the server decides whether the control is rendered at all, so changing
        /// the site in the edit template puts this hidden control into the page.
        /// </summary>
        protected void ddlKCEditSite_SelectedIndexChanged(object sender, EventArgs e)
        {
            var hdnNewSiteSelected = WebHelpers.FindControlById(fvwKeyConductor, "hdnNewSiteSelected", 0);

            if (hdnNewSiteSelected != null)
            {
                hdnNewSiteSelected.Visible = true;
            }
        }
    }
}
