/*
 * Lists the enabled application-type key conductors at the current user's sites, shows whether
 * each has an open inventory session, and lets the user start or stop a session and open its count
 * reports. Page_Load copies the database context, settings, user and role from the master page
 * into fields that every later handler reads. Page_LoadComplete rebuilds the list on each request
 * after control events have run, keeping the earlier selection. Selecting a conductor or clicking
 * the start/stop button looks up its open session again to set the button text and confirmation
 * text, and rebinds the reports grid.
 */
using NorneRia.Classes;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MultiLang;
using NLog;

namespace NorneRia
{
    public partial class Inventory : System.Web.UI.Page
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Null until Page_Load fills them from the master page; every handler below depends on
        /// them.
        /// </summary>
        private KCDataDataContext db;
        private DBSettings cfg;
        private User CurrentUser;
        private Role CurrentUserRole;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The cast throws if the master page does not implement IKCMasterPage.
            IKCMasterPage theMaster = (IKCMasterPage)Page.Master;

            db = theMaster.Database;
            cfg = theMaster.DatabaseSettings;
            CurrentUser = theMaster.CurrentUser;
            CurrentUserRole = theMaster.CurrentUserRole;

            // The key is upper-cased and trimmed before comparing, and a demo key skips the
            // inventory-module license check.
            if (cfg.LicenseKey.ToUpper().Trim().Equals(KCCommonFunctions.DEMO_KEY))
            {
                WebHelpers.HasPermission(db, CurrentUserRole, RolePermission.CanExecuteInventory);
                return;
            }
            if (!cfg.License.AllowInventoryModule)
            {
                string url = "~/Login.aspx";
                // Passing true ends the response here, so no later page events run for a request
                // without the module.
                HttpContext.Current.Response.Redirect(url, true);
            }
            else
            {
                WebHelpers.HasPermission(db, CurrentUserRole, RolePermission.CanExecuteInventory);
                return;
            }

