/*
 * A web page lets a user at a registered terminal pick and return key copies bound to one key
 * conductor, then commits the result and produces a report. On the first request, Page_Load finds
 * the key conductor from the client host address and the license, then opens either the
 * user-selection view or the registration view. Pick, return, scan and hand-over actions change
 * only two Session lists of key chain IDs. GetSolviRioStatus combines those lists with each
 * binding's LiveView fields to decide which listbox a copy appears in. Save checks the pick limit,
 * writes LiveView status and inventory events for every listed ID, fills the report, may queue it
 * as e-mail, and then empties the lists. The hidden fields hdnUserID and hdnKeyConductorID carry
 * the IDs across postbacks, and NullID means none is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using NorneRia.Classes;
using System.ServiceModel;
using System.Data.Linq.SqlClient;
using System.Text;
using System.Resources;

namespace NorneRia
{
    public partial class RegistrationManager : System.Web.UI.Page
    {
        #region Variables

        /// <summary>
        /// One logger is shared by all requests to this page. Every failure path below writes to
        /// it, and some of those paths show nothing to the user.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// These are set from the master page on every Page_Load, because each request gets a new
        /// page instance. Every query and SubmitChanges call below uses this dc.
        /// </summary>
        private KCDataDataContext dc;
        private DBSettings dbSettings;
        /// <summary>
        /// This is the master page's current user, not the user chosen on this page, whose ID is in
        /// hdnUserID. The report e-mail uses it as a possible extra recipient.
        /// </summary>
        private User user;
        private Role role;

        /// <summary>
        /// These are the values written to LiveView_Status on save. GetSolviRioStatus treats only
        /// liveViewStatusPicked as taken, so a binding with the returned value or any other value
        /// counts as available.
        /// </summary>
        private static byte liveViewStatusPicked = 3;
        private static byte liveViewStatusReturned = 4;

        /// <summary>
        /// These are the Session keys for the picked list, the returned list and the conductor
        /// value. The three names must differ, or two of the properties below would read the same
        /// Session entry.
        /// </summary>
        private static string selectedKeyCopsSessionName = EncodedStringTable.GetEntry(32761);
        private static string notSelectedKeyCopsSessionName = EncodedStringTable.GetEntry(32751);
        private static string roleKeyConductorSessionName = EncodedStringTable.GetEntry(32707);

        /// <summary>
        /// Written into hdnKeyConductorID or hdnUserID when no conductor or user is resolved.
        /// Page_Load compares against it to decide whether to start the page.
        /// </summary>
        private const string NullID = "0";

        // The key that MenuItem.ascx.cs lets reach any registration-manager cabinet; setting names and value as in DBSettings.cs.
        private static class TrialLicense { public const string LicenseKey = "KCMOBILITY"; }
        /// <summary>
        /// dbSettings.Get returns a string, and it is compared exactly with ItemState.Enabled, so
        /// only "ENABLED" in that exact form turns on the report e-mail.
        /// </summary>
        private static class DBSetting { public const string RegMgrAutoPrintReport = "RegMgrAutoPrintReport", RegMgrSendReportByEmail = "RegMgrSendReportByEmail"; }
        private static class ItemState { public const string Enabled = "ENABLED"; }
        /// <summary>
        /// The only member maps to the application interface type. CheckKeyConductor uses it to
        /// filter key conductors.
        /// </summary>
        private enum InterfaceType { UseAndRegMgrApp = (int)KCEnums.InterfaceType.Application }

        /// <summary>
        /// The numeric values matter because RefreshSolviRioLists compares the filter dropdown's
        /// value with the integer text of a status. GetSolviRioStatus returns only 1, 2, 4, 5, 6
        /// and 8.
        /// </summary>
        private enum SolviRioStatus : int
        {
            Unknown = 0,
            AvailableForUser = 1,
            AvailableForUserAndPicked = 2,
            UnavailableHere = 3,
            PickedByUser = 4,
            PickedByUserAndReturned = 5,
            HandOverAndReturned = 6,
            HandOverAndPicked = 7,
            PickedByOther = 8,
            UnavailableConstraint = 9,
            Unauthorized = 10,
            AvailableButNotAtBase = 11,
            ReservedByUser = 12
        }

        #endregion
        #region Properties

        // These properties keep the picked (selected) and returned (not selected)
        // key copies in the Session[] as List<int> objects between postbacks.
        // The key conductor of the role is also saved in the Session[].

        private List<int> selectedKeyCops
        {
            // This returns null when the Session has no list. GetSolviRioStatus and
            // UpdateSolviRioRegistrationStatus call Contains on it, so BackupSolviRioLists or
            // ClearSolviRioLists must have run earlier in the session.
            get
            {
                return (List<int>)Session[selectedKeyCopsSessionName];
            }
        }

        /// <summary>
        /// This returns the list of copies returned during this registration and has the same
        /// precondition as selectedKeyCops.
        /// </summary>
        private List<int> notSelectedKeyCops
        {
            get
            {
                return (List<int>)Session[notSelectedKeyCopsSessionName];
            }
        }

        /// <summary>
        /// This yields 0 when the Session entry is missing. It also yields 0 when the entry holds a
        /// value that cannot be cast to int, because the cast exception is caught.
        /// </summary>
        private int roleKeyConductor
        {
            get
            {
                try
                {
                    if (Session[roleKeyConductorSessionName] == null)
                        return 0;
                    else
                        return (int)Session[roleKeyConductorSessionName];
                }
                catch (System.Exception)
                {
                    return 0;
                }
            }
        }

        #endregion
        #region Functions
        /// <summary>
        /// This keeps both lists when both already exist, so reloading the page keeps the picks
        /// made so far. If either list is missing, or a cast fails because the entry holds some
        /// other type, both lists are reset.
        /// </summary>
        private void BackupSolviRioLists()
        {
            try
            {
                List<int> list1 = (List<int>)Session[selectedKeyCopsSessionName];
                List<int> list2 = (List<int>)Session[notSelectedKeyCopsSessionName];

                if ((list1 != null) && (list2 != null))
                    return;

                ClearSolviRioLists();
            }
            catch (System.Exception)
            {
                ClearSolviRioLists();
            }
        }

        /// <summary>
        /// Existing lists are emptied in place before new instances replace them, so any code still
        /// holding the old list objects also sees them empty. The conductor entry is reset to 0.
        /// </summary>
        private void ClearSolviRioLists()
        {
            // Clear the Session[] list.

            List<int> list1 = selectedKeyCops;
            if ((list1 != null) && list1.Count > 0)
                list1.Clear();

            List<int> list2 = notSelectedKeyCops;
            if ((list2 != null) && list2.Count > 0)
                list2.Clear();

            Session[selectedKeyCopsSessionName] = new List<int>();
            Session[notSelectedKeyCopsSessionName] = new List<int>();
            Session[roleKeyConductorSessionName] = 0;
        }

        /// <summary>
        /// The order of the checks decides the result: the session pick list comes first, then the
        /// session return list, then the stored LiveView data. For example, with current user 5, a
        /// copy whose binding shows it picked by user 7 and that is in notSelectedKeyCops gives
        /// HandOverAndReturned. The same copy with LiveView_Status 4 and in neither list gives
        /// AvailableForUser.
        /// </summary>
        private SolviRioStatus GetSolviRioStatus(Bound_KeyConductor_KeyChain binding, int userID)
        {
            if (selectedKeyCops.Contains(binding.KeyChain_ID))
                return SolviRioStatus.AvailableForUserAndPicked;

            // Only an exact match with liveViewStatusPicked counts as taken. mine then tells a
            // pick by this user apart from a pick by anyone else.
            bool picked = binding.LiveView_Status == liveViewStatusPicked;
            bool mine = binding.LiveView_UserID == userID;
            if (notSelectedKeyCops.Contains(binding.KeyChain_ID))
                return (!picked || mine) ? SolviRioStatus.PickedByUserAndReturned : SolviRioStatus.HandOverAndReturned;
            if (!picked)
                return SolviRioStatus.AvailableForUser;
            return mine ? SolviRioStatus.PickedByUser : SolviRioStatus.PickedByOther;
        }

        /// <summary>
        /// Both listboxes are cleared and rebuilt from the database on every call, so the current
        /// selections in them are lost. An empty filter shows every copy that passes the status
        /// rules.
        /// </summary>
        private void RefreshSolviRioLists(string filter)
        {
            // Left: the key copies the user can pick here; right: those the user holds.
            // Key copies held by other users are only reached by a scan (hand-over).
            int userID = 0;
            int keyConductorID = 0;
            // If a hidden field does not parse, the value stays 0, and the query then looks for
            // bindings of conductor ID 0.
            int.TryParse(hdnUserID.Value, out userID);
            int.TryParse(hdnKeyConductorID.Value, out keyConductorID);

            lstKeyCopsLeft.Items.Clear();
            lstKeyCopsRight.Items.Clear();

            // Only enabled key chains bound to this conductor are listed, ordered by KeyLabel.
            // ToList runs the query once before the loop.
            var solviRios = (from b in dc.Bound_KeyConductor_KeyChains
                             join k in dc.KeyChains on b.KeyChain_ID equals k.ID
                             where ((b.KeyConductor_ID == keyConductorID) && (k.Enabled == true))
                             orderby k.KeyLabel
                             select new { b, k }).ToList();

            foreach (var s in solviRios)
            {
                string text = string.Format("{0}: \"{1}\"", s.k.KeyLabel, s.k.Description);
                // A non-empty filter keeps a copy when it appears anywhere in "label:
                // "description"" regardless of case, or when it equals the barcode exactly. For
                // example, filter "front" keeps "A12: "Front door"", and "123456" keeps a copy
                // whose KeyNumber is "123456" even if the text does not contain it.
                if ((filter.Length > 0) && (text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0) && (s.k.KeyNumber != filter))
                    continue;

                SolviRioStatus status = GetSolviRioStatus(s.b, userID);
                // Copies picked by another user are never listed. Dropdown index 0 means no status
                // filter; otherwise only the matching status is kept, so a value of "4" keeps only
                // PickedByUser.
                if ((status == SolviRioStatus.PickedByOther) || ((ddlFilter.SelectedIndex != 0) && (ddlFilter.SelectedValue != ((int)status).ToString())))
                    continue;

                // Copies picked in this session (2) or still held from an earlier save (4) go
                // right. Statuses 1, 5 and 6, which include copies returned in this session, go
                // left.
                bool held = (status == SolviRioStatus.AvailableForUserAndPicked) || (status == SolviRioStatus.PickedByUser);
                (held ? lstKeyCopsRight : lstKeyCopsLeft).Items.Add(new ListItem(text, s.k.ID.ToString()));
            }
        }

        /// <summary>
        /// This returns true only when a transfer was recorded. It returns false for empty input,
        /// for no match, when the hand-over popup opens, and when the update fails. The caller
        /// clears the search box only on true.
        /// </summary>
        private bool SolviRioSearchAndTransfer(string searchText)
        {
            // A scanned barcode or typed label moves the key copy to the other list; one held by
            // another user is returned through the hand-over popup.
            searchText = searchText.Trim();
            if (searchText.Length == 0)
                return false;

            int userID = 0;
            int keyConductorID = 0;
            int.TryParse(hdnUserID.Value, out userID);
            int.TryParse(hdnKeyConductorID.Value, out keyConductorID);

            // The match is exact on barcode or label. If several bindings match, the first one
            // returned is used.
            var found = (from b in dc.Bound_KeyConductor_KeyChains
                         join k in dc.KeyChains on b.KeyChain_ID equals k.ID
                         where ((b.KeyConductor_ID == keyConductorID) && (k.Enabled == true)
                             && ((k.KeyNumber == searchText) || (k.KeyLabel == searchText)))
                         select new { b, k }).FirstOrDefault();

            if (found == null)
            {
                ShowMessage(String.Format("Key copy \"{0}\" not found.", searchText), MessageLevel.Warning);
                return false;
            }

            SolviRioStatus status = GetSolviRioStatus(found.b, userID);
            // For a copy held by someone else, nothing changes here. The popup either refuses or
            // asks for confirmation, and the copy ID is kept in hdnHandOverSolviRioID for
            // btnHandOverConfirm_Click.
            if (status == SolviRioStatus.PickedByOther)
            {
                // A null ReturnOptions is treated as 0, so hand-over stays allowed unless the
                // DisableHandOver flag is set.
                bool handOverDisabled = ((KCEnums.ReturnOptions)(found.b.KeyConductor.ReturnOptions ?? 0)).HasFlag(KCEnums.ReturnOptions.DisableHandOver);
                pnlHandOverDisabled.Visible = handOverDisabled;
                pnlHandOverConfirm.Visible = !handOverDisabled;

                lblHandOverSolviRio.Text = found.k.KeyLabel;
                lblHandOverOriginalUser.Text = (from u in dc.Users where (u.ID == found.b.LiveView_UserID) select u.Username).FirstOrDefault();
                lblHandOverReturnUser.Text = lblUsername.Text;
                hdnHandOverSolviRioID.Value = found.k.ID.ToString();
                pnlHandOver_ModalPopupExtender.Show();
                return false;
            }

            // The scan toggles the copy. A held copy (2 or 4) is returned; anything else is
            // picked. For example, a copy returned earlier in this session (5) gets picked again.
            bool pickup = (status != SolviRioStatus.AvailableForUserAndPicked) && (status != SolviRioStatus.PickedByUser);
            bool OK = UpdateSolviRioRegistrationStatus(userID, found.k.ID, keyConductorID, pickup);
            RefreshSolviRioLists("");
            return OK;
        }


        #endregion
        #region Procedures
        /// <summary>
        /// Postbacks skip the start-up steps and rely on the hidden fields and Session lists set on
        /// the first request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            IKCMasterPage master = (IKCMasterPage)this.Page.Master;
            dc = master.Database;
            dbSettings = master.DatabaseSettings;
            user = master.CurrentUser;
            role = master.CurrentUserRole;

            if (!IsPostBack)
            {
                CheckKeyConductor();
                // When CheckKeyConductor failed, the page stops here and shows whatever message
                // that method produced.
                if (hdnKeyConductorID.Value != NullID)
                {
                    BackupSolviRioLists();
                    lblUsername.Text = user.Username;
                    // This reuses the report-OK handler to choose the starting view from the
                    // user-switching setting.
                    btnReportOK_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// A selection in the visible user list takes precedence over the text box. Otherwise the
        /// typed text is matched as a substring. Zero matches show a warning, several matches fill
        /// and show the list, and exactly one match continues to the login checks.
        /// </summary>
        protected void btnUserOK_Click(object sender, EventArgs e)
        {
            // A name that matches several users lists them; the one selected is logged in.
            List<User> users;
            if (lstUsers.Visible && (lstUsers.SelectedIndex >= 0))
            {
                int selectedID = int.Parse(lstUsers.SelectedValue);
                users = (from u in dc.Users where (u.ID == selectedID) select u).ToList();
            }
            else
            {
                users = (from u in dc.Users where SqlMethods.Like(u.Username, "%" + txtUsername.Text.Trim() + "%") select u).ToList();
            }

            if (users.Count != 1)
            {
                lstUsers.Items.Clear();
                foreach (User u in users)
                    lstUsers.Items.Add(new ListItem(u.Username, u.ID.ToString()));
                lstUsers.Visible = (users.Count > 1);
                if (users.Count == 0)
                    ShowMessage(String.Format("User \"{0}\" not found.", txtUsername.Text), MessageLevel.Warning);
                return;
            }

            User selectedUser = users[0];
            if (!AllowUserLogIn(selectedUser))
            {
                ShowMessage(String.Format("User \"{0}\" may not log in now.", selectedUser.Username), MessageLevel.Warning);
                return;
            }

            // int.Parse throws if the hidden field does not hold a number.
            int keyConductorID = int.Parse(hdnKeyConductorID.Value);
            EventService.LogLogin(dc, selectedUser.Username, selectedUser.ID, keyConductorID, true);

            // The lists are cleared before the new user ID is stored, so picks from a previous
            // user are not carried into this registration.
            ClearSolviRioLists();
            hdnUserID.Value = selectedUser.ID.ToString();
            lblUsername.Text = selectedUser.Username;
            mvPanels.SetActiveView(pnlRegMgr);

            RefreshSolviRioLists("");
            txtSolviRioSearch.Text = "";
            SetFocusOnControl(txtSolviRioSearch);
        }

        /// <summary>
        /// A selection in the left list takes precedence over the right list. First() throws if the
        /// key chain or its binding to this conductor no longer exists.
        /// </summary>
        protected void btnShowInfo_Click(object sender, EventArgs e)
        {
            // Details of the key copy selected in either list.
            ListItem selected = lstKeyCopsLeft.SelectedItem ?? lstKeyCopsRight.SelectedItem;
            if (selected == null)
                return;

            int keyChainID = int.Parse(selected.Value);
            int userID = 0;
            int keyConductorID = 0;
            int.TryParse(hdnUserID.Value, out userID);
            int.TryParse(hdnKeyConductorID.Value, out keyConductorID);

            KeyChain solviRio = (from k in dc.KeyChains where (k.ID == keyChainID) select k).First();
            lblInfoBarcode.Text = solviRio.KeyNumber;
            lblInfoLabel.Text = String.IsNullOrEmpty(solviRio.LongLabel) ? solviRio.KeyLabel : solviRio.LongLabel;
            lblInfoDescription.Text = String.IsNullOrEmpty(solviRio.LongDescription) ? solviRio.Description : solviRio.LongDescription;
            // Group names and conductor names are each joined with ", ", and each is empty when
            // there are no bindings.
            lblInfoGroups.Text = String.Join(", ", (from b in dc.Bound_KeyChain_Groups
                                                    join g in dc.Groups on b.Group_ID equals g.ID
                                                    where (b.KeyChain_ID == keyChainID)
                                                    select g.Name).ToArray());
            lblInfoKeyConductors.Text = String.Join(", ", (from b in dc.Bound_KeyConductor_KeyChains
                                                           join kc in dc.KeyConductors on b.KeyConductor_ID equals kc.ID
                                                           where (b.KeyChain_ID == keyChainID)
                                                           select kc.Name).ToArray());
            var binding = (from b in dc.Bound_KeyConductor_KeyChains
                           where ((b.KeyChain_ID == keyChainID) && (b.KeyConductor_ID == keyConductorID))
                           select b).First();
            // The label shows the enum name, for example "PickedByUser", not a localized text.
            lblInfoStatus.Text = GetSolviRioStatus(binding, userID).ToString();

            pnlShowInfo_ModalPopupExtender.Show();
        }

        /// <summary>
        /// Empty text hides the message popup. Any other text shows it with a CSS class made from
        /// the level name in lower case, for example Warning becomes "warning". Focus is requested
        /// for btnPopupOK in both cases, and callers that want focus elsewhere call
        /// SetFocusOnControl after this.
        /// </summary>
        private void ShowMessage(string messageText, MessageLevel messageLevel = MessageLevel.Info)
        {
            int textLength = messageText.Length;
            switch (textLength)
            {
                case 0:
                    {
                        lblMessage.Visible = false;
                        pnlMessage_ModalPopupExtender.Hide();
                        break;
                    }
                default:
                    {
                        lblMessage.Text = messageText;
                        lblMessage.Visible = true;
                        lblMessage.CssClass = messageLevel.ToString().ToLower();
                        pnlMessage_ModalPopupExtender.Show();
                        break;
                    }
            }

            SetFocusOnControl(btnPopupOK);
        }

        /// <summary>
        /// The search text is cleared before the refresh, so the lists are rebuilt unfiltered.
        /// </summary>
        protected void btnPopupOK_Click(object sender, EventArgs e)
        {
            txtSolviRioSearch.Text = "";
            RefreshSolviRioLists(txtSolviRioSearch.Text);
            ShowMessage("", MessageLevel.Info);
            SetFocusOnControl(txtSolviRioSearch);
        }

        /// <summary>
        /// The method first looks for an enabled application-type conductor whose Hostname equals
        /// the client's address. Under the trial key it falls back to any enabled conductor of that
        /// type. It then checks the license and looks for an open inventory session. Every failure
        /// leaves NullID in hdnKeyConductorID; the license failure only logs and shows no message.
        /// </summary>
        private void CheckKeyConductor()
        {
            KeyConductor keyConductor = (from k1 in dc.KeyConductors
                                         where (k1.Enabled == true
                                             && (k1.InterfaceType == (int)InterfaceType.UseAndRegMgrApp)
                                             && k1.Hostname == Request.UserHostAddress)
                                         select k1).FirstOrDefault();

            // For a TrialLicense, secondary identification methods are used.
            if ((keyConductor == null) && (dbSettings.LicenseKey == TrialLicense.LicenseKey))
            {
                keyConductor = (from k1 in dc.KeyConductors
                                where (k1.Enabled == true
                                    && (k1.InterfaceType == (int)InterfaceType.UseAndRegMgrApp))
                                select k1).FirstOrDefault();
            }

            if (keyConductor == null)
            {
                hdnKeyConductorID.Value = NullID;

                string statusText = String.Format(MultiLang.Localizer.ml_string(357, "Hostname:\"{0}\" - does not exist in database."), Request.UserHostAddress);
                ShowMessage(statusText, MessageLevel.Warning);

                logger.Warn(statusText);
                return;
            }
            else
            {
                // Check if the current LicenseKey owner has RegMgr permission.

                bool regMgrOK = false;
                // The trial key passes without any license checks. Otherwise the license must be
                // valid, not expired, and allow the registration manager module.
                if ((dbSettings.LicenseKey.ToUpper() == TrialLicense.LicenseKey)
                    || ((dbSettings.License.IsValid)
                       && !(dbSettings.License.IsExpired)
                       && dbSettings.License.AllowRegManagerModule))
                {
                    regMgrOK = true;
                }
                if (!regMgrOK)
                {
                    hdnKeyConductorID.Value = NullID;
                    string logtext = "Registration Manager not authorized - check LicenseKey.";

                    logger.Warn(logtext);
                    return;
                }

                // Any inventory session for this conductor whose EndTime is later than now counts
                // as in progress and blocks the start.
                var inventorySession = (from i in dc.InventorySessions
                                        where ((i.KeyConductorID == keyConductor.ID)
                                        && (i.EndTime > DateTime.Now))
                                        select i).FirstOrDefault();

                if (inventorySession != null)
                {
                    hdnKeyConductorID.Value = NullID;

                    string statusText = MultiLang.Localizer.ml_string(2427, "Inventory session in progress - a new cannot session be started now.");
                    ShowMessage(statusText, MessageLevel.Warning);

                    logger.Warn(statusText);
                    return;
                }
                else
                {
                    lblKeyConductorName.Text = keyConductor.Name;
                }
            }

            hdnKeyConductorID.Value = keyConductor.ID.ToString();
        }
        /// <summary>
        /// The checks run in order, and each one runs only while all earlier ones passed: enabled,
        /// contract begun, contract not ended, weekday allowed, hour window. A null contract date
        /// skips that check.
        /// </summary>
        private bool AllowUserLogIn(User user)
        {
            bool OK = true;

            if (OK == true)
            {
                if (user.Enabled == false)
                {
                    logger.Trace("Notice - User is disabled.");
                    OK = false;
                }
            }

            if (OK == true)
            {
                if ((user.BeginContract != null) && (user.BeginContract > DateTime.Now))
                {
                    OK = false;
                    logger.Trace("Notice - Contract not yet active.");
                }
            }

            if (OK == true)
            {
                if ((user.EndContract != null) && (user.EndContract < DateTime.Now))
                {
                    OK = false;
                    logger.Trace("Notice - Contract not active.");
                }
            }

            // Flags is read as an ActiveDays bit set, and the current weekday's bit must be set,
            // so a value of 0 rejects every day.
            KCEnums.ActiveDays userActiveDays = (KCEnums.ActiveDays)user.Flags;
            if (OK == true)
            {
                switch (DateTime.Now.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        OK = userActiveDays.HasFlag(KCEnums.ActiveDays.Monday);
                        break;
                    case DayOfWeek.Tuesday:
                        OK = userActiveDays.HasFlag(KCEnums.ActiveDays.Tuesday);
                        break;
                    case DayOfWeek.Wednesday:
                        OK = userActiveDays.HasFlag(KCEnums.ActiveDays.Wednesday);
                        break;
                    case DayOfWeek.Thursday:
                        OK = userActiveDays.HasFlag(KCEnums.ActiveDays.Thursday);
                        break;
                    case DayOfWeek.Friday:
                        OK = userActiveDays.HasFlag(KCEnums.ActiveDays.Friday);
                        break;
                    case DayOfWeek.Saturday:
                        OK = userActiveDays.HasFlag(KCEnums.ActiveDays.Saturday);
                        break;
                    case DayOfWeek.Sunday:
                        OK = userActiveDays.HasFlag(KCEnums.ActiveDays.Sunday);
                        break;
                }
            }

            // The hour window applies only when both ends are set and differ. Equal values mean no
            // restriction. Whole hours are compared inclusively. Start 8 and end 16 allow 16:45,
            // because Hour 16 is not greater than 16. Start 22 and end 6 wrap past midnight: 23:10
            // and 03:00 pass, 12:00 fails.
            if ((OK == true)
                && (user.StartTime != null)
                && (user.EndTime != null)
                && (user.StartTime != user.EndTime))
            {
                if ((int)user.StartTime > (int)user.EndTime)
                    OK = ((DateTime.Now.Hour >= user.StartTime) || (DateTime.Now.Hour <= user.EndTime));
                else
                    OK = ((DateTime.Now.Hour >= user.StartTime) && (DateTime.Now.Hour <= user.EndTime));
            }

            return OK;
        }

        /// <summary>
        /// This does nothing unless user switching is enabled. Otherwise it logs the logoff for the
        /// shown user, discards unsaved picks and returns to the user-selection view.
        /// </summary>
        protected void btnSwitchUser_Click(object sender, EventArgs e)
        {
            if (dbSettings.RegMgrEnableUserSwitching != true)
                return;

            int keyConductorID = int.Parse(hdnKeyConductorID.Value);
            // int.Parse throws if either hidden field does not hold a number.
            EventService.LogLogoff(dc, lblUsername.Text, int.Parse(hdnUserID.Value), keyConductorID);

            ClearSolviRioLists();

            hdnUserID.Value = NullID;

            txtUsername.Text = "";

            lstUsers.Items.Clear();
            lstUsers.Visible = false;
            mvPanels.SetActiveView(pnlSelectUser);

            SetFocusOnControl(txtUsername);
        }

        protected void btnSolviRioSearchAndTransfer_Click(object sender, EventArgs e)
        {
            try
            {
                // Any previous message is hidden first. Exceptions are logged and swallowed, so
                // the page stays on the registration view.
                ShowMessage("", MessageLevel.Info);

                if (SolviRioSearchAndTransfer(txtSolviRioSearch.Text))
                {
                    txtSolviRioSearch.Text = "";
                }

                SetFocusOnControl(txtSolviRioSearch);
            }
            catch (Exception exc)
            {
                logger.Error(exc, "btnSolviRioSearchAndTransfer_Click error");
            }
        }

        protected void btnPickSolviRio_Click(object sender, EventArgs e)
        {
            // Pick key copies. Only used when no filter is applied.

            if (ddlFilter.SelectedIndex != 0)
            {
                ShowMessage(MultiLang.Localizer.ml_string(373, "Please apply <b>Filter</b> to scope of available key copies to restore full scope before pressing <b>Pick Key Copy</b>."));
                return;
            }

            // The indices refer to the Items of the current listbox, which RefreshSolviRioLists
            // rebuilt on the previous request.
            var listBoxSelectedIndices = lstKeyCopsLeft.GetSelectedIndices();

            if (listBoxSelectedIndices.Count() > 0)
            {
                int userID = 0;
                int keyConductorID = 0;
                int.TryParse(hdnUserID.Value, out userID);
                int.TryParse(hdnKeyConductorID.Value, out keyConductorID);
                foreach (var listBoxIndex in listBoxSelectedIndices)
                {
                    int keyChainID = int.Parse(lstKeyCopsLeft.Items[listBoxIndex].Value);
                    // Only the Session lists change here. A failed update is logged inside the
                    // method and the loop goes on to the next copy.
                    UpdateSolviRioRegistrationStatus(userID, keyChainID, keyConductorID, true);
                }
                // The lists are rebuilt once, after all selected copies have been handled.
                RefreshSolviRioLists("");

                txtSolviRioSearch.Text = "";
            }
        }

        protected void btnReturnSolviRio_Click(object sender, EventArgs e)
        {
            // This mirrors btnPickSolviRio_Click for the right list, recording each selected copy
            // as returned. It has no filter check.
            var listBoxSelectedIndices = lstKeyCopsRight.GetSelectedIndices();
            if (listBoxSelectedIndices.Count() > 0)
            {
                int userID = 0;
                int keyConductorID = 0;
                int.TryParse(hdnUserID.Value, out userID);
                int.TryParse(hdnKeyConductorID.Value, out keyConductorID);
                foreach (var listBoxIndex in listBoxSelectedIndices)
                {
                    int keyChainID = int.Parse(lstKeyCopsRight.Items[listBoxIndex].Value);
                    UpdateSolviRioRegistrationStatus(userID, keyChainID, keyConductorID, false);
                }
                RefreshSolviRioLists("");

                txtSolviRioSearch.Text = "";
            }
        }

        /// <summary>
        /// This changes only the Session lists; the database is written on save. It first requires
        /// an enabled user, an enabled key chain, an enabled conductor and a binding between them.
        /// Any missing one throws, and the exception is logged and turned into false. Pickup moves
        /// the ID from the returned list to the picked list, and a return does the reverse. For
        /// example, pickup of ID 12 found in notSelectedKeyCops removes it there and adds it once
        /// to selectedKeyCops.
        /// </summary>
        private bool UpdateSolviRioRegistrationStatus(int userID, int keyChainID, int keyConductorID, bool pickup)
        {
            try
            {
                var myUser = (from u in dc.Users
                              where ((u.ID == userID) && (u.Enabled == true))
                              select u).FirstOrDefault();

                var myKeyChain = (from k in dc.KeyChains
                                  where ((k.ID == keyChainID) && (k.Enabled == true))
                                  select k).FirstOrDefault();

                var myKeyConductor = (from kc in dc.KeyConductors
                                      where ((kc.ID == keyConductorID) && (kc.Enabled == true))
                                      select kc).FirstOrDefault();

                var myBinding = (from b in dc.Bound_KeyConductor_KeyChains
                                 where ((b.KeyChain_ID == keyChainID)
                                     && (b.KeyConductor_ID == keyConductorID))
                                 select b).FirstOrDefault();

                if (myUser == null)
                {
                    throw new System.ArgumentOutOfRangeException("myUser", "(User not match Role user) - object not found in database");
                }

                if (myKeyChain == null)
                {
                    throw new System.ArgumentOutOfRangeException("myKeyChain", "object not found in database");
                }

                if (myKeyConductor == null)
                {
                    throw new System.ArgumentOutOfRangeException("myKeyConductor", "object not found in database");
                }

                if (myBinding == null)
                {
                    throw new System.Collections.Generic.KeyNotFoundException("myBinding - LiveView data cannot be updated");
                }

                if (pickup)
                {
                    // The Contains checks keep each ID in at most one list and never duplicated,
                    // whatever was recorded before.
                    if (notSelectedKeyCops.Contains(keyChainID))
                    {
                        notSelectedKeyCops.Remove(keyChainID);
                    }
                    if (!selectedKeyCops.Contains(keyChainID))
                    {
                        selectedKeyCops.Add(keyChainID);
                    }
                }
                else
                {
                    if (selectedKeyCops.Contains(keyChainID))
                    {
                        selectedKeyCops.Remove(keyChainID);
                    }
                    if (!notSelectedKeyCops.Contains(keyChainID))
                    {
                        notSelectedKeyCops.Add(keyChainID);
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                logger.Error(exc, "UpdateSolviRioRegistrationStatus exception");
                return false;
            }
        }

        /// <summary>
        /// The order matters. Validate resets the filter and checks the limit. The database is
        /// written next. The report view is activated before it is filled and rendered. The lists
        /// are cleared last, because the report reads them.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (Validate() == false)
                return;

            IndexSaveSolviRioRegistrationStatus();
            mvPanels.SetActiveView(pnlReport);
            SaveSolviRioRegistrationStatus();

            ClearSolviRioLists();
            RefreshSolviRioLists("");
        }

        /// <summary>
        /// The report lists every ID in both Session lists, preferring LongLabel and
        /// LongDescription when non-empty. IDs whose key chain no longer exists are skipped, so the
        /// totals count only the lines shown. Exceptions are logged and swallowed, so a mail
        /// failure does not stop the save.
        /// </summary>
        private void SaveSolviRioRegistrationStatus()
        {
            try
            {
                // Report
                // ======
                // Prepare the Report Email at the same time.
                int userID = 0;
                int.TryParse(hdnUserID.Value, out userID);

                int keyConductorID = 0;
                int.TryParse(hdnKeyConductorID.Value, out keyConductorID);

                // This local user is the one chosen on the page and hides the field of the same
                // name; this.user below is the master page's current user.
                User user = (from u in dc.Users
                             where (u.ID == userID)
                             select u).FirstOrDefault();

                lblReportDateTime.Text = DateTime.Now.ToString("G");
                lblReportKeyConductor.Text = lblKeyConductorName.Text;
                lblReportUser.Text = lblUsername.Text;

                lstReportKeysPicked.Items.Clear();
                foreach (var key in selectedKeyCops)
                {
                    var solviRio = (from k in dc.KeyChains
                                  where (k.ID == key)
                                  select k).FirstOrDefault();

                    if (solviRio != null)
                    {
                        string label = solviRio.KeyLabel;
                        if ((solviRio.LongLabel != null) && (solviRio.LongLabel.Length > 0))
                            label = solviRio.LongLabel;

                        string description = solviRio.Description;
                        if ((solviRio.LongDescription != null) && (solviRio.LongDescription.Length > 0))
                            description = solviRio.LongDescription;

                        lstReportKeysPicked.Items.Add(string.Format("{0}: \"{1}\"", label, description));
                    }
                }
                lblReportKeysPickedTotal.Text = lstReportKeysPicked.Items.Count.ToString();

                lstReportKeysReturned.Items.Clear();
                foreach (var key in notSelectedKeyCops)
                {
                    var solviRio = (from k in dc.KeyChains
                                  where (k.ID == key)
                                  select k).FirstOrDefault();

                    if (solviRio != null)
                    {
                        string label = solviRio.KeyLabel;
                        if ((solviRio.LongLabel != null) && (solviRio.LongLabel.Length > 0))
                            label = solviRio.LongLabel;

                        string description = solviRio.Description;
                        if ((solviRio.LongDescription != null) && (solviRio.LongDescription.Length > 0))
                            description = solviRio.LongDescription;

                        lstReportKeysReturned.Items.Add(string.Format("{0}: \"{1}\"", label, description));
                    }
                }
                lblReportKeysReturnedTotal.Text = lstReportKeysReturned.Items.Count.ToString();

                // AutoPrint setting for the report.
                hdnReportAutoPrint.Value = dbSettings.Get(DBSetting.RegMgrAutoPrintReport);

                if (dbSettings.Get(DBSetting.RegMgrSendReportByEmail) == ItemState.Enabled)
                {
                    StringBuilder msgContents = new StringBuilder();
                    HtmlTextWriter htmlWriter = new HtmlTextWriter(new System.IO.StringWriter(msgContents));
                    // The panel's HTML is captured into msgContents. The class attribute "center"
                    // is then replaced with an inline margin style before the HTML is wrapped in a
                    // full document.
                    pnlReport.RenderControl(htmlWriter);

                    StringBuilder messageText = new StringBuilder();
                    messageText.AppendLine("<html>");
                    messageText.AppendLine("<head>");
                    messageText.AppendLine("<style type=\"text/css\">");
                    messageText.AppendLine(".center {MARGIN-LEFT: auto; MARGIN-RIGHT: auto}");
                    messageText.AppendLine("</style>");
                    messageText.AppendLine("</head>");
                    messageText.AppendLine("<body>");
                    msgContents = msgContents.Replace("class=\"center\"", "style=\"margin-left:auto; margin-right:auto;\"");
                    messageText.Append(msgContents.ToString());
                    messageText.AppendLine("</body>");
                    messageText.AppendLine("</html>");

                    System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage();
                    msg.From = new System.Net.Mail.MailAddress(dbSettings.MailServerFromAddress);
                    // The master page's user is added only when it is not the registering user and
                    // has an address longer than 3 characters. The registering user is added under
                    // the same length rule, and the default alert address is copied in.
                    if ((this.user.ID != user.ID) && (this.user.EMail1 != null) && (this.user.EMail1.Length > 3))
                    {
                        msg.To.Add(new System.Net.Mail.MailAddress(this.user.EMail1, this.user.Username));
                    }
                    if ((user.EMail1 != null) && (user.EMail1.Length > 3))
                    {
                        msg.To.Add(new System.Net.Mail.MailAddress(user.EMail1, user.Username));
                    }
                    if (dbSettings.AlertDefaultMailTo.Length > 3)
                    {
                        msg.CC.Add(dbSettings.AlertDefaultMailTo);
                    }
                    msg.Subject = MultiLang.Localizer.ml_string(2429, "NorneRia - SolviRio Transaction Report");
                    msg.Body = messageText.ToString();
                    msg.IsBodyHtml = true;

                    // The message is only queued here; sending happens elsewhere.
                    MailQueueWriter.QueueMails(new List<System.Net.Mail.MailMessage>() { msg });
                }
            }
            catch (Exception exc)
            {
                logger.Error(exc, "SaveSolviRioRegistrationStatusDetailed exception");
            }
        }

        /// <summary>
        /// The base implementation throws when a control that needs a server form is rendered
        /// outside one. This empty override turns that check off for every control on this page.
        /// </summary>
        public override void VerifyRenderingInServerForm(Control control)
        {
            // Allows pnlReport to be rendered for the report e-mail.
        }

        /// <summary>
        /// This always returns false and ignores assignments, so posted values are not checked
        /// against the rendered ones.
        /// </summary>
        public override bool EnableEventValidation
        {
            get { return false; }
            set { /* do nothing */ }
        }

        /// <summary>
        /// The `new` keyword hides Page.Validate. The filter and search are reset and the lists
        /// rebuilt, so the right list holds every copy the user holds: session picks plus earlier
        /// ones not returned now. For example, with MaxPickAllowed 3 and four copies on the right,
        /// the save is refused with an error.
        /// </summary>
        private new bool Validate()
        {
            bool IsValid = true;

            // Verify KeyCopies(KeyChains) picked
            if (IsValid == true)
            {
                int userID = 0;
                int.TryParse(hdnUserID.Value, out userID);

                User user = (from u in dc.Users
                             where (u.ID == userID)
                             select u).FirstOrDefault();

                ddlFilter.SelectedIndex = 0;
                txtSolviRioSearch.Text = "";
                RefreshSolviRioLists("");

                if (lstKeyCopsRight.Items.Count > user.MaxPickAllowed)
                {
                    IsValid = false;

                    ShowMessage(MultiLang.Localizer.ml_string(2430, "Validation failed.  Pick limit exceeded."), MessageLevel.Error);
                }
            }

            return IsValid;
        }

        /// <summary>
        /// Each returned ID gets status 4, and each picked ID gets status 3, with the current time
        /// and user. SubmitChanges runs once per binding. The inventory event is stored for every
        /// ID, even when no binding is found.
        /// </summary>
        private void IndexSaveSolviRioRegistrationStatus()
        {
            // Walk through all key copies that are not selected (returned):
            int userID = 0;
            int.TryParse(hdnUserID.Value, out userID);

            int keyConductorID = 0;
            int.TryParse(hdnKeyConductorID.Value, out keyConductorID);

            foreach (var keyChainID in notSelectedKeyCops)
            {
                var binding = (from b in dc.Bound_KeyConductor_KeyChains
                               where ((b.KeyChain_ID == keyChainID)
                                   && (b.KeyConductor_ID == keyConductorID))
                               select b).FirstOrDefault();

                if (binding != null)
                {
                    binding.LiveView_DateTime = DateTime.Now;
                    binding.LiveView_Status = liveViewStatusReturned;
                    binding.LiveView_UserID = userID;
                    dc.SubmitChanges();
                }

                EventService.InventorySessionStore(dc, userID, keyConductorID, keyChainID, false, true);
            }

            // Walk through all key copies that are still selected (kept):
            foreach (var keyChainID in selectedKeyCops)
            {
                var binding = (from b in dc.Bound_KeyConductor_KeyChains
                               where ((b.KeyChain_ID == keyChainID)
                                   && (b.KeyConductor_ID == keyConductorID))
                               select b).FirstOrDefault();

                if (binding != null)
                {
                    binding.LiveView_DateTime = DateTime.Now;
                    binding.LiveView_Status = liveViewStatusPicked;
                    binding.LiveView_UserID = userID;
                    dc.SubmitChanges();
                }

                // UserLog_In_Out - Inventory
                EventService.InventorySessionStore(dc, userID, keyConductorID, keyChainID, true, false);
            }
        }

        /// <summary>
        /// This discards the session picks and returns, then shows the stored state again. Nothing
        /// is written to the database.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            ClearSolviRioLists();
            RefreshSolviRioLists("");
        }
        /// <summary>
        /// ScriptManager.GetCurrent returns null when the page has no ScriptManager, so this
        /// requires one on the page or master.
        /// </summary>
        private void SetFocusOnControl(Control control)
        {
            ScriptManager.GetCurrent(this.Page).SetFocus(control);
        }
        /// <summary>
        /// This also runs on the first request. When switching is off, the user comes from
        /// LoginSession and the registration view opens directly. When switching is on, a user must
        /// be chosen first. The Session lists are not touched here.
        /// </summary>
        protected void btnReportOK_Click(object sender, EventArgs e)
        {
            if (dbSettings.RegMgrEnableUserSwitching != true)
            {
                mvPanels.SetActiveView(pnlRegMgr);
                btnSwitchUser.Visible = false;
                hdnUserID.Value = LoginSession.Current.UserId.ToString();

                RefreshSolviRioLists("");
                txtSolviRioSearch.Text = "";
                SetFocusOnControl(txtSolviRioSearch);
            }
            else
            {
                mvPanels.SetActiveView(pnlSelectUser);
                lstUsers.Items.Clear();
                lstUsers.Visible = false;
                btnSwitchUser.Visible = true;

                hdnUserID.Value = NullID;
                txtUsername.Text = "";

                SetFocusOnControl(txtUsername);
            }
        }

        /// <summary>
        /// This rebuilds the lists with the new status filter and no text filter.
        /// </summary>
        protected void ddlFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshSolviRioLists("");
        }

        protected void btnShowInfoOK_Click(object sender, EventArgs e)
        {
            // The current search text is kept as the filter when the info popup closes.
            RefreshSolviRioLists(txtSolviRioSearch.Text);
            pnlShowInfo_ModalPopupExtender.Hide();
        }

        /// <summary>
        /// Culture names come from two Session entries. A missing or empty value keeps the page's
        /// default culture.
        /// </summary>
        private void OverrideCultureSettings()
        {
            string cultureValue = (string)Session[EncodedStringTable.GetEntry(25597)];
            string uiCultureValue = (string)Session[EncodedStringTable.GetEntry(25579)];

            if ((cultureValue != null) && (cultureValue.Length > 0))
                this.Page.Culture = cultureValue;

            if ((uiCultureValue != null) && (uiCultureValue.Length > 0))
                this.Page.UICulture = uiCultureValue;
        }

        /// <summary>
        /// InitializeCulture runs early in the page lifecycle, before Page_Load, so the culture is
        /// set before any text is produced.
        /// </summary>
        protected override void InitializeCulture()
        {
            OverrideCultureSettings();
        }

        /// <summary>
        /// Both hand-over exits only close the popup and reset the search. No list changes.
        /// </summary>
        protected void btnHandOverDisabledReturn_Click(object sender, EventArgs e)
        {
            pnlHandOver_ModalPopupExtender.Hide();
            RefreshSolviRioLists("");
            txtSolviRioSearch.Text = "";

            SetFocusOnControl(txtSolviRioSearch);
        }

        protected void btnHandOverCancel_Click(object sender, EventArgs e)
        {
            pnlHandOver_ModalPopupExtender.Hide();
            RefreshSolviRioLists("");
            txtSolviRioSearch.Text = "";

            SetFocusOnControl(txtSolviRioSearch);
        }

        /// <summary>
        /// The other user's copy is added to the returned list with pickup false, so it shows as
        /// HandOverAndReturned. On save it is written as returned by the current user.
        /// </summary>
        protected void btnHandOverConfirm_Click(object sender, EventArgs e)
        {
            int keyConductorID;
            int userID;
            int keyChainID;

            int.TryParse(hdnKeyConductorID.Value, out keyConductorID);
            int.TryParse(hdnUserID.Value, out userID);
            int.TryParse(hdnHandOverSolviRioID.Value, out keyChainID);
            UpdateSolviRioRegistrationStatus(userID, keyChainID, keyConductorID, false);

            pnlHandOver_ModalPopupExtender.Hide();

            RefreshSolviRioLists("");
            txtSolviRioSearch.Text = "";
            SetFocusOnControl(txtSolviRioSearch);
        }

        #endregion
    }
}
