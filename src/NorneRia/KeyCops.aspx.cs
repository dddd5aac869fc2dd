/*
 * Lists key chain records in a grid and shows one of them in a form view where it can be read,
 * edited, inserted or deleted, with groups and key conductors bound to it through a LINQ data
 * context. Page_Load takes the database context, settings, user and role from the master page, and
 * every later handler depends on those fields. Clicking a grid row selects it and swaps to the
 * read-only form. The entity control's Clicked event drives the mode changes and saves. Before the
 * SQL insert or update, the form's day check boxes, hour lists and radio buttons are packed into
 * command parameters, and after postback handling Page_PreRenderComplete unpacks the hidden fields
 * back into those controls. Group and conductor bindings are synced in ItemUpdating for existing
 * rows and in dsSingleSolviRio_Inserted once a new row's ID is known, and the grid's selected
 * value is the key most handlers share.
 */
using NorneRia.Classes;
using NorneRia.Controls;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NorneRia
{
    public partial class KeyCops : System.Web.UI.Page
    {
        /// <summary>
        /// Static NLog logger shared by all requests; only ddlSolviRioAddSite_DataBound writes to
        /// it.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Per-request state copied from the master page in Page_Load; the event handlers below run
        /// after Page_Load in the page lifecycle and read these without null checks.
        /// </summary>
        private KCDataDataContext db;
        private DBSettings dbSettings;
        private User currentUser;
        private Role currentRole;

        /// <summary>
        /// Reads shared state from the master page, checks the view permission, clears the message
        /// label and, on the first request only, restores the grid page size saved by
        /// ddlGridPageSize_SelectedIndexChanged.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The hard cast needs the master page to implement IKCMasterPage; any other master
            // page throws InvalidCastException here.
            IKCMasterPage _KCMasterPage = (IKCMasterPage)this.Page.Master;

            this.db = _KCMasterPage.Database;
            this.dbSettings = _KCMasterPage.DatabaseSettings;
            this.currentUser = _KCMasterPage.CurrentUser;
            this.currentRole = _KCMasterPage.CurrentUserRole;

            // Test permissions
            WebHelpers.HasPermission(this.db, this.currentRole, RolePermission.CanViewKeyCops);

            // An empty message hides the label, so a message from a previous request does not
            // carry over.
            DisplayLabel("", MessageLevel.Info);

            // First time page being displayed? setup controls
            if (!this.IsPostBack)
            {
                // Grid page size
                if (Request.Cookies["gridpagesize_keycops"] != null)
                {
                    // Maps the saved size to a dropdown position and a grid page size: "30" gives
                    // index 1, "50" index 2, "100" index 3. Any other value, including "15" or an
                    // unreadable cookie, falls to index 0 with 15 rows.
                    switch (Request.Cookies["gridpagesize_keycops"].Value)
                    {
                        case "30":
                            ddlGridPageSize.SelectedIndex = 1;
                            grdKeyCops.PageSize = 30;
                            break;
                        case "50":
                            ddlGridPageSize.SelectedIndex = 2;
                            grdKeyCops.PageSize = 50;
                            break;
                        case "100":
                            ddlGridPageSize.SelectedIndex = 3;
                            grdKeyCops.PageSize = 100;
                            break;
                        default:
                            ddlGridPageSize.SelectedIndex = 0;
                            grdKeyCops.PageSize = 15;
                            break;
                    }
                }
                else
                {
                    // With no cookie the page uses the same 15-row default as an unknown cookie
                    // value.
                    ddlGridPageSize.SelectedIndex = 0;
                    grdKeyCops.PageSize = 15;
                }
            }

            // search text watermark
            txtSearch_TextBoxWatermarkExtender.WatermarkText = MultiLang.Localizer.ml_string(2304, "Search...");

            // set tooltip for page size dropdown list
            ddlGridPageSize.ToolTip = MultiLang.Localizer.ml_string(2305, "Set the number of rows to show per page");
        }

        /// <summary>
        /// Runs after postback events have changed the panels and form mode, so the entity
        /// control's mode reflects the final state of this request.
        /// </summary>
        protected void Page_LoadComplete(object sender, EventArgs e)
        {
            // which mode is the edit/control embedded control to be in?
            if (pnlGrid.Visible)
                // viewing the grid, control should be in list mode
                this.EntityControl.ControlMode = EntityControlMode.List;
            else
            {
                // ReadOnly is the only form mode with its own control mode; Edit and Insert both
                // map to EditInsert.
                switch (this.fvwSolviRio.CurrentMode)
                {
                    case FormViewMode.ReadOnly:
                        EntityControl.ControlMode = EntityControlMode.ReadOnly;
                        break;
                    default:
                        EntityControl.ControlMode = EntityControlMode.EditInsert;
                        break;
                }
            }

            // Edit rights come from the role's key-chain-specific flag.
            this.EntityControl.CanEdit = this.currentRole.CanEditKeyCops;

            // Delete rights come from the role's general CanDelete flag, not a key-chain-specific
            // one.
            this.EntityControl.CanDelete = this.currentRole.CanDelete;
        }

        /// <summary>
        /// Fix active days, hours and title before rendering
        /// </summary>
        protected void Page_PreRenderComplete(object sender, EventArgs e)
        {
            // Order matters only in that all three run after postback handling and data binding,
            // so the values they write to the form's controls are the ones that render.
            FixActiveDaysBeforeDBUpdate();
            FixHoursBeforeDBUpdate();
            ShowSelectedItemID();
        }

        /// <summary>
        /// Override Page.Validate() for parameterless call and note that page validation has run.
        /// </summary>
        private bool _PageValidated;
        /// <summary>
        /// Setting _PageValidated lets the Fix methods read Page.IsValid only after validation has
        /// run; reading IsValid before any validation throws an HttpException.
        /// </summary>
        public override void Validate()
        {
            this._PageValidated = true;
            base.Validate();
        }
        /// <summary>
        /// Override Page.Validate() for internal call and note that page validation has run.
        /// </summary>
        public override void Validate(string validationGroup)
        {
            // Same flag for validation-group calls, such as those made by UpdateItem(true) and
            // InsertItem(true).
            this._PageValidated = true;
            base.Validate(validationGroup);
        }

        /// <summary>
        /// Revert active days back to display when updating or inserting
        /// </summary>
        private void FixActiveDaysBeforeDBUpdate()
        {
            // Every failure is swallowed, including a missing check box (NullReferenceException)
            // or a hidden value Enum.Parse rejects, leaving the check boxes as they are.
            try
            {
                // only set if page is valid!
                if (this._PageValidated && !this.Page.IsValid)
                    return;

                // if fvw not visible then ignore
                if (this.fvwSolviRio.Visible == false)
                    return;

                // if view is in insert mode then ignore
                if (this.fvwSolviRio.CurrentMode == FormViewMode.Insert)
                    return;

                // Insert mode returned above, so this yields "e" for Edit and "i" for ReadOnly;
                // the read-only template's controls therefore use the "i" ID prefix.
                string strMode = "i";
                if (this.fvwSolviRio.CurrentMode == FormViewMode.Edit)
                    strMode = "e";

                // find active days
                HiddenField hfSKCActiveDays = (HiddenField)WebHelpers.FindControlById(this.fvwSolviRio, "hf" + strMode + "SKCActiveDays", 0);

                // Without the hidden stored value there is nothing to restore and the check boxes
                // keep their posted or bound state.
                if (hfSKCActiveDays == null)
                    return;

                // toggle boxes
                CheckBox chkSun = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDSun", 0);
                // Each day box is found by "ed" + mode + "SKCRCD" + a three-letter day, the same
                // IDs dsSingleSolviRio_InsertingUpdating reads when saving.
                CheckBox chkMon = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDMon", 0);
                CheckBox chkTues = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDTue", 0);
                CheckBox chkWeds = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDWed", 0);
                CheckBox chkThurs = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDThu", 0);
                CheckBox chkFri = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDFri", 0);
                CheckBox chkSat = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDSat", 0);

                // array of flags
                KCEnums.ActiveDays myActiveDays = KCEnums.ActiveDays.None;
                // An empty hidden value means no days, so all seven boxes end unchecked.
                // Enum.Parse accepts either a numeric string or comma-separated flag names.
                if (hfSKCActiveDays.Value.Length > 0)
                    myActiveDays = (KCEnums.ActiveDays)Enum.Parse(typeof(KCEnums.ActiveDays), hfSKCActiveDays.Value);

                // Each box is checked when its day flag is set, so a stored value holding Sunday
                // and Friday checks exactly those two.
                chkSun.Checked = myActiveDays.HasFlag(KCEnums.ActiveDays.Sunday);
                chkMon.Checked = myActiveDays.HasFlag(KCEnums.ActiveDays.Monday);
                chkTues.Checked = myActiveDays.HasFlag(KCEnums.ActiveDays.Tuesday);
                chkWeds.Checked = myActiveDays.HasFlag(KCEnums.ActiveDays.Wednesday);
                chkThurs.Checked = myActiveDays.HasFlag(KCEnums.ActiveDays.Thursday);
                chkFri.Checked = myActiveDays.HasFlag(KCEnums.ActiveDays.Friday);
                chkSat.Checked = myActiveDays.HasFlag(KCEnums.ActiveDays.Saturday);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Revert update stamp and download hours back to display when updating or inserting
        /// </summary>
        private void FixHoursBeforeDBUpdate()
        {
            // Rebuilds the update-stamp hour list and restores the download radio choice and
            // download hour from hidden fields; any exception is swallowed.
            try
            {
                // only set if page is valid!
                if (this._PageValidated && !this.Page.IsValid)
                    return;

                // if fvw not visible then ignore
                if (this.fvwSolviRio.Visible == false)
                    return;

                string strMode;

                // insert or edit
                strMode = "i";
                // Any mode other than Edit, ReadOnly included, uses the "i" prefix.
                if (this.fvwSolviRio.CurrentMode == FormViewMode.Edit)
                    strMode = "e";
                else if (this.fvwSolviRio.CurrentMode == FormViewMode.Insert)
                    strMode = "i";

                // hour field
                HiddenField hfSKCUpdateStampVals = (HiddenField)WebHelpers.FindControlById(this.fvwSolviRio, "hf" + strMode + "SKCUpdateStampVals", 0);

                // drop down list
                DropDownList ddlSKCUpdateStampVals = (DropDownList)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCUpdateStampVals", 0);

                // Both controls must exist; the list is rebuilt on every pass so that an item's
                // index equals its hour value.
                if (hfSKCUpdateStampVals != null && ddlSKCUpdateStampVals != null)
                {
                    // add options to drop down list
                    ddlSKCUpdateStampVals.Items.Clear();
                    // Index 0 is "(None)". Saving writes the selected index as the hour count, so
                    // this item stores 0.
                    ddlSKCUpdateStampVals.Items.Add(new ListItem(MultiLang.Localizer.ml_string(206, "(None)"), ""));
                    // Adds items "1" to "24" at indexes 1 to 24.
                    for (int i = 1; i < 25; i++)
                        ddlSKCUpdateStampVals.Items.Add(new ListItem(i.ToString(), i.ToString()));

                    // set selected value
                    int selectedVal = 0;
                    // An unparsable value leaves selectedVal at 0, which selects "(None)". For
                    // example "6" selects index 6, item "6", while "30" is out of range and no
                    // index is set.
                    int.TryParse(hfSKCUpdateStampVals.Value, out selectedVal);
                    if (selectedVal >= 0 && selectedVal < ddlSKCUpdateStampVals.Items.Count)
                        ddlSKCUpdateStampVals.SelectedIndex = selectedVal;
                }

                // radio field
                HiddenField hfSKCDownloadHour = (HiddenField)WebHelpers.FindControlById(this.fvwSolviRio, "hf" + strMode + "SKCDownloadHour", 0);

                // A stored download hour checks the daily radio button; no hour checks the
                // hourly button.
                if (hfSKCDownloadHour != null && hfSKCDownloadHour.Value.Length > 0)
                {
                    // radio button - daily
                    RadioButton rdoDownloadDaily = (RadioButton)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCDownloadDaily", 0);

                    // A stored download hour checks Daily, matching the value 1 that saving writes
                    // for a checked Daily button.
                    if (rdoDownloadDaily != null)
                        rdoDownloadDaily.Checked = true;
                }
                else
                {
                    // hourly
                    RadioButton rdoDownloadHourly = (RadioButton)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCDownloadHourly", 0);
                    // No stored hour checks Hourly; if that button is absent, neither button is
                    // changed.
                    if (rdoDownloadHourly != null)
                        rdoDownloadHourly.Checked = true;
                }

                // hour field
                hfSKCDownloadHour = (HiddenField)WebHelpers.FindControlById(this.fvwSolviRio, "hf" + strMode + "SKCDownloadHour", 0);

                // Without the hidden hour the dropdown is left as posted or bound.
                if (hfSKCDownloadHour == null)
                    return;

                // drop down list
                DropDownList ddlSKCDownloadHour = (DropDownList)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCDownloadHour", 0);

                // The edit and insert templates may not contain the hour list, so a missing one
                // ends the method quietly.
                if (ddlSKCDownloadHour == null)
                    return;

                // default to top item of ddl
                if (hfSKCDownloadHour.Value == "")
                {
                    // An empty stored hour selects index 0, the entry that saving turns into a
                    // database null.
                    ddlSKCDownloadHour.SelectedIndex = 0;
                    return;
                }

                // The stored hour is matched by item value, not by index. An unparsable value
                // becomes 0 and matches an item only if one has the value "0". With no match, no
                // item is set here.
                int tmpHr = 0;
                int.TryParse(hfSKCDownloadHour.Value, out tmpHr);
                foreach (ListItem myItem in ddlSKCDownloadHour.Items)
                {
                    if (myItem.Value == tmpHr.ToString())
                    {
                        myItem.Selected = true;
                        break;
                    }
                }

            }
            catch (Exception) { }
        }

        /// <summary>
        /// change pseudo-title
        /// </summary>
        private void ShowSelectedItemID()
        {
            // Sets the "(ID: n)" caption only for a visible read-only form with a selected grid
            // row.
            if (fvwSolviRio.Visible == false)
                return;

            if (fvwSolviRio.CurrentMode != FormViewMode.ReadOnly)
                return;

            if (this.grdKeyCops.SelectedValue == null)
                return;

            // The literal writes its text as HTML, so "&nbsp;" renders as a non-breaking space,
            // for example "(ID: 42 )".
            Literal litSelectedItemID = (Literal)WebHelpers.FindControlById(this.fvwSolviRio, "litSolviRioID", 0);
            if (litSelectedItemID != null)
                litSelectedItemID.Text = "(ID: " + this.grdKeyCops.SelectedValue.ToString() + "&nbsp;)";
        }

        /// <summary>
        /// An empty text hides the label. Otherwise the label shows the text and takes the
        /// lower-cased level name as its CSS class, so MessageLevel.Info gives the class "info".
        /// </summary>
        private void DisplayLabel(string strText, MessageLevel msgLevel = MessageLevel.Info)
        {
            if (strText.Length == 0)
            {
                this.lblMessage.Visible = false;
                return;
            }

            this.lblMessage.Text = strText;
            this.lblMessage.Visible = true;
            this.lblMessage.CssClass = msgLevel.ToString().ToLower();
        }

        /// <summary>
        /// After a delete the page returns to the grid and rebinds it so the removed row no longer
        /// appears.
        /// </summary>
        protected void fvwSolviRio_ItemDeleted(object sender, FormViewDeletedEventArgs e)
        {
            this.pnlGrid.Visible = true;
            this.fvwSolviRio.Visible = false;
            this.grdKeyCops.DataBind();
        }

        // Show the selected key chain in the form
        protected void grdKeyCops_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a grid row swaps to the form in ReadOnly mode. The form reads
            // the row by the grid's selected key through its data source.
            this.pnlGrid.Visible = false;
            // The grid panel and the form are shown one at a time; each handler that switches
            // views sets both flags together.
            this.fvwSolviRio.Visible = true;

            this.fvwSolviRio.ChangeMode(FormViewMode.ReadOnly);
        }

        /// <summary>
        /// Checks each group that is bound to the selected key chain and unchecks every other
        /// group.
        /// </summary>
        protected void chkListKC_BndGK_DataBound(object sender, EventArgs e)
        {
            if (this.grdKeyCops.SelectedValue != null)
            {
                // The cast needs the grid's data key to be an int; a positive ID is required, so
                // nothing is checked when there is no stored row.
                int iSelectedKeyChainID = (int)this.grdKeyCops.SelectedValue;

                if (iSelectedKeyChainID > 0)
                {
                    // The bound group IDs are loaded in one query and then matched in memory. Each
                    // item value must parse as an int, or a FormatException propagates.
                    List<int> lGroupsSelected = db.Bound_KeyChain_Groups.Where(p => p.KeyChain_ID == iSelectedKeyChainID).Select(p => p.Group_ID).ToList();
                    foreach (ListItem myItem in ((CheckBoxList)sender).Items)
                        myItem.Selected = lGroupsSelected.Contains(int.Parse(myItem.Value));
                }
            }
        }

        /// <summary>
        /// Checks each key conductor bound to the selected key chain and adds its slot number to
        /// the item text.
        /// </summary>
        protected void chkListKC_BndKCKC_DataBound(object sender, EventArgs e)
        {
            if (this.grdKeyCops.SelectedValue != null)
            {
                int iSelectedKeyChainID = (int)this.grdKeyCops.SelectedValue;

                if (iSelectedKeyChainID > 0)
                {
                    // Every binding is shown as selected, as saving counts them all; only one
                    // that has a slot shows it.
                    List<Bound_KeyConductor_KeyChain> lKeyCondSelected = db.Bound_KeyConductor_KeyChains.Where(p => p.KeyChain_ID == iSelectedKeyChainID).ToList();

                    // Items for conductors that are not bound are left as bound, not cleared.
                    CheckBoxList cbl = (CheckBoxList)sender;
                    foreach (Bound_KeyConductor_KeyChain myItemKC in lKeyCondSelected)
                    {
                        foreach (ListItem myItemKA in cbl.Items)
                        {
                            // For each binding the first item with the same conductor ID is taken,
                            // and the inner loop stops there.
                            if (int.Parse(myItemKA.Value) == myItemKC.KeyConductor_ID)
                            {
                                myItemKA.Selected = true;

                                // A binding with slot 12 turns the text "Door A" into "Door A |
                                // #12"; a binding with no slot only checks the box.
                                if (myItemKC.Slot.HasValue)
                                    myItemKA.Text += " | #" + myItemKC.Slot.Value + "";
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Save group/key conductor selections, note edit mode is for updating only at this point.
        /// </summary>
        protected void fvwSolviRio_ItemUpdating(object sender, FormViewUpdateEventArgs e)
        {
            // The bindings are submitted through the LINQ context before the data source runs its
            // SQL update, as a separate step from that update.
            SaveGroupsAndCondsForKeyChain();
        }

        /// <summary>
        /// Reselects the edited item after an update in edit mode.
        /// </summary>
        protected void fvwSolviRio_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            // store which item needs to be focused after method finishes
            int iCurrentItemID = 0;

            // Keeps the edited row's ID, because rebinding keeps the selected index, and the row
            // at that index may change when the update moves rows in the sort order or out of the
            // filter.
            if (this.grdKeyCops.SelectedValue != null)
                iCurrentItemID = (int)this.grdKeyCops.SelectedValue;

            // A rebind refreshes the grid with the updated values; if the same ID is still at the
            // selected index, nothing more is done.
            this.grdKeyCops.DataBind();

            // if we have changed selected id, reselect on grid view if it still exists
            int iSelectSolviRioID = 0;
            if (this.grdKeyCops.SelectedValue != null)
                iSelectSolviRioID = (int)this.grdKeyCops.SelectedValue;

            // When the ID at the selected index changed, search, site filter and page are reset
            // and the row is looked up page by page from the first page.
            if (iCurrentItemID != iSelectSolviRioID)
            {
                // reset filters
                this.txtSearch.Text = "";
                this.ddlSiteFilter.SelectedIndex = 0;
                this.grdKeyCops.PageIndex = 0;
                this.grdKeyCops.DataBind();

                // return to original with no selections...
                this.grdKeyCops.SelectedIndex = -1;

                // move through the grid and find the id
                for (int iPage = 0; iPage <= this.grdKeyCops.PageCount - 1; iPage++)
                {
                    // Scans the current page's data keys from last to first. For example, with 15
                    // rows per page a row on the third page is found when PageIndex is 2, after
                    // pages 0 and 1 are bound and scanned.
                    for (int iIndex = this.grdKeyCops.DataKeys.Count - 1; iIndex >= 0; iIndex--)
                    {
                        // Data keys are cast to int, as the grid's selected value is everywhere
                        // else in this class.
                        if ((int)this.grdKeyCops.DataKeys[iIndex].Value == iCurrentItemID)
                        {
                            // If the ID is not on any page, the loop ends with no row selected.
                            this.grdKeyCops.SelectedIndex = iIndex;
                            break;
                        }
                    }

                    // found?
                    if (this.grdKeyCops.SelectedIndex != -1)
                        break;

                    // next page and rebind
                    this.grdKeyCops.PageIndex++;
                    this.grdKeyCops.DataBind();
                }
            }
        }

        /// <summary>
        /// Makes the stored group and conductor bindings of the selected key chain match the form's
        /// check boxes by inserting new ones and deleting removed ones, then submits both in one
        /// call.
        /// </summary>
        private void SaveGroupsAndCondsForKeyChain()
        {
            if (this.grdKeyCops.SelectedValue != null)
            {
                // The grid's selected value identifies the key chain; with no selection nothing is
                // saved.
                int iSelectedKeyChainID = (int)this.grdKeyCops.SelectedValue;
                // Only an existing record with a positive ID gets its bindings synced; inserts are
                // handled in dsSingleSolviRio_Inserted.
                if (iSelectedKeyChainID <= 0)
                    return;

                //
                // Insert Groups for Key Chain

                List<int> lGroupsSelected = db.Bound_KeyChain_Groups.Where(p => p.KeyChain_ID == iSelectedKeyChainID).Select(p => p.Group_ID).ToList();
                // Collects every group that is checked now, so stored bindings not in this list
                // can be removed below.
                List<int> lSelectedGroupsSelected = new List<int>();

                CheckBoxList cblBoundGroupKeyChain = WebHelpers.FindControlById(this.fvwSolviRio, "chkListKC_BndGK", 0) as CheckBoxList;
                // If the group list is not found in the form, the group bindings are left
                // untouched.
                if (cblBoundGroupKeyChain != null)
                {
                    foreach (ListItem selectedItemGroup in cblBoundGroupKeyChain.Items)
                    {
                        // Parsed before the Selected test, so every item value must be an int,
                        // checked or not.
                        int selectedItemGroupVal = int.Parse(selectedItemGroup.Value);

                        if (selectedItemGroup.Selected)
                        {
                            lSelectedGroupsSelected.Add(selectedItemGroupVal);
                            // Only groups that have no stored binding are queued for insertion, so
                            // saving twice creates no duplicates.
                            if (!lGroupsSelected.Contains(selectedItemGroupVal))
                            {
                                Bound_KeyChain_Group myGroupKC = new Bound_KeyChain_Group();
                                myGroupKC.Group_ID = selectedItemGroupVal;
                                myGroupKC.KeyChain_ID = iSelectedKeyChainID;

                                db.Bound_KeyChain_Groups.InsertOnSubmit(myGroupKC);
                            }
                        }
                    }

                    // Stored groups that are no longer checked are deleted; each row is looked up
                    // again because only IDs were loaded above.
                    foreach (int oldGroupsSelected in lGroupsSelected)
                    {
                        if (!lSelectedGroupsSelected.Contains(oldGroupsSelected))
                        {
                            Bound_KeyChain_Group myGroupKC = db.Bound_KeyChain_Groups.Where(o => o.KeyChain_ID == iSelectedKeyChainID && o.Group_ID == oldGroupsSelected).FirstOrDefault();
                            if (myGroupKC != null)
                                db.Bound_KeyChain_Groups.DeleteOnSubmit(myGroupKC);
                        }
                    }
                }

                //
                // Insert Key Conductors for Key Chain
                List<int> lKeyCondSelected = db.Bound_KeyConductor_KeyChains.Where(p => p.KeyChain_ID == iSelectedKeyChainID).Select(p => p.KeyConductor_ID).ToList();
                List<int> lSelectedKeyCondSelected = new List<int>();
                // If the conductor list is not found in the form, the conductor bindings are left
                // untouched.
                CheckBoxList cblBoundKeyChainKeyCond = WebHelpers.FindControlById(this.fvwSolviRio, "chkListKC_BndKCKC", 0) as CheckBoxList;

                if (cblBoundKeyChainKeyCond != null)
                {
                    foreach (ListItem selectedItemCondConductor in cblBoundKeyChainKeyCond.Items)
                    {
                        int selectedItemCondConductorVal = int.Parse(selectedItemCondConductor.Value);

                        if (selectedItemCondConductor.Selected)
                        {
                            lSelectedKeyCondSelected.Add(selectedItemCondConductorVal);

                            // A conductor that is already bound keeps its existing slot; only new
                            // bindings ask for a slot.
                            if (!lKeyCondSelected.Contains(selectedItemCondConductorVal))
                            {
                                // Only a slot from 1 to 180 is used; any other return value leaves
                                // the conductor unbound, with no message to the user.
                                int tmpSlot = WebHelpers.FindFreeSlot(db, selectedItemCondConductorVal);

                                // only bind if a free slot was found
                                if (tmpSlot > 0 && tmpSlot <= 180)
                                {
                                    Bound_KeyConductor_KeyChain myCondKeyChain = new Bound_KeyConductor_KeyChain();
                                    myCondKeyChain.KeyConductor_ID = selectedItemCondConductorVal;
                                    myCondKeyChain.KeyChain_ID = iSelectedKeyChainID;
                                    myCondKeyChain.Slot = tmpSlot;

                                    db.Bound_KeyConductor_KeyChains.InsertOnSubmit(myCondKeyChain);
                                }
                            }
                        }
                    }

                    // Conductors that were bound but are now unchecked have their binding deleted,
                    // which frees that slot.
                    foreach (int oldCondKeySelected in lKeyCondSelected)
                    {
                        if (!lSelectedKeyCondSelected.Contains(oldCondKeySelected))
                        {
                            Bound_KeyConductor_KeyChain myCondKeyChain = db.Bound_KeyConductor_KeyChains.Where(o => o.KeyConductor_ID == oldCondKeySelected && o.KeyChain_ID == iSelectedKeyChainID).FirstOrDefault();
                            if (myCondKeyChain != null)
                                db.Bound_KeyConductor_KeyChains.DeleteOnSubmit(myCondKeyChain);
                        }
                    }
                }

                // Inserts and deletes queued for groups and conductors are written in one
                // SubmitChanges call; nothing reaches the database before this line.
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Bind the selected groups and key conductors to the inserted row
        /// </summary>
        protected void dsSingleSolviRio_Inserted(object sender, SqlDataSourceStatusEventArgs e)
        {
            // Any affected-row count other than exactly one skips all binding and reselection
            // work.
            if (e.AffectedRows != 1)
            {
                // error
                return;
            }

            // The new key chain ID comes from the insert command's @SKC_ID parameter. A value of
            // zero or less skips the bindings.
            int iNewID = Convert.ToInt32(e.Command.Parameters["@SKC_ID"].Value);

            if (iNewID > 0)
            {
                // GROUPS
                CheckBoxList cblBoundGroupKeyChain = WebHelpers.FindControlById(this.fvwSolviRio, "chkListKC_BndGK", 0) as CheckBoxList;
                // user selected any groups?
                if (cblBoundGroupKeyChain != null)
                {
                    // A new row has no stored bindings, so every checked group is inserted without
                    // the comparison done on update.
                    foreach (ListItem selItemGroup in cblBoundGroupKeyChain.Items)
                    {
                        // if box is selected, add group
                        if (selItemGroup.Selected)
                        {
                            int iSelected = int.Parse(selItemGroup.Value);

                            Bound_KeyChain_Group myGroupKC = new Bound_KeyChain_Group();
                            myGroupKC.Group_ID = iSelected;
                            myGroupKC.KeyChain_ID = iNewID;
                            db.Bound_KeyChain_Groups.InsertOnSubmit(myGroupKC);
                        }
                    }
                }

                // KEY CONDUCTORS
                CheckBoxList cblBoundKeyChainKeyCond = WebHelpers.FindControlById(this.fvwSolviRio, "chkListKC_BndKCKC", 0) as CheckBoxList;
                // user selected any conductors?
                if (cblBoundKeyChainKeyCond != null)
                {
                    // Each checked conductor gets a new binding only if a free slot from 1 to 180
                    // is found; any other conductor is skipped without a message.
                    foreach (ListItem selItemKeyCond in cblBoundKeyChainKeyCond.Items)
                    {
                        // if box is selected, add key conductor
                        if (selItemKeyCond.Selected)
                        {
                            int iSelectedKeyCond = int.Parse(selItemKeyCond.Value);

                            // Each call is given the context and one conductor ID, and the queued
                            // inserts are only submitted afterwards.
                            int tmpSlot = WebHelpers.FindFreeSlot(db, iSelectedKeyCond);

                            // only bind if a free slot was found
                            if (tmpSlot > 0 && tmpSlot <= 180)
                            {
                                Bound_KeyConductor_KeyChain myCondKeyChain = new Bound_KeyConductor_KeyChain();
                                myCondKeyChain.KeyConductor_ID = iSelectedKeyCond;
                                myCondKeyChain.KeyChain_ID = iNewID;
                                myCondKeyChain.Slot = tmpSlot;

                                db.Bound_KeyConductor_KeyChains.InsertOnSubmit(myCondKeyChain);
                            }
                        }
                    }
                }

                // submit changes all in one go
                db.SubmitChanges();

                // reset grid to top and default
                this.grdKeyCops.PageIndex = 0;
                // Only the page index is reset; search text and site filter keep their values, so
                // a new row hidden by them is not found and no row is selected.
                this.grdKeyCops.DataBind();
                // The grid is searched page by page from its first page to select the new row,
                // the same way as after an update.
                this.grdKeyCops.SelectedIndex = -1;

                // find new listed item
                for (int i = 0; i < this.grdKeyCops.PageCount; i++)
                {
                    // Same last-to-first data key scan as after an update, stopping at the first
                    // page that holds the new ID.
                    for (int j = this.grdKeyCops.DataKeys.Count - 1; j >= 0; j--)
                    {
                        // Data keys are cast to int and compared with the new ID read from
                        // @SKC_ID.
                        if ((int)this.grdKeyCops.DataKeys[j].Value == iNewID)
                        {
                            this.grdKeyCops.SelectedIndex = j;
                            break;
                        }
                    }

                    // found?
                    if (this.grdKeyCops.SelectedIndex != -1)
                        break;

                    // next page and rebind
                    this.grdKeyCops.PageIndex++;
                    this.grdKeyCops.DataBind();
                }
            }
        }

        /// <summary>
        /// Fix active days on insert and update
        /// </summary>
        protected void dsSingleSolviRio_InsertingUpdating(object sender, SqlDataSourceCommandEventArgs e)
        {
            // Runs for both the insert and the update command of the single-row data source.
            // ReadOnly cannot reach here, so "i" means insert and "e" means edit.
            string strMode = "i";
            if (this.fvwSolviRio.CurrentMode == FormViewMode.Edit)
                strMode = "e";

            // flags enumerator
            KCEnums.ActiveDays myActiveDays = KCEnums.ActiveDays.None;

            // The day check boxes must exist in the current template; one that is missing makes
            // the .Checked read below throw, with no catch in this method.
            CheckBox chkSun = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDSun", 0);
            CheckBox chkMon = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDMon", 0);
            CheckBox chkTues = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDTue", 0);
            CheckBox chkWeds = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDWed", 0);
            CheckBox chkThurs = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDThu", 0);
            CheckBox chkFri = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDFri", 0);
            CheckBox chkSat = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCRCDSat", 0);

            // Each checked day adds its flag, so checking Monday and Wednesday stores
            // Monday|Wednesday, and no box checked stores None.
            if (chkSun.Checked)
                myActiveDays = myActiveDays | KCEnums.ActiveDays.Sunday;
            if (chkMon.Checked)
                myActiveDays = myActiveDays | KCEnums.ActiveDays.Monday;
            if (chkTues.Checked)
                myActiveDays = myActiveDays | KCEnums.ActiveDays.Tuesday;
            if (chkWeds.Checked)
                myActiveDays = myActiveDays | KCEnums.ActiveDays.Wednesday;
            if (chkThurs.Checked)
                myActiveDays = myActiveDays | KCEnums.ActiveDays.Thursday;
            if (chkFri.Checked)
                myActiveDays = myActiveDays | KCEnums.ActiveDays.Friday;
            if (chkSat.Checked)
                myActiveDays = myActiveDays | KCEnums.ActiveDays.Saturday;

            // The flags are stored as a byte, so every ActiveDays value used here must fit in one
            // byte.
            e.Command.Parameters["@SKC_RestrictByCD_Days"].Value = (byte)myActiveDays;

            // drop down list
            DropDownList ddlSKCUpdateStampVals = (DropDownList)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCUpdateStampVals", 0);

            // update stamp
            e.Command.Parameters["@SKC_UpdateStampHours"].Value = (byte)ddlSKCUpdateStampVals.SelectedIndex;

            // radio button - daily
            RadioButton rdoDownloadDaily = (RadioButton)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCDownloadDaily", 0);

            // radio button - hourly
            RadioButton rdoDownloadHourly = (RadioButton)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCDownloadHourly", 0);

            // save download radio
            e.Command.Parameters["@SKC_DownloadRadio"].Value = 0;
            // The radio choice is stored as 0 for neither, 1 for Daily and 2 for Hourly; a checked
            // Hourly overrides Daily.
            if (rdoDownloadDaily != null && rdoDownloadDaily.Checked)
                e.Command.Parameters["@SKC_DownloadRadio"].Value = 1;
            if (rdoDownloadHourly != null && rdoDownloadHourly.Checked)
                e.Command.Parameters["@SKC_DownloadRadio"].Value = 2;

            // drop down list
            DropDownList ddlSKCDownloadHour = (DropDownList)WebHelpers.FindControlById(this.fvwSolviRio, "ed" + strMode + "SKCDownloadHour", 0);

            // save to database
            if (ddlSKCDownloadHour.SelectedIndex == 0)
            {
                // Index 0, the list's first entry, stores a database null for the download hour
                // and ends the method.
                e.Command.Parameters["@SKC_DownloadHour"].Value = DBNull.Value;
                return;
            }

            int tmpHr = 0;
            // Any other entry stores its value as an int; a value that does not parse stores 0.
            int.TryParse(ddlSKCDownloadHour.SelectedValue, out tmpHr);
            e.Command.Parameters["@SKC_DownloadHour"].Value = tmpHr;
        }

        /// <summary>
        /// Set defaults when inserting
        /// </summary>
        protected void fvwSolviRio_DataBound(object sender, EventArgs e)
        {
            // Only Insert mode gets defaults; in the other modes the bound record's values are
            // left as they are.
            switch (this.fvwSolviRio.CurrentMode)
            {
                case FormViewMode.Insert:
                    // update other parts of the screen
                    TextBox txtSolviRioKeyLabel = (TextBox)WebHelpers.FindControlById(this.fvwSolviRio, "txtiSolviRioKeyLabel", 0);
                    // These controls are cast and used without null checks, so the insert template
                    // must contain all of them.
                    TextBox txtSolviRioKeyNumber = (TextBox)WebHelpers.FindControlById(this.fvwSolviRio, "txtiSolviRioKeyNumber", 0);

                    // default to active
                    CheckBox cbPersonActive = (CheckBox)WebHelpers.FindControlById(this.fvwSolviRio, "edlSKPActive", 0);

                    // edit boxes
                    TextBox txtPersonName = (TextBox)WebHelpers.FindControlById(this.fvwSolviRio, "edlSKPName", 0);
                    TextBox txtPersonEmail = (TextBox)WebHelpers.FindControlById(this.fvwSolviRio, "edlSKPEmail", 0);

                    // Use last key label, increment by 1
                    string tmpKeyLabel = "SolviRio-001";
                    // The highest label by string order is taken and incremented, for example
                    // "041" becomes "042". A label that is not numeric gives the default
                    // "SolviRio-001" as the label.
                    string tmpKeyLabelPrev = db.KeyChains.OrderByDescending(p => p.KeyLabel).Select(p => p.KeyLabel).FirstOrDefault();
                    // With no key chains at all, the default label stays in place.
                    if (tmpKeyLabelPrev != null)
                    {
                        // For example, "041" parses to 41 and becomes "042". "999" becomes "1000",
                        // four characters, which txtSolviRioKeyLabelValidator accepts only at
                        // exactly three.
                        int tmpKeyLabelNumber = 1;
                        if (int.TryParse(tmpKeyLabelPrev, out tmpKeyLabelNumber))
                            tmpKeyLabel = (tmpKeyLabelNumber + 1).ToString("000");
                    }

                    // The label box gets the bare label.
                    txtSolviRioKeyLabel.Text = tmpKeyLabel;
                    // The number box gets the label with a "SolviRio-" prefix. That text is not
                    // all digits, so txtSolviRioKeyNumberValidator fails until it is replaced with
                    // a 12-digit number.
                    txtSolviRioKeyNumber.Text = "SolviRio-" + tmpKeyLabel;

                    // New entries start out active.
                    cbPersonActive.Checked = true;

                    // set defaults for edit boxes
                    txtPersonName.Text = "Please assign a user";
                    // Both fields start with placeholder text, which is saved as entered if the
                    // user does not change it.
                    txtPersonEmail.Text = "Please assign a user";

                    break;
            }
        }

        /// <summary>
        /// Accepts only a 12-character number that parses as a ulong, is not used by another key
        /// chain and passes WebHelpers.IsValidCheckDigit. The checks run in that order, and the
        /// first one that fails ends the method.
        /// </summary>
        protected void txtSolviRioKeyNumberValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
            try
            {
                // With no form data key, as during insert, the ID -1 makes the uniqueness check
                // compare against every row.
                int tmpCurrID = -1;

                object tmpCurSolviRioID = this.fvwSolviRio.SelectedValue;
                // The form's own data key, not the grid selection, gives the row that the
                // uniqueness check leaves out.
                if (tmpCurSolviRioID != null)
                    tmpCurrID = (int)this.fvwSolviRio.SelectedValue;

                // SolviRioID must be a 12-digit ulong
                string sSolviRioID = args.Value;
                ulong uLongIgnore = 0;
                // For example "12345678901" has 11 characters and fails here without a database
                // query.
                if (sSolviRioID.Length != 12 || !ulong.TryParse(sSolviRioID, out uLongIgnore))
                {
                    args.IsValid = false;
                    return;
                }

                // SolviRioID must be unique
                if (SolviRioKeyNumberExists(tmpCurrID, sSolviRioID))
                {
                    args.IsValid = false;
                    return;
                }

                // check digit must be valid
                if (!WebHelpers.IsValidCheckDigit(sSolviRioID))
                    args.IsValid = false;
            }
            catch (Exception)
            {
                // Any exception during validation makes the value invalid.
                args.IsValid = false;
            }
        }

        /// <summary>
        /// Accepts only a 3-character label that parses as a ulong, such as "042". There is no
        /// uniqueness check for labels.
        /// </summary>
        protected void txtSolviRioKeyLabelValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
            {
                try
                {
                    int tmpCurrID = -1;
                    object tmpCurSolviRioID = this.fvwSolviRio.SelectedValue;
                    if (tmpCurSolviRioID != null)
                        tmpCurrID = (int)this.fvwSolviRio.SelectedValue;

                    // SolviRioLabel must be a 3-digit ulong
                    string sSolviRioLabel = args.Value;
                    ulong uLongIgnore = 0;
                    // "42" fails on length and "04a" fails on parsing.
                    if (sSolviRioLabel.Length != 3 || !ulong.TryParse(sSolviRioLabel, out uLongIgnore))
                    {
                        args.IsValid = false;
                        return;
                    }
                }
                catch (Exception)
                {
                    // Any exception makes the label invalid.
                    args.IsValid = false;
                }
            }
        }

        /// <summary>
        /// True when another key chain, other than the one with the given ID, already has this key
        /// number.
        /// </summary>
        private bool SolviRioKeyNumberExists(int id, string skcnum)
        {
            try
            {
                // Compares by ID so that saving a record unchanged does not find its own key
                // number.
                return this.db.KeyChains.Where(t => t.ID != id && t.KeyNumber == skcnum).Count() > 0;
            }
            catch (Exception)
            {
                // A failed query counts as "not found", so the uniqueness check passes.
                return false;
            }
        }

        /// <summary>
        /// Set actions to perform on the top entity control
        /// </summary>
        protected void EntityControl_Clicked(object sender, EntityClickEventArgs e)
        {
            // Each action changes which view is visible and the form's mode. Data changes happen
            // through the form's DeleteItem, UpdateItem and InsertItem, and each one also records
            // a database change.
            switch (e.Action)
            {
                case EntityAction.List:
                    // List returns to the grid, rebinds it and clears the selection.
                    this.pnlGrid.Visible = true;
                    this.fvwSolviRio.Visible = false;

                    // reset grid view
                    this.grdKeyCops.DataBind();
                    this.grdKeyCops.SelectedIndex = -1;
                    break;

                case EntityAction.Add:
                    this.pnlGrid.Visible = false;
                    this.fvwSolviRio.Visible = true;
                    // Clearing the selection first means ShowSelectedItemID and the binding lists
                    // find no selected key chain while inserting.
                    this.grdKeyCops.SelectedIndex = -1;
                    this.fvwSolviRio.ChangeMode(FormViewMode.Insert);
                    break;

                case EntityAction.Delete:
                    if (this.fvwSolviRio.Visible)
                    {
                        // fvwSolviRio_ItemDeleted then switches back to the grid; the
                        // database-change marker is set after the delete call.
                        this.fvwSolviRio.DeleteItem();
                        this.dbSettings.SetLastDatabaseChange();
                    }
                    break;

                case EntityAction.Edit:
                    // Edit is only allowed from a visible read-only form, so a second Edit click
                    // or an Edit click in insert mode does nothing.
                    if (this.fvwSolviRio.Visible && this.fvwSolviRio.CurrentMode == FormViewMode.ReadOnly)
                        this.fvwSolviRio.ChangeMode(FormViewMode.Edit);
                    break;

                case EntityAction.Undo:
                    if (this.fvwSolviRio.Visible)
                    {
                        // Undo in Edit mode goes back to the read-only record, and Undo in Insert
                        // mode goes back to the grid without saving. Undo does nothing in
                        // read-only mode.
                        if (this.fvwSolviRio.CurrentMode == FormViewMode.Edit)
                            this.fvwSolviRio.ChangeMode(FormViewMode.ReadOnly);
                        else if (this.fvwSolviRio.CurrentMode == FormViewMode.Insert)
                        {
                            this.fvwSolviRio.Visible = false;
                            this.pnlGrid.Visible = true;
                        }
                    }
                    break;

                case EntityAction.Save:
                    if (this.fvwSolviRio.Visible)
                    {
                        // Passing true runs page validation before the data source command, and
                        // the Validate overrides then set _PageValidated.
                        if (this.fvwSolviRio.CurrentMode == FormViewMode.Edit)
                            this.fvwSolviRio.UpdateItem(true);
                        else if (this.fvwSolviRio.CurrentMode == FormViewMode.Insert)
                            this.fvwSolviRio.InsertItem(true);
                        // Called whenever the form is visible, whatever the update or insert did.
                        this.dbSettings.SetLastDatabaseChange();
                    }
                    break;
            }
        }

        /// <summary>
        /// Makes every data row clickable and shows the last column's text as the row's tooltip.
        /// </summary>
        protected void grdKeyCops_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                switch (e.Row.RowType)
                {
                    case DataControlRowType.DataRow:
                        // A click posts back "Select$" plus the row index, which the grid treats
                        // as a Select command and which leads to grdKeyCops_SelectedIndexChanged.
                        e.Row.Attributes["onclick"] = this.Page.ClientScript.GetPostBackClientHyperlink(this.grdKeyCops, "Select$" + e.Row.RowIndex);

                        // The last column is taken to be the notes and is shown as the row
                        // tooltip. An empty cell renders as "&nbsp;", so its length is above zero
                        // and the tooltip still appears.
                        string tmpSolviRioNotes = e.Row.Cells[e.Row.Cells.Count - 1].Text;
                        if (tmpSolviRioNotes.Length > 0)
                            e.Row.Attributes["title"] = " Notes: " + tmpSolviRioNotes;

                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Only rebinds the grid; the page index and selection are not changed here.
            this.grdKeyCops.DataBind();
        }

        protected void ddlSiteFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the grid when the site filter changes, the same as a search.
            this.grdKeyCops.DataBind();
        }

        /// <summary>
        /// Applies the chosen page size and saves it in a cookie that Page_Load reads on the next
        /// first visit. The cookie has no expiry set, so it lasts only for the browser session.
        /// </summary>
        protected void ddlGridPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The selected value must parse as an int.
                this.grdKeyCops.PageSize = int.Parse(this.ddlGridPageSize.SelectedValue);
                Response.Cookies.Set(new HttpCookie("gridpagesize_keycops", this.grdKeyCops.PageSize.ToString()));
            }
            catch (Exception)
            {
                // If it does not parse, the grid falls back to 15 rows and the cookie is not
                // written.
                this.grdKeyCops.PageSize = 15;
            }
        }

        /// <summary>
        /// Reads the culture and UI language from session; a null or empty value leaves the page's
        /// default unchanged.
        /// </summary>
        private void DefineCultureAndLanguage()
        {
            // Culture from a session variable
            string myCulture = (string)Session["obvoria_culture"];
            if (myCulture != null)
            {
                if (myCulture.Length > 0)
                    this.Page.Culture = myCulture;
            }

            // Language from a session variable
            String myLanguage = (string)Session["obvoria_language"];
            if (myLanguage != null)
            {
                if (myLanguage.Length > 0)
                    this.Page.UICulture = myLanguage;
            }
        }

        /// <summary>
        /// InitializeCulture runs before the page's controls are built, so culture and language set
        /// here apply to the whole request.
        /// </summary>
        protected override void InitializeCulture()
        {
            DefineCultureAndLanguage();
        }

        // preselect the site of the current user
        protected void ddlSolviRioAddSite_DataBound(object sender, EventArgs e)
        {
            // Preselects, in the add-site list, the site bound to the current user; any exception
            // is logged and not rethrown.
            try
            {
                // If the user is bound to more than one site, only the first row returned is used.
                Bound_Site_User myBoundSiteUser = db.Bound_Site_Users.Where(p => p.User_ID
                    == this.currentUser.ID).FirstOrDefault();

                // The list is looked up by ID in the form rather than taken from sender.
                DropDownList ddlSolviRioAddSite = (DropDownList)WebHelpers.FindControlById(this.fvwSolviRio, "ddlSolviRioAddSite", 0);

                if (myBoundSiteUser != null)
                {
                    if (ddlSolviRioAddSite != null)
                    {
                        foreach (ListItem myItem in ddlSolviRioAddSite.Items)
                        {
                            // Site IDs are compared as strings against the item values; the first
                            // match is selected.
                            if (myItem.Value == myBoundSiteUser.Site_ID.ToString())
                            {
                                myItem.Selected = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "BatchMultiUpload Layout Exception");
            }
        }

        /// <summary>
        /// Changing the site while editing shows the hidden site-change message in the form, if
        /// that control exists.
        /// </summary>
        protected void ddlSolviRioEditSite_SelectedIndexChanged(object sender, EventArgs e)
        {
            Control ctrlSolviRioEditSiteHiddenMsg = WebHelpers.FindControlById(this.fvwSolviRio, "ltlChangeSiteMsgSolviRioHiddenEd", 0);
            if (ctrlSolviRioEditSiteHiddenMsg != null)
                ctrlSolviRioEditSiteHiddenMsg.Visible = true;
        }
    }
}