            Response.End();


        }

        protected void Page_LoadComplete(object sender, EventArgs e)
        {
            // Runs after postback events, so item texts already reflect a session just started or
            // stopped.
            loadKeyConductors();
        }

        private void loadKeyConductors()
        {
            int[] intSites;
            // Captured before Items.Clear so the same conductor can be reselected by value.
            string selValue = optKeyConductors.SelectedValue;

            
            var lstUserSites = from us in db.Bound_Site_Users
                               where us.User_ID == CurrentUser.ID
                               select us.Site_ID;

            
            // Materialised into an array so the next query can match SiteID against a fixed list
            // of IDs.
            intSites = lstUserSites.ToArray<int>();


            // The null check comes before the (int) cast on SiteID, so conductors without a site
            // are dropped.
            var lstKeyConductors = from kc in db.KeyConductors
                                   where kc.Enabled == true &&
                                          kc.InterfaceType == (int)KCEnums.InterfaceType.Application &&
                                          kc.SiteID != null &&
                                          intSites.Contains((int)kc.SiteID)                                   
                                   orderby kc.Name
                                   select kc;

            optKeyConductors.Items.Clear();

            foreach (KeyConductor kc in lstKeyConductors)
            {
                // Two extra queries run per conductor; the site row can still be missing even
                // though SiteID is set.
                Site s = (from x in db.Sites where x.ID == kc.SiteID select x).FirstOrDefault<Site>();
                // A session counts as open only while its EndTime lies in the future.
                InventorySession sess = (from x in db.InventorySessions
                                         where x.KeyConductorID == kc.ID && x.EndTime > DateTime.Now
                                         select x).FirstOrDefault<InventorySession>();

                ListItem li = new ListItem();
                li.Value = kc.ID.ToString();

                // Picks one of four texts from whether the site row exists and whether a session
                // is open. For example, a site found with no open session formats the conductor
                // name and site name into InventoryDeviceNotStartedWithDepartment.
                if (s == null && sess == null)
                    li.Text = string.Format(Resources.Resource.InventoryDeviceNotStarted, kc.Name);
                else if (s == null && sess != null)
                    li.Text = string.Format(Localizer.ml_string(2410, "{0}-Inventory-Started"), kc.Name);
                else if (s != null && sess == null)
                    li.Text = string.Format(Resources.Resource.InventoryDeviceNotStartedWithDepartment, kc.Name, s.Name);
                else if (s != null && sess != null)
                    li.Text = string.Format(Localizer.ml_string(2411, "{0}-Inventory-Started-Dept-{1}"), kc.Name, s.Name);

                // If the previous conductor is no longer listed, nothing is selected and the block
                // below picks the first item.
                if (li.Value == selValue)
                { li.Selected = true; }
                optKeyConductors.Items.Add(li);
            }

            if (optKeyConductors.Items.Count > 0 && optKeyConductors.SelectedValue == "")
            {
                optKeyConductors.SelectedIndex = 0;
                // Called directly with null arguments so the button and grid match the default
                // selection.
                optKeyConductors_SelectedIndexChanged(null, null);
            }

            if (optKeyConductors.Items.Count == 0)
            {
                btnStartStopInventory.Visible = false;
                grdReports.Visible = false;
                lblNoKeyConductors.Visible = true;
            }
        }

        protected void optKeyConductors_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedValue is empty when nothing is selected, and int.Parse then throws.
            int intKeyConductorID = int.Parse(optKeyConductors.SelectedValue);

            InventorySession sess = (from s in db.InventorySessions
                                     where s.KeyConductorID == intKeyConductorID
                                     && s.EndTime > DateTime.Now
                                     select s).FirstOrDefault<InventorySession>();

            if (sess == null)
            {
                btnStartStopInventory.Text = Localizer.ml_string(2412, Resources.Resource.InventoryStart);
                // The hidden field holds the stop-confirmation text only while a session is open,
                // and is empty otherwise.
                hdnInventoryStarted.Value = "";
            }
            else
            {
                btnStartStopInventory.Text = Localizer.ml_string(2413, Resources.Resource.InventoryStop);
                hdnInventoryStarted.Value = Localizer.ml_string(2419, "Stop-Inventory-Exec-Confirm");
            }

            // Rebinds the grid so the reports shown follow the current selection.
            grdReports.DataBind();
        }

        protected void grdReports_SelectedIndexChanged(object sender, EventArgs e)
        {
            string Url = "~/Pages/InventoryCounts.aspx?ID=" + grdReports.SelectedValue.ToString();
            Response.Redirect(Url, false);
        }

        protected void grdReports_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if ((e.Row.RowType == DataControlRowType.DataRow))
            {
                // Clicking anywhere on a data row posts back "Select$n" (row 2 sends "Select$2").
                // The grid treats this as selecting that row, which raises
                // grdReports_SelectedIndexChanged.
                e.Row.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(grdReports, "Select$" + e.Row.RowIndex.ToString());
            }
        }

        protected void btnStartStopInventory_Click(object sender, EventArgs e)
        {
            int intKeyConductorID = int.Parse(optKeyConductors.SelectedValue);

            KeyConductor kc = (from k in db.KeyConductors
                               where k.ID == intKeyConductorID
                               select k).FirstOrDefault<KeyConductor>();

            InventorySession sess = (from s in db.InventorySessions
                                     where s.KeyConductorID == intKeyConductorID
                                     && s.EndTime > DateTime.Now
                                     select s).FirstOrDefault<InventorySession>();

            // With no open session the click starts one; otherwise it closes the open one.
            if (sess == null)
            {
                sess = new InventorySession();
                sess.StartTime = DateTime.Now;
                sess.KeyConductorID = kc.ID;
                sess.KeyConductorName = kc.Name;
                sess.UserID = CurrentUser.ID;
                sess.UserName = CurrentUser.Username;
                sess.Remarks = Localizer.ml_string(2414, "Created from");

                // An empty setting gives 30 minutes and "-1" no end until stopped; any other value
                // must parse as an int or int.Parse throws. Example: "45" makes a session ending
                // 45 minutes after now.
                string strTimeout = cfg.Get(Localizer.ml_string(2415, "Inventory-Session-Time-Minutes"));
                if (strTimeout == "")
                    sess.EndTime = DateTime.Now.AddMinutes(30);
                else if (strTimeout != "-1")
                    sess.EndTime = DateTime.Now.AddMinutes(int.Parse(strTimeout));
                else
                    sess.EndTime = DateTime.MaxValue.Date;

                // The insert is only queued here and is written by SubmitChanges below.
                db.InventorySessions.InsertOnSubmit(sess);
            }
            else
            {
                // Moving EndTime one second into the past closes the session at once under the
                // EndTime > now rule while keeping the row.
                sess.EndTime = DateTime.Now.AddSeconds(-1);
                sess.Remarks = Localizer.ml_string(2416, "Session Closed");
            }

            // One SubmitChanges saves either the new session or the closed one.
            db.SubmitChanges();

            // Refreshes the button and grid; the list texts are refreshed afterwards in
            // Page_LoadComplete.
            optKeyConductors_SelectedIndexChanged(null, null);
        }

        private void ApplyCulture()
        {
            // A missing or empty session value leaves the page's default culture unchanged.
            string culture = (string)(Session["Culture"]);
            string uiculture = (string)(Session["UICulture"]);

            if (culture != null)
            {
                if (culture.Length > 0)
                {
                    Page.Culture = culture;
                }
            }

            if (uiculture != null)
            {
                if ((uiculture.Length > 0))
                {
                    Page.UICulture = uiculture;
                }
            }
        }

        /// <summary>
        /// ASP.NET calls this before controls are created, so the culture has to be set here rather
        /// than in Page_Load.
        /// </summary>
        protected override void InitializeCulture()
        {
            ApplyCulture();
        }
    }
}
