/*
 * Shows the slot grid of one key conductor that the signed-in user reaches through the sites they
 * are bound to, and lets them release keys remotely. Page_Load takes the data context, user and
 * role from the master page, fills the conductor list once, then loads the selected conductor's
 * slots from a SQL table function. It filters them by the search text and paints them into up to
 * 15 rows of 12 slots. The show-info button gathers the checked slots into a modal popup and
 * stores their SolviRioIDs in a hidden field. The release button reads that field back, checks it
 * again, and calls a duplex net.tcp service with the page as callback.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.ServiceModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using NorneRia.Classes;
using NorneRia.Controls;
using NorneRia.KCServiceInterface;
using NLog;

namespace NorneRia
{
    public partial class Status : System.Web.UI.Page, IKCServiceInterfaceCallback
    {
        /// <summary>
        /// Per-request state copied from the master page in Page_Load; the later methods read
        /// these, so they rely on Page_Load having run first in the same request.
        /// </summary>
        private KCDataDataContext database;
        private DBSettings databaseSettings;
        private User currentUser;
        private Role currentUserRole;
        /// <summary>
        /// Set by LoadSelectedKeyConductorInfo to the conductor whose slots are shown, or null when
        /// nothing is selected or the selection is not reachable through the user's sites.
        /// </summary>
        private KeyConductor selectedKeyConductor;

        /// <summary>
        /// One logger shared by every request of this page.
        /// </summary>
        private static NLog.Logger _log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Runs on the first load and on every postback, before the click, tick and change
        /// handlers. The Refresh button, the auto-reload timer and the Search button therefore get
        /// fresh slot data from the reload done here, although their own handlers only log. It also
        /// sets the row visibility that btnShowInfo_Click and FindSingleSlot read later in the same
        /// request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            _log.Info("Entering Page_Load");

            IKCMasterPage master = (IKCMasterPage)Page.Master;
            database = master.Database;
            databaseSettings = master.DatabaseSettings;
            currentUser = master.CurrentUser;
            currentUserRole = master.CurrentUserRole;
            WebHelpers.HasPermission(database, currentUserRole, RolePermission.CanViewStatus);

            // Order matters: the list must be filled and have a selection before the selected
            // conductor can be loaded.
            InitKeyConductorList();
            LoadSelectedKeyConductorInfo();

            _log.Info("Exiting Page_Load");
        }

        private void InitKeyConductorList()
        {
            try
            {
                _log.Info("Entering InitKeyConductorList");

                // When the list already holds items, as after a postback restored them from view
                // state, it is left alone so the user's choice survives; it is built only when
                // empty.
                if (cmbKeyConductor.Items.Count > 0)
                {
                    return;
                }

                this.cmbKeyConductor.Items.Clear();

                // Site IDs the current user is bound to. Only enabled conductors whose SiteID is
                // in this list are offered, so a conductor without a SiteID never appears.
                List<int> UserBoundedSites = database.Bound_Site_Users.Where(bsu => bsu.User_ID == currentUser.ID).Select(bsu => bsu.Site_ID).ToList();

                foreach (KeyConductor kc in database.KeyConductors.Where(kc => kc.Enabled == true && (kc.SiteID.HasValue && UserBoundedSites.Contains(kc.SiteID.Value))).OrderBy(kc => kc.Name))
                {
                    this.cmbKeyConductor.Items.Add(new ListItem(kc.Name, kc.ID.ToString()));
                }

                // The first, alphabetically lowest conductor is selected by default. With no
                // reachable conductor the list stays empty and LoadSelectedKeyConductorInfo hides
                // every row.
                if (cmbKeyConductor.Items.Count > 0)
                {
                    this.cmbKeyConductor.SelectedIndex = 0;
                }

                _log.Info("Exiting InitKeyConductorList");
            }
            catch (System.Exception ex)
            {
                // Errors are logged and swallowed, keeping whatever items were added before the
                // failure.
                _log.Error(ex, "Exception in InitKeyConductorList");
            }
        }

        protected void btnRefresh_Click(object sender, EventArgs e)
        {
            _log.Info("Entering btnRefresh_Click");
        }

        protected void chkAutoReload_CheckedChanged(object sender, EventArgs e)
        {
            _log.Info("Entering chkAutoReload_CheckedChanged");

            // The timer only causes postbacks; the reload itself comes from Page_Load.
            this.timAutoReload.Enabled = this.chkAutoReload.Checked;
        }

        protected void timAutoReload_Tick(object sender, EventArgs e)
        {
            _log.Info("Entering timAutoReload_Tick");
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            _log.Info("Entering btnSearch_Click");
        }

        /// <summary>
        /// Looks up the conductor again with the same Enabled and site tests the list used. A
        /// posted-back value that this user may not see therefore resolves to null and shows an
        /// empty grid rather than another site's slots.
        /// </summary>
        private void LoadSelectedKeyConductorInfo()
        {
            try
            {
                _log.Info("Entering LoadSelectedKeyConductorInfo");

                KeyConductor KeyConductor;
                if (this.cmbKeyConductor.SelectedIndex >= 0)
                {
                    int KeyConductorID = -1;
                    // TryParse sets the out value to 0 when the text is not a number, so the -1
                    // start value never reaches the query.
                    int.TryParse(cmbKeyConductor.SelectedValue, out KeyConductorID);

                    List<int> UserBoundedSites = database.Bound_Site_Users.Where(bsu => bsu.User_ID == currentUser.ID).Select(bsu => bsu.Site_ID).ToList();

                    KeyConductor = database.KeyConductors.Where(kc => kc.ID == KeyConductorID && kc.Enabled == true && kc.SiteID.HasValue && UserBoundedSites.Contains(kc.SiteID.Value)).FirstOrDefault();

                    selectedKeyConductor = KeyConductor;

                    if (KeyConductor != null)
                    {
                        //Set header warning if the KeyConductor is not online
                        SetHeaderWarning(KeyConductor);

                        //Set slot according to the number of slots in the KeyConductor
                        SetSlots(KeyConductor);

                        //Set status of slot
                        List<SingleSlotStatus> SlotStatusList = GetSlotStatusList(KeyConductor);

                        ApplySearchCriteria(ref SlotStatusList);

                        SetSlotStatus(SlotStatusList);
                    }
                    else
                    {
                        this.SetSlots(null);
                    }
                }
                else
                {
                    selectedKeyConductor = null;
                    this.SetSlots(null);
                }

                _log.Info("Exiting LoadSelectedKeyConductorInfo");
            }
            catch (System.Exception ex)
            {
                // Exceptions from the queries or the controls are only logged, so the grid may be
                // left partly filled.
                _log.Error(ex, "Exception in LoadSelectedKeyConductorInfo");
            }
        }

        /// <summary>
        /// Case-insensitive match: empty or blank criteria match every slot; otherwise the barcode
        /// must start with the text, or the description or label must contain it. Example: " ab "
        /// becomes "AB", which matches barcode "Ab12" but not "XAB1" unless its label or
        /// description contains "AB". Barcode, Description and Label must be non-null strings;
        /// GetSlotStatusList fills them through ToString.
        /// </summary>
        private bool IsSlotStatusMeetSearchCriteria(String criteria, SingleSlotStatus slot)
        {
            bool _retVal = false;

            //Upper case the search criteria
            criteria = criteria.Trim().ToUpper();

            //Check slot against criteria
            if (criteria.Length == 0 || slot.Barcode.ToUpper().StartsWith(criteria) || slot.Description.ToUpper().Contains(criteria) || slot.Label.ToUpper().Contains(criteria))
            {
                _retVal = true;
            }

            return _retVal;
        }

        /// <summary>
        /// Removes in place every slot that fails the search test, using the current text of the
        /// search box.
        /// </summary>
        private void ApplySearchCriteria(ref List<SingleSlotStatus> SlotStatusList)
        {
            SlotStatusList.RemoveAll(s => !IsSlotStatusMeetSearchCriteria(this.txtSearch.Text, s));
        }

        private void SetHeaderWarning(KeyConductor KeyConductor)
        {
            //By default we don't want to show the error message
            bool ShowErrorMessage = false;

            // Only the TCP interface reports a live view, so other types never show the warning.
            if (KeyConductor.InterfaceType == (int)KCEnums.InterfaceType.TCP)
            {
                // A null LastLiveView means the interface has not reported yet.
                if (KeyConductor.LastLiveView == null)
                {
                    //Since the interface doesn't report its status yet, we show warning message that it might not be online yet
                    lblOutOfDate.Text = "Interface status has not been checked!";

                    ShowErrorMessage = true;
                }
                else
                {
                    //Check how long the interface has report its status, if more than a day then we sound warning
                    if (KeyConductor.LastLiveView.Value.AddDays(1) < DateTime.Now)
                    {
                        // Shows the last report time. Example: a report 25 hours old shows its
                        // time and the warning, while one 23 hours old hides it. The comparison is
                        // made against local DateTime.Now.
                        lblOutOfDate.Text = KeyConductor.LastLiveView.Value.ToString("dd-MM-yyyyTHH:mm:ss");
                        ShowErrorMessage = true;
                    }
                    else
                    {
                        ShowErrorMessage = false;
                    }
                }
            }

            // Non-TCP interfaces and recent reports both end here with the panel hidden.
            pnlOutOfDateWarning.Visible = ShowErrorMessage;
        }

        private void SetSlots(KeyConductor KeyConductor)
        {
            if (KeyConductor == null)
            {
                SetSlotRows(0);
            }
            else
            {
                // A conductor with no Slots value counts as 0 slots, which hides every row.
                int slots = KeyConductor.Slots ?? 0;
                SetSlotRows(slots);
            }
        }

        private void SetSlotRows(int slots)
        {
            // Rows hold 12 slots each and a partial last row is shown too: 30 slots gives
            // visibleRows = 3, so rows 1-3 show. More than 180 slots still caps at the 15 rows below.
            int visibleRows = (int)Math.Ceiling(slots / 12.0);

            // The 15 row controls in display order; index i holds row i + 1, the same order
            // FindSingleSlot uses.
            SingleRow[] Rows = { SingleRow1, SingleRow2, SingleRow3, SingleRow4, SingleRow5, SingleRow6, SingleRow7, SingleRow8, SingleRow9, SingleRow10, SingleRow11, SingleRow12, SingleRow13, SingleRow14, SingleRow15 };
            for (int i = 0; i < 15; i++)
            {
                bool Visible = false;
                // A row is visible when the slots reach into it.
                if (visibleRows > i) Visible = true;

                Rows[i].Visible = Visible;
            }
        }

        /// <summary>
        /// Reads every slot of the conductor from the table function, builds a SingleSlotStatus
        /// with a derived status for each, and keeps only the slots that pass the search box test.
        /// The connection string named KCDataContext comes from configuration. The reader, command
        /// and connection are closed in that order after the loop.
        /// </summary>
        private List<SingleSlotStatus> GetSlotStatusList(KeyConductor KeyConductor)
        {
            _log.Info("Entering GetSlotStatusList");

            Stopwatch sw = new Stopwatch();
            sw.Start();

            List<SingleSlotStatus> SlotStatusList = new List<SingleSlotStatus>();

            String SqlCommand = "SELECT * FROM dbo.fn_GetLiveBarcodesStatusByKeyConductorID(@KeyConductorID)";

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["KCDataContext"].ConnectionString);
            con.Open();
            SqlCommand cmd = new SqlCommand(SqlCommand, con);

            // set up parameters
            SqlParameter parameterKeyConductorID = cmd.Parameters.Add("@KeyConductorID", System.Data.SqlDbType.Int);
            // The ID is passed as a typed int parameter, not pasted into the SQL text.
            parameterKeyConductorID.Value = KeyConductor.ID;

            SqlDataReader reader = cmd.ExecuteReader();

            // Output timing
            _log.Info("GetSlotStatusList took {0} milliseconds to execute reader.", sw.ElapsedMilliseconds);

            // Columns are read by name. Position, SolviRioID and Enabled are cast directly, so a
            // NULL in any of them throws, and the catch in LoadSelectedKeyConductorInfo receives
            // it. An empty or NULL Label falls back to Barcode, an empty or NULL Description falls
            // back to BarcodeDescription, and a NULL Color becomes an empty string.
            while (reader.Read())
            {
                // Populate Slot
                SingleSlotStatus Slot = new SingleSlotStatus()
                {
                    position = (int)reader["Position"] ,
                    SolviRioID = (int)reader["SolviRioID"],
                    Barcode = reader["Barcode"].ToString(),
                    Enabled = (bool)reader["Enabled"],
                    Label = (reader["Label"] != DBNull.Value && reader["Label"].ToString().Length > 0) ? reader["Label"].ToString() : reader["Barcode"].ToString(),
                    Description = (reader["Description"] != DBNull.Value &&  reader["Description"].ToString().Length > 0) ? reader["Description"].ToString() : reader["BarcodeDescription"].ToString(),
                    Color = (reader["Color"] != DBNull.Value ? reader["Color"].ToString() : "")
                };

                // Timing sub-operation:
                Stopwatch swb = new Stopwatch();
                swb.Start();
                swb.Stop();
                _log.Info("GetSlotStatusList.. Partial Timing.. DEBUG Logs took {0} milliseconds to execute reader.", swb.ElapsedMilliseconds);

                // The status is decided in a fixed order: a disabled slot is Disabled wherever its
                // key is. Otherwise IDInLocation "-1" means In, a non-empty LocationName means
                // InElsewhere under that name, and anything else means Out. Unknown is only the
                // start value, since one branch always applies.
                Slot.Status = SlotStatus.Unknown;
                if (!Slot.Enabled)                       
                {                                        
                    Slot.Status = SlotStatus.Disabled;   
                }

                else if (reader["IDInLocation"].ToString() == "-1")   
                {
                    Slot.Status = SlotStatus.In;
                }

                else if (reader["LocationName"].ToString().Length > 0)
                {
                    Slot.Status = SlotStatus.InElsewhere;
                    // A NULL PickedDate becomes the fixed fallback date set here, so the details
                    // text always has a date to format.
                    Slot.Picked = reader["PickedDate"] == DBNull.Value ? new DateTime(1970, 1, 1) : (DateTime)reader["PickedDate"];
                    Slot.KeyConductorName = reader["LocationName"].ToString();                            
                }                                                                                         
                else                                                                                      
                {
                    Slot.Status = SlotStatus.Out;
                    Slot.Picked = reader["PickedDate"] == DBNull.Value ? new DateTime(1970, 1, 1) : (DateTime)reader["PickedDate"];
                    // A NULL column arrives as DBNull, whose ToString gives an empty string.
                    Slot.PickedByUser = reader["UsernameLastPicked"]?.ToString() ?? "";
                }

                // Slots that fail the search are not added, so SetSlotStatus never receives them.
                if (IsSlotStatusMeetSearchCriteria(this.txtSearch.Text, Slot))
                {
                    SlotStatusList.Add(Slot);
                }
            }

            // Clean up.
            // Format is to release the object and 
            // then assign the object to null.
            reader.Close();
            reader = null;

            cmd.Dispose();
            cmd = null;

            con.Close();
            con.Dispose();
            con = null;

            // Timing sub-operation:
            sw.Stop();
            _log.Info("GetSlotStatusList.. Total Operation Time: {0} milliseconds to execute reader.", sw.ElapsedMilliseconds);

            _log.Info("KC Details: SlotStatusList.Count = {0}", SlotStatusList.Count);

            return SlotStatusList;
        }

        /// <summary>
        /// Paints each status onto its grid cell. A position that maps to no visible row is skipped
        /// without error.
        /// </summary>
        private void SetSlotStatus(List<SingleSlotStatus> SlotStatusList)
        {
            foreach (var ss in SlotStatusList)
            {
                SingleSlot Slot = FindSingleSlot(ss.position);
                if (Slot == null)
                {
                    continue;
                }
                Slot.SetSlotInfo(ss);
            }
        }

        /// <summary>
        /// Maps a 1-based slot number to a row and a column, 12 slots per row. Example: slot 30
        /// gives k = floor(29 / 12) = 2 and position 30 - 24 = 6, the sixth slot of SingleRow3.
        /// Slot 12 is the twelfth slot of SingleRow1 and slot 13 the first of SingleRow2. Slot 0 or
        /// below gives k = -1 and slot 181 or above gives k = 15, and both return null.
        /// </summary>
        private SingleSlot FindSingleSlot(int SlotNo)
        {
            SingleSlot Result = null;

            //Find the offset of the row
            int k = (int)Math.Floor((double)(SlotNo - 1) / 12);

            //Below 12 each row
            SingleRow[] Rows = { SingleRow1, SingleRow2, SingleRow3, SingleRow4, SingleRow5, SingleRow6, SingleRow7, SingleRow8, SingleRow9, SingleRow10, SingleRow11, SingleRow12, SingleRow13, SingleRow14, SingleRow15 };

            //Determine the actual slot position with respect to the current row
            int PositionInRow = SlotNo - 12 * k;

            SingleRow Row = (k >= 0 && k < Rows.Length) ? Rows[k] : null;

            // Hidden rows are not filled, so data for slots past the last row is dropped here.
            if (Row != null && Row.Visible)
            {
                Result = Row.GetSlot(PositionInRow);
            }

            return Result;
        }

        protected void SingleSlot_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Collects the checked slots of the visible rows in row order, then fills the details
        /// popup. With none checked it returns without opening the popup. With one it shows that
        /// slot's fields and a status-specific text. With more it shows the count and offers remote
        /// release only when every selected slot is In or Reserved.
        /// </summary>
        protected void btnShowInfo_Click(object sender, EventArgs e)
        {
            //
            // Get selected slots
            //
            List<SingleSlot> SelectedSlots = new List<SingleSlot>();

            // Only visible rows are scanned, using the visibility set by this request's Page_Load.
            if (this.SingleRow1.Visible) CheckSlots(SingleRow1, SelectedSlots);

            if (this.SingleRow2.Visible) CheckSlots(SingleRow2, SelectedSlots);

            if (this.SingleRow3.Visible) CheckSlots(SingleRow3, SelectedSlots);
            if (this.SingleRow4.Visible) CheckSlots(SingleRow4, SelectedSlots);
            if (this.SingleRow5.Visible) CheckSlots(SingleRow5, SelectedSlots);
            if (this.SingleRow6.Visible) CheckSlots(SingleRow6, SelectedSlots);
            if (this.SingleRow7.Visible) CheckSlots(SingleRow7, SelectedSlots);
            if (this.SingleRow8.Visible) CheckSlots(SingleRow8, SelectedSlots);
            if (this.SingleRow9.Visible) CheckSlots(SingleRow9, SelectedSlots);
            if (this.SingleRow10.Visible) CheckSlots(SingleRow10, SelectedSlots);
            if (this.SingleRow11.Visible) CheckSlots(SingleRow11, SelectedSlots);
            if (this.SingleRow12.Visible) CheckSlots(SingleRow12, SelectedSlots);
            if (this.SingleRow13.Visible) CheckSlots(SingleRow13, SelectedSlots);
            if (this.SingleRow14.Visible) CheckSlots(SingleRow14, SelectedSlots);
            if (this.SingleRow15.Visible) CheckSlots(SingleRow15, SelectedSlots);

            //
            // Process Selected Slots and the size
            //
            if (SelectedSlots.Count <= 0)
            {
                return;
            }
            else if (SelectedSlots.Count == 1)
            {
                // GetSlotInfo returns the status that SetSlotStatus painted earlier in this
                // request.
                SingleSlotStatus Slot = SelectedSlots[0].GetSlotInfo();
                lblDetailsPosition.Text = Slot.position.ToString();
                lblDetailsStatus.Text = Slot.Status.ToString();
                lblDetailsLabel.Text = Slot.Label;
                lblDetailsDesc.Text = Slot.Description;
                lblCurrentLocation.Text = "";
                lblDetailsReservation.Text = "";
                // Each case replaces the status text with a localised string from ml_string. Only
                // In and Reserved offer remote release.
                switch (Slot.Status)
                {
                    case SlotStatus.Unknown:
                        lblCurrentLocation.Text = "";
                        ShowRemoteRelease(false);
                        lblDetailsStatus.Text = MultiLang.Localizer.ml_string(309, "Disabled");
                        break;
                    case SlotStatus.In:
                        lblCurrentLocation.Text = "";
                        ShowRemoteRelease(true);
                        lblDetailsStatus.Text = MultiLang.Localizer.ml_string(2421, "In");
                        break;
                    case SlotStatus.Out:
                        // Out shows who last picked the key and when; the date is formatted with
                        // the culture set in InitializeCulture.
                        lblCurrentLocation.Text = string.Format(MultiLang.Localizer.ml_string(383, "Currently out at: {0} ({1})"), Slot.PickedByUser, Slot.Picked);
                        ShowRemoteRelease(false);
                        lblDetailsStatus.Text = MultiLang.Localizer.ml_string(2422, "Out");
                        break;
                    case SlotStatus.InElsewhere:
                        lblCurrentLocation.Text = string.Format(MultiLang.Localizer.ml_string(2507, "Key is located at: {0}"), Slot.KeyConductorName);
                        ShowRemoteRelease(false);
                        lblDetailsStatus.Text = MultiLang.Localizer.ml_string(2508, "Out (elsewhere)");
                        break;
                    case SlotStatus.Reserved:
                        lblDetailsReservation.Text = string.Format(MultiLang.Localizer.ml_string(384, "Reserved by {0}: {1} - {2}"), Slot.ReservationByUser, Slot.ReservationStart, Slot.ReservationEnd);
                        ShowRemoteRelease(true);
                        lblDetailsStatus.Text = MultiLang.Localizer.ml_string(2423, "Reserved");
                        break;
                    case SlotStatus.Disabled:
                        lblDetailsReservation.Text = "";
                        ShowRemoteRelease(false);
                        lblDetailsStatus.Text = MultiLang.Localizer.ml_string(2509, "Key is disabled");
                        break;
                    default:
                        ShowRemoteRelease(false);
                        lblDetailsStatus.Text = MultiLang.Localizer.ml_string(2424, "????");
                        break;
                }

                // The hidden field carries the chosen SolviRioIDs to btnRemoteRelease_Click. It
                // holds one ID here, or a comma-separated list in the multi-slot case below.
                hdnSolviRioID.Value = Slot.SolviRioID.ToString();
                pnlSlotDetails_ModalPopupExtender.Show();
                return;
            }
            else if (SelectedSlots.Count > 1)
            {
                lblDetailsPosition.Text = String.Format("{0} {1}", SelectedSlots.Count, (SelectedSlots.Count == 1 ? "position is selected" : "positions are selected"));   //Total of 1 position selected or Total of 10 positions selected
                lblDetailsStatus.Text = "";
                lblDetailsLabel.Text = "";
                lblDetailsDesc.Text = "";
                lblCurrentLocation.Text = "";
                lblDetailsReservation.Text = "";
                // The hidden field is cleared here and rebuilt in the loop below, so IDs from an
                // earlier popup are not carried over.
                hdnSolviRioID.Value = "";
            }

            // One slot in any status other than In or Reserved turns release off for the whole
            // selection. Each ID gets a trailing comma, e.g. slots with IDs 5 and 9 give "5,9,",
            // and btnRemoteRelease_Click skips the empty last piece.
            bool RemoveEnabled = true;
            foreach (SingleSlot ss in SelectedSlots)
            {
                SingleSlotStatus SlotInfo = ss.GetSlotInfo();
                switch (SlotInfo.Status)
                {
                    case SlotStatus.In:
                    case SlotStatus.Reserved:
                        lblCurrentLocation.Text = "";
                        lblDetailsStatus.Text = MultiLang.Localizer.ml_string(2421, "In");
                        break;
                    default:
                        RemoveEnabled = false;
                        break;
                }
                hdnSolviRioID.Value += SlotInfo.SolviRioID.ToString() + ",";
            }
            ShowRemoteRelease(RemoveEnabled);

            pnlSlotDetails_ModalPopupExtender.Show();
        }

        /// <summary>
        /// Adds the checked slots 1 to 12 of one row in order; a hidden row adds nothing.
        /// </summary>
        private void CheckSlots(SingleRow Row, List<SingleSlot> SelectedSlots)
        {
            if (!Row.Visible) return;

            for (int i = 1; i <= 12; i++)
            {
                SingleSlot Slot = Row.GetSlot(i);
                if (Slot.IsChecked() == false) continue;
                SelectedSlots.Add(Slot);
            }
        }

        /// <summary>
        /// Shows the release panel only when the caller allows it and the role has
        /// CanRemoteRelease. The button is re-enabled and its text reset each time, because a
        /// successful release disables it and changes its text. The user list is filled only the
        /// first time it is shown, with enabled users sorted by username and the current user
        /// preselected.
        /// </summary>
        private void ShowRemoteRelease(bool enable)
        {
            bool show = enable && currentUserRole.CanRemoteRelease;
            lblRemoteRelease.Visible = show;
            pnlRemoteRelease.Visible = show;
            btnRemoteRelease.Enabled = true;
            btnRemoteRelease.Text = "Remote release";
            if (show && ddlRemoteReleaseUser.Items.Count == 0)
            {
                foreach (User u in database.Users.Where(u => u.Enabled == true).OrderBy(u => u.Username))
                {
                    ddlRemoteReleaseUser.Items.Add(new ListItem(u.Username, u.ID.ToString()));
                }
                ddlRemoteReleaseUser.SelectedValue = currentUser.ID.ToString();
            }
        }

        protected void btnDetailsClose_Click(object sender, EventArgs e)
        {
            pnlSlotDetails_ModalPopupExtender.Hide();
        }

        /// <summary>
        /// Sends a release for each SolviRioID in the hidden field. The role flag and the
        /// conductor's site binding are checked again here, because the list value and the hidden
        /// field come back from the browser. Any ID that is non-numeric, not positive, or not among
        /// the conductor's current slots is skipped.
        /// </summary>
        protected void btnRemoteRelease_Click(object sender, EventArgs e)
        {
            KCServiceInterfaceClient Service = null;
            try
            {
                if (currentUserRole.CanRemoteRelease == false)
                {
                    return;
                }

                // The page itself is the callback object of the duplex client; its OnMessage and
                // OnPing take no action.
                Service = new KCServiceInterfaceClient(new InstanceContext(this), "net.tcp://localhost:9998/");

                //Get the selected KeyConductor
                int KeyConductorID = -1;
                // TryParse leaves 0 on failure, so an unparsable conductor, user or reason value
                // becomes 0 instead of throwing.
                int.TryParse(cmbKeyConductor.SelectedValue, out KeyConductorID);

                //Get the User for this authenticated user
                int UserID;
                int.TryParse(ddlRemoteReleaseUser.SelectedValue, out UserID);

                //Get the ReleaseReasonID
                byte ReleaseReasonID;
                byte.TryParse(optRemoteReleaseReason.SelectedValue, out ReleaseReasonID);

                //Get the denormalized user's site info
                List<int> UserBoundedSites = database.Bound_Site_Users.Where(bsu => bsu.User_ID == currentUser.ID).Select(bsu => bsu.Site_ID).ToList();

                //Verify if the selected KeyConductor is being processed by a service
                KeyConductor KeyConductor = database.KeyConductors.Where(kc => kc.ID == KeyConductorID && kc.Enabled == true && kc.SiteID.HasValue && UserBoundedSites.Contains(kc.SiteID.Value)).FirstOrDefault();
                if (KeyConductor == null)
                {
                    // This exception is caught below and only logged, so nothing is sent and the
                    // button keeps its state.
                    throw new SecurityException("User is not authorized or the selected Key Conductor is not being processed by a Service.");
                }

                // Built without the search filter, so a slot hidden by the current search is still
                // accepted.
                HashSet<int> ConductorSolviRioIDs = GetSolviRioIDs(KeyConductor);

                String[] SelectedSolviRioIDs = hdnSolviRioID.Value.Split(',');
                foreach (string kc in SelectedSolviRioIDs)
                {
                    if (kc.Length <= 0) continue;

                    int SolviRioID = -1;
                    int.TryParse(kc, out SolviRioID);
                    if (SolviRioID <= 0) continue;
                    if (!ConductorSolviRioIDs.Contains(SolviRioID)) continue;

                    Service.RemoteRelease(KeyConductorID, SolviRioID, UserID, ReleaseReasonID);
                    // For one slot the field holds just the ID and Split yields one piece, so
                    // there is no pause. The multi-slot form always ends with a comma and yields
                    // at least three pieces, so a 250 ms pause follows each release sent.
                    if (SelectedSolviRioIDs.Length > 1)
                    {
                        System.Threading.Thread.Sleep(250);
                    }
                }

                // Reached only when no call threw; the button stays disabled until
                // ShowRemoteRelease resets it.
                btnRemoteRelease.Enabled = false;
                btnRemoteRelease.Text = MultiLang.Localizer.ml_string(386, "Dispatched");
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Exception in btnRemoteRelease_Click");
            }
            finally
            {
                // The calls are one-way and already sent, so the channel is released with Abort;
                // a Close here waited out its whole timeout under Mono.
                if (Service != null)
                    Service.Abort();
                // Mono's net.tcp client leaves a TransactionScope open on this thread when it opens.
                System.Transactions.Transaction.Current = null;
            }
        }


        /// <summary>
        /// Returns the SolviRioIDs the table function lists for the conductor, with duplicates
        /// collapsed by the set. The using blocks dispose the reader, command and connection even
        /// when a read throws.
        /// </summary>
        private HashSet<int> GetSolviRioIDs(KeyConductor KeyConductor)
        {
            HashSet<int> SolviRioIDs = new HashSet<int>();

            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["KCDataContext"].ConnectionString))
            using (SqlCommand cmd = new SqlCommand("SELECT SolviRioID FROM dbo.fn_GetLiveBarcodesStatusByKeyConductorID(@KeyConductorID)", con))
            {
                cmd.Parameters.Add("@KeyConductorID", System.Data.SqlDbType.Int).Value = KeyConductor.ID;
                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        SolviRioIDs.Add((int)reader["SolviRioID"]);
                    }
                }
            }

            return SolviRioIDs;
        }

        /// <summary>
        /// Callback required by IKCServiceInterfaceCallback; this page ignores it.
        /// </summary>
        void IKCServiceInterfaceCallback.OnMessage(int userID, int solvirioID, int keyconductorID, string message)
        {
        }

        void IKCServiceInterfaceCallback.OnPing()
        {
        }

        /// <summary>
        /// Applies Culture and UICulture from the session only when they are non-empty strings;
        /// otherwise the page defaults stay. The casts throw if the session holds a value of
        /// another type.
        /// </summary>
        private void setCulture()
        {
            string NewCulture = (string)Session["Culture"];
            if (NewCulture != null)
            {
                if (NewCulture.Length > 0)
                {
                    this.Page.Culture = NewCulture;
                }
            }
            string NewCultureUI = (string)Session["CultureUI"];
            if (NewCultureUI != null)
            {
                if (NewCultureUI.Length > 0)
                {
                    this.Page.UICulture = NewCultureUI;
                }
            }
        }

        /// <summary>
        /// ASP.NET calls InitializeCulture early in the page lifecycle, before the controls are
        /// created, so the text and date formatting in the later handlers follow the session
        /// culture.
        /// </summary>
        protected override void InitializeCulture()
        {
            setCulture();
        }
    }
}
