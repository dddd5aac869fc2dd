/*
 * Lets a user schedule synchronization for a chosen set of key conductors and shows each one's
 * sync status in a repeater. Each repeater row carries a hidden key conductor ID and a checkbox.
 * On postback, Page_Load records which rows are checked before any control event runs, so the
 * checks survive when Timer1_Tick or the sync button rebinds the repeater. The sync button sets
 * NextSync to now on the checked, enabled TCP conductors in the user's bound sites. The status
 * helpers turn four nullable timestamps into one SyncState, which selects an image and a localized
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using NLog;
using MultiLang;
using System.Web.UI.WebControls.WebParts;
using System.Data.Linq;
using NorneRia.Classes;

namespace NorneRia
{
    public partial class Synchronize : Page
    {
        /// <summary>
        /// These four fields are filled from the master page in Page_Load on every request. They
        /// are still null during InitializeCulture, which runs earlier.
        /// </summary>
        private KCDataDataContext db;
        private DBSettings dbSettings;
        private User currentUser;
        private Role currentRole;

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private static readonly string datetimeformat_long24h = EncodedStringTable.GetEntry(27831);
        private static readonly string ui_hidden_KeyConductorID = EncodedStringTable.GetEntry(21933);
        private static readonly string ui_chk_SyncKeyConductor = EncodedStringTable.GetEntry(21917);
        private static readonly string cnt_null_string = EncodedStringTable.GetEntry(24870);
        private static readonly string txt_sync_default = EncodedStringTable.GetEntry(30654);
        private static readonly string img_syncnotrequired = EncodedStringTable.GetEntry(28220);
        private static readonly string img_right = EncodedStringTable.GetEntry(21607);
        private static readonly string img_blank = EncodedStringTable.GetEntry(21568);
        private static readonly string img_cross = EncodedStringTable.GetEntry(21540);
        private static readonly string img_sync_12px = EncodedStringTable.GetEntry(30180);
        private static readonly string img_overdue_12px = EncodedStringTable.GetEntry(30011);

        /// <summary>
        /// The key conductor IDs checked at the start of this postback. The page instance lives for
        /// one request, so the list starts empty on each request.
        /// </summary>
        List<int> lockedKeyConductorsList = new List<int>();

        protected void Page_Load(object sender, EventArgs e)
        {
            IKCMasterPage master = (IKCMasterPage)Page.Master;

            db = master.Database;
            dbSettings = master.DatabaseSettings;
            currentUser = master.CurrentUser;
            currentRole = master.CurrentUserRole;

            // Stores the last database change in session on every request, formatted with
            // datetimeformat_long24h.
            Session["lastDBChange"] = dbSettings.LastDatabaseChange.ToString(datetimeformat_long24h);

            WebHelpers.HasPermission(db, currentRole, RolePermission.CanSyncKeyConductors);

            if (IsPostBack)
            {
                // Page_Load runs before postback control events. Reading the checkboxes here
                // captures the user's choices before Timer1_Tick or btnSync2_Click rebinds the
                // repeater and recreates the rows.
                getLockedKeyConductorsList();
            }
        }

        private void getLockedKeyConductorsList()
        {
            // Each row counts only if it has a positive parsed ID and a checked box. Missing
            // controls or unparsable IDs leave the row out.
            lockedKeyConductorsList.Clear();

            foreach (RepeaterItem row in rptSync.Items)
            {
                var hiddenFieldKeyConductorID = (HiddenField)row.FindControl(ui_hidden_KeyConductorID);
                var chkSyncKeyConductor = (CheckBox)row.FindControl(ui_chk_SyncKeyConductor);

                int keyConductorID = 0;
                bool isChecked = false;
                if (hiddenFieldKeyConductorID != null)
                {
                    // If TryParse fails, keyConductorID is set to 0, which the keyConductorID > 0
                    // check then excludes.
                    int.TryParse(hiddenFieldKeyConductorID.Value ?? cnt_null_string, out keyConductorID);
                }

                if (chkSyncKeyConductor != null)
                {
                    isChecked = chkSyncKeyConductor.Checked;
                }

                if (keyConductorID > 0 && isChecked)
                {
                    lockedKeyConductorsList.Add(keyConductorID);
                }
            }
        }

        protected void rptSync_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            HiddenField hiddenFieldKeyConductorID = (HiddenField)e.Item.FindControl(ui_hidden_KeyConductorID);
            CheckBox chkSyncKeyConductor = (CheckBox)e.Item.FindControl(ui_chk_SyncKeyConductor);
            int keyConductorID = 0;

            if (hiddenFieldKeyConductorID != null)
            {
                int.TryParse(hiddenFieldKeyConductorID.Value ?? cnt_null_string, out keyConductorID);
            }

            if (chkSyncKeyConductor != null)
            {
                // On first load every row starts checked. On postback a row is checked only if its
                // ID was captured by getLockedKeyConductorsList, so a timer refresh keeps the
                // user's selection.
                if (!IsPostBack)
                {
                    chkSyncKeyConductor.Checked = true;
                }
                else
                {

                    // If the ID fails to parse it stays 0, which the list never holds, so the row
                    // comes back unchecked.
                    chkSyncKeyConductor.Checked = lockedKeyConductorsList.Contains(keyConductorID);
                }
            }
        }

        protected void Timer1_Tick(object sender, EventArgs e)
        {
            // Rebinding rebuilds the rows and fires rptSync_ItemDataBound for each one, which
            // refreshes the status columns while keeping the checks.
            rptSync.DataBind();
        }

        protected void btnSync2_Click(object sender, EventArgs e)
        {
            try
            {
                List<int> changedKeyConductors = new List<int>();

                foreach (RepeaterItem row in rptSync.Items)
                {
                    var hiddenFieldKeyConductorID = (HiddenField)row.FindControl(ui_hidden_KeyConductorID);
                    var chkSyncKeyConductor = (CheckBox)row.FindControl(ui_chk_SyncKeyConductor);

                    int keyConductorID = 0;
                    bool isChecked = false;
                    if (hiddenFieldKeyConductorID != null)
                    {
                        int.TryParse(hiddenFieldKeyConductorID.Value ?? cnt_null_string, out keyConductorID);
                    }

                    if (chkSyncKeyConductor != null)
                    {
                        isChecked = chkSyncKeyConductor.Checked;
                    }

                    if (keyConductorID > 0 && isChecked)
                    {
                        changedKeyConductors.Add(keyConductorID);
                    }
                }

                // The site IDs are materialized into a list so that the Contains calls below
                // translate to SQL IN clauses. The same applies to changedKeyConductors. If
                // nothing is checked, no row matches.
                var userBoundSites = (from s in db.Bound_Site_Users where s.User_ID == currentUser.ID select s.Site_ID).ToList();

                var kcToSync = from kc in db.KeyConductors
                               where kc.Enabled == true &&
                                     kc.InterfaceType == (int)KCEnums.InterfaceType.TCP &&
                                     changedKeyConductors.Contains(kc.ID) &&
                                     kc.SiteID.HasValue &&
                                     userBoundSites.Contains(kc.SiteID.Value)
                               select kc;

                foreach (var kc in kcToSync)
                {
                    // A non-null NextSync is what GetSyncState reports as InProgress until it is
                    // more than 60 seconds old.
                    kc.NextSync = DateTime.Now;
                }

                db.SubmitChanges();

                rptSync.DataBind();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown. If SubmitChanges throws, the repeater is not
                // rebound and shows the old state.
                logger.Error(ex, "Error while enabling KeyConductor for sync");
            }
        }

        /// <summary>
        /// Arguments are data column values, where DBNull.Value means no timestamp. For example,
        /// with lastDBChange 09:00, lastSync 10:00, no nextSync, lastLog 10:05 and lastLiveView
        /// 10:06, the result is Synced. If lastLog were 09:59 and it is now 10:03, then 10:02 &lt;
        /// 10:03 gives Overdue; at 10:01 it would be Waiting. A lastDBChange equal to lastSync
        /// falls through every branch and stays Unavailable. So does any cast failure, which the
        /// catch swallows.
        /// </summary>
        private SyncState GetSyncState(object lastSync, object nextSync, object lastLog, object lastLiveView)
        {
            SyncState retval = SyncState.Unavailable;

            try
            {
                DateTime lastDBChange = dbSettings.LastDatabaseChange;
                // Never synced, or the database changed after the last sync, with nothing
                // scheduled, gives Unavailable.
                if ((lastSync == DBNull.Value || lastDBChange > (DateTime)lastSync) && nextSync == DBNull.Value)
                {
                    return SyncState.Unavailable;
                }

                // A scheduled sync takes precedence over the timestamp checks below. For example,
                // a nextSync of 10:00 is still InProgress at 10:00:59 and becomes Overdue after
                // 10:01.
                if (nextSync != DBNull.Value)
                {
                    retval = SyncState.InProgress;
                    if (((DateTime)nextSync).AddSeconds(60) < DateTime.Now)
                    {
                        retval = SyncState.Overdue;
                    }
                    return retval;
                }

                if (lastDBChange < (DateTime)lastSync)
                {
                    // Synced requires both the log and the live view to have been updated after
                    // the last sync.
                    if (lastLog != DBNull.Value && (DateTime)lastLog > (DateTime)lastSync && lastLiveView != DBNull.Value && (DateTime)lastLiveView > (DateTime)lastSync)
                    {
                        retval = SyncState.Synced;
                    }
                    else
                    {
                        if (((DateTime)lastSync).AddSeconds(120) < DateTime.Now)
                        {
                            retval = SyncState.Overdue;
                        }
                        else
                        {
                            retval = SyncState.Waiting;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            return retval;
        }

        public string GetStatusImage(object lastSync, object nextSync, object lastLog, object lastLiveView)
        {
            // Each state GetSyncState returns has its own case, so this initial value is replaced.
            string retval = img_syncnotrequired;

            switch (GetSyncState(lastSync, nextSync, lastLog, lastLiveView))
            {
                case SyncState.Synced:
                    retval = img_right;
                    break;
                case SyncState.Unavailable:
                    retval = img_blank;
                    break;
                case SyncState.Waiting:
                    retval = img_cross;
                    break;
                case SyncState.InProgress:
                    retval = img_sync_12px;
                    break;
                case SyncState.Overdue:
                    retval = img_overdue_12px;
                    break;
                default:
                    break;
            }

            return retval;
        }

        public string GetSyncText(object lastSync, object nextSync, object lastLog, object lastLiveView)
        {
            string retval = txt_sync_default;

            switch (GetSyncState(lastSync, nextSync, lastLog, lastLiveView))
            {
                case SyncState.Synced:
                    retval = Localizer.ml_string(193, "OK");
                    // Synced is only reached after lastSync was cast to DateTime, so the timestamp
                    // replaces "OK". string.Format uses the current culture, which
                    // InitializeCulture may have set from session.
                    if (lastSync != DBNull.Value)
                    {
                        retval = string.Format("{0}", (DateTime)lastSync);
                    }
                    break;
                case SyncState.Unavailable:
                    retval = Localizer.ml_string(2489, "Sync. required");
                    break;
                case SyncState.Waiting:
                    retval = Localizer.ml_string(2490, "Sync. in progress");
                    break;
                case SyncState.InProgress:
                    retval = Localizer.ml_string(2491, "Sync. scheduled");
                    break;
                case SyncState.Overdue:
                    retval = Localizer.ml_string(2492, "Sync. overdue");
                    break;
                default:
                    break;
            }

            return retval;
        }

        private void ApplySessionCulture()
        {

            // A null or empty session value leaves the page's default culture in place.
            var Culture = (string)Session["ci_lang"];
            var UICulture = (string)Session["ci_UICulture"];

            switch (Culture)
            {
                case null:

                    break;

                default:
                    if (Culture.Length > 0)
                    {
                        this.Page.Culture = Culture;
                    }
                    break;
            }

            switch (UICulture)
            {
                case null:

                    break;

                default:

                    if (UICulture.Length > 0)
                    {
                        this.Page.UICulture = UICulture;
                    }
                    break;
            }
        }

        /// <summary>
        /// ASP.NET calls InitializeCulture early in the page lifecycle, before controls are created
        /// and before Page_Load. Culture-dependent parsing and formatting in this request therefore
        /// use the session choice.
        /// </summary>
        protected override void InitializeCulture()
        {
            ApplySessionCulture();
        }

        private enum SyncState
        {
            Synced = 0,
            InProgress = 1,
            Waiting = 2,
            Unavailable = 3,
            Overdue = 4,
        }
    }

}
