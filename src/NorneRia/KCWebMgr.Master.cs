/*
 * Master page that frames each content page and builds its shared chrome. Page_Init starts a timer
 * and passes this page to KCMasterPageContext.Fill before anything else runs; the page exposes
 * Database, DatabaseSettings, CurrentUser and CurrentUserRole through IKCMasterPage. Page_Load
 * marks the main-menu entry that matches the request path and adds sub-items to the report and
 * configuration menus. Page_PreRender reads the settings, role and database to decide the
 * license-expired panel, the reservation and inventory menus and the list of key conductors
 * awaiting sync, then writes version and timing text. The shown code never assigns those four
 * properties, so they must be set before PreRender. Page_Unload drops the timer, settings and
 * database references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using NorneRia.Classes;
using NorneRia.Controls;
using System.Diagnostics;
using NLog;
using DayPilot.Web.Ui.Enums;
using System.IO;
using MultiLang;

namespace NorneRia
{
    public class KCWebMgr : System.Web.UI.MasterPage, IKCMasterPage
    {
        /// <summary>
        /// Static and shared by every request; only the async postback error handler writes to it.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Started in Page_Init, read for the debug footer in Page_PreRender, then stopped and set
        /// to null in Page_Unload, so it holds a value only within one request.
        /// </summary>
        private Stopwatch stopwatch;
        private KCDataDataContext database;
        private DBSettings dbSettings;
        private User currentUser;
        private Role currentUserRole;

        /// <summary>
        /// ASP.NET binds each of these protected fields to the page control with the same ID.
        /// </summary>
        protected ContentPlaceHolder head;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Button btnDefault;
        protected ScriptManager ScriptManager3;
        protected System.Web.UI.WebControls.Image imgLogo;
        protected NorneRia.Controls.LanguageSelector LanguageSelector;
        protected HyperLink lnkUserName;
        protected NorneRia.Controls.MenuItem mnuLogin;
        protected NorneRia.Controls.MenuItem mnuRegMgr;
        protected NorneRia.Controls.MenuItem mnuStatus;
        protected NorneRia.Controls.MenuItem mnuUsers;
        protected NorneRia.Controls.MenuItem mnuGroups;
        protected NorneRia.Controls.MenuItem mnuKeyCops;
        protected NorneRia.Controls.MenuItem mnuKeyConductors;
        protected NorneRia.Controls.MenuItem mnuInventory;
        protected NorneRia.Controls.MenuItem mnuSync;
        protected NorneRia.Controls.MenuItem mnuReport;
        protected NorneRia.Controls.MenuItem mnuConfig;
        protected NorneRia.Controls.MenuItem mnuReservation;
        protected Panel pnlLicenseKeyExpired;
        protected Literal LiteralResource1;
        protected Literal LiteralResource2;
        protected ContentPlaceHolder ContentPlaceHolder1;
        protected UpdatePanel updSyncInfo;
        protected Panel pnlSyncInfo;
        protected Literal LiteralResource5;
        protected BulletedList lstSyncInfo;
        protected Literal LiteralResource6;
        protected Literal litDebugInfo;

        #region IKCMasterPage Members

        /// <summary>
        /// A plain backing-field accessor. Page_PreRender queries through it, and Page_Unload sets
        /// it to null at the end of the request.
        /// </summary>
        public KCDataDataContext Database
        {
            get
            {
                return database;
            }
            set
            {
                database = value;
            }
        }

        public DBSettings DatabaseSettings
        {
            get { return dbSettings; }
            set { dbSettings = value; }
        }

        public User CurrentUser
        {
            get
            {
                return currentUser;
            }
            set
            {
                currentUser = value;
            }
        }

        public Role CurrentUserRole
        {
            get
            {
                return currentUserRole;
            }
            set
            {
                currentUserRole = value;
            }
        }


      

        #endregion

        /// <summary>
        /// The timer starts before the context fill, so the debug time shown later includes that
        /// work.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            stopwatch = Stopwatch.StartNew();
            KCMasterPageContext.Fill(this);
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Upper-casing lets the switch below match paths whatever casing the browser sent.
            string requestedPage = Page.Request.Path.ToUpper();
            // Every page under /REPORTS/ counts as the reports page. For example,
            // "/reports/keys.aspx" becomes "/REPORTS/KEYS.ASPX" and then "/REPORTS.ASPX".
            if (requestedPage.StartsWith("/REPORTS/"))
                requestedPage = "/REPORTS.ASPX";
            // Keeps only the last segment with its leading slash. For example, "/ADMIN/USERS.ASPX"
            // has its last slash at 6 and becomes "/USERS.ASPX". At position 0 the path is already
            // in that form, and at -1 it is left as is.
            int pos = requestedPage.LastIndexOf(@"/");
            if (pos > 0)
                requestedPage = requestedPage.Substring(pos);
            // Paths that match no case, such as /LICENSE.ASPX or /API.ASPX, leave every menu entry
            // unselected.
            switch (requestedPage)
            {
                case "/LOGIN.ASPX": mnuLogin.SetSelected(); break;
                case "/ADDUSER.ASPX":
                case "/EDITUSER.ASPX": mnuRegMgr.SetSelected(); break;
                case "/SYSTEM.ASPX": mnuStatus.SetSelected(); break;
                case "/USERS.ASPX": mnuUsers.SetSelected(); break;
                case "/GROUPS.ASPX": mnuGroups.SetSelected(); break;
                case "/KEYCOPS.ASPX": mnuKeyCops.SetSelected(); break;
                case "/KEYCONDUCTORS.ASPX": mnuKeyConductors.SetSelected(); break;
                case "/INVENTORY.ASPX": mnuInventory.SetSelected(); break;
                case "/SYNCHRONIZE.ASPX": mnuSync.SetSelected(); break;
                case "/RESERVATION.ASPX": mnuReservation.SetSelected(); break;
                case "/REPORTS.ASPX":
                case "/SHAREDKEYCOPS.ASPX":
                case "/RENEWLICENSE.ASPX":
                case "/OFFLINE.ASPX":
                case "/RECONCILE.ASPX": mnuReport.SetSelected(); break;
                case "/SYSTEMCONFIG.ASPX":
                case "/GENERALCONFIG.ASPX":
                    mnuConfig.SetSelected(); break;
            }
            SetupReportsMenu();
        }

        /// <summary>
        /// Adds six sub-items to the report menu and five to the configuration menu. Each carries
        /// the permission its UserRole names; Localizer.ml_string takes a text ID together with
        /// fallback text.
        /// </summary>
        private void SetupReportsMenu()
        {
            const string MENU_REPORTS_PATH = "/REPORTS.ASPX";
            const string IMAGE_MAIN_MENU_TABLETS = "images/MENU_TABLETS_20x20_W.png";
            const string IMAGE_MAIN_MENU_KEYCOPS = "images/MENU_KEYCOPS_20x20_W.png";
            const string IMAGE_MAIN_MENU_KEYS = "images/MENU_KEYS_20x20_W.png";
            const string IMAGE_MAIN_MENU_KEYSETS = "images/MENU_KEYSETS_20x20_W.png";
            const string IMAGE_MAIN_MENU_SITES = "images/MENU_SITES_20x20_W.png";           
            const string RECONCILE_PATH = "/RECONCILE.ASPX";
            const string CONFIG_MENU_GENERAL_PATH = "/GENERALCONFIG.ASPX";
            const string CONFIG_MENU_LICENSE_PATH = "/LICENSE.ASPX";
            const string CONFIG_MENU_SYSTEM_PATH = "/SYSTEMCONFIG.ASPX";
            const string CONFIG_MENU_API_PATH = "/API.ASPX";

            // The first five report entries all share /REPORTS.ASPX and differ only in text and
            // icon.
            mnuReport.Items.AddSubItem(new MenuSubItem
            {
                Text = Localizer.ml_string(1497, "Tablets"),
                URL = MENU_REPORTS_PATH,
                Image = IMAGE_MAIN_MENU_TABLETS,
                UserRole = Role.Permission.CanViewReports
            });

            mnuReport.Items.AddSubItem(new MenuSubItem
            {
                Text = Localizer.ml_string(94, "Keys"),
                URL = MENU_REPORTS_PATH,
                Image = IMAGE_MAIN_MENU_KEYS,
                UserRole = Role.Permission.CanViewReports
            });

            mnuReport.Items.AddSubItem(new MenuSubItem
            {
                Text = Localizer.ml_string(1500, "Keysets"),
                URL = MENU_REPORTS_PATH,
                Image = IMAGE_MAIN_MENU_KEYSETS,
                UserRole = Role.Permission.CanViewReports
            });

            mnuReport.Items.AddSubItem(new MenuSubItem
            {
                Text = Localizer.ml_string(1523, "KeyCoppers"),
                URL = MENU_REPORTS_PATH,
                Image = IMAGE_MAIN_MENU_KEYCOPS,
                UserRole = Role.Permission.CanViewReports
            });

            mnuReport.Items.AddSubItem(new MenuSubItem
            {
                Text = Localizer.ml_string(1524, "Sites"),
                URL = MENU_REPORTS_PATH,
                Image = IMAGE_MAIN_MENU_SITES,
                UserRole = Role.Permission.CanViewReports
            });

            // Unlike the other entries, this text is a fixed English string and is not passed
            // through Localizer.
            mnuReport.Items.AddSubItem(new MenuSubItem
            {
                Text = "Reconcile Keys",
                URL = RECONCILE_PATH,
                Image = "images/menu_Reconcile_20x20_W.png",
                UserRole = Role.Permission.CanViewReports
            });
            mnuConfig.Items.AddSubItem(new MenuSubItem
            {
                Text = Localizer.ml_string(64, "License"),
                URL = CONFIG_MENU_LICENSE_PATH,
                Image = "images/MENU_CONFIG_LICENSE_20x20_W.png",
                UserRole = Role.Permission.CanLicense
            });

            mnuConfig.Items.AddSubItem(new MenuSubItem
            {
                Text = Localizer.ml_string(65, "API"),
                URL = CONFIG_MENU_API_PATH,
                Image = "images/API.png",
                UserRole = Role.Permission.CanSetupAPIs
            });

            mnuConfig.Items.AddSubItem(new MenuSubItem
            {
                Text = Localizer.ml_string(66, "Configuration"),
                URL = CONFIG_MENU_SYSTEM_PATH,
                Image = "images/MENU_CONFIG_SYSTEM_20x20_W.png",
                UserRole = Role.Permission.CanViewConfig
            });
            mnuConfig.Items.AddSubItem(new MenuSubItem
            {
                Text = Localizer.ml_string(2312, "General Setup"),
                URL = CONFIG_MENU_GENERAL_PATH,
                Image = "images/general_setup.png",
                UserRole = Role.Permission.CanViewConfig
            });

            mnuConfig.Items.AddSubItem(new MenuSubItem
            {
                Text = Localizer.ml_string(2313, "Reservation Settings"),
                URL = CONFIG_MENU_SYSTEM_PATH,
                Image = "images/reservation_setup.png",
                UserRole = Role.Permission.CanChangeReservationSettings
            });
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // The panel stays hidden only when the license is both valid and not expired.
            if (DatabaseSettings.License.IsValid && !DatabaseSettings.License.IsExpired)
            {
                pnlLicenseKeyExpired.Visible = false;
            }
            else
            {
                // This comparison is exact. The module checks below upper-case and trim the key
                // first, so " demo " counts as DEMO there but not here.
                if (DatabaseSettings.LicenseKey != "DEMO")
                {
                    pnlLicenseKeyExpired.Visible = true;
                }
                else
                {
                    pnlLicenseKeyExpired.Visible = false;
                }
            }

            // The reservation menu appears only when four things hold: the key is DEMO or the
            // license allows the module, the role can view all or its own reservations,
            // reservations are enabled, and the mode is "ONLINE" in any casing. Every other branch
            // sets Visible to false explicitly.
            if (DatabaseSettings.LicenseKey.ToUpper().Trim().Equals("DEMO") || DatabaseSettings.License.AllowReservationModule)
            {
                if (CurrentUserRole.CanViewAllReservations || CurrentUserRole.CanViewOwnReservations)
                {
                    if (DatabaseSettings.ReservationEnabled && DatabaseSettings.ReservationMode.ToUpper() == "ONLINE")
                    {
                        mnuReservation.Visible = true;
                    }
                    else
                    {
                        mnuReservation.Visible = false;
                    }
                }
                else
                {
                    mnuReservation.Visible = false;
                }
            }
            else
            {
                mnuReservation.Visible = false;
            }

            // Under a DEMO key or an inventory license, the menu is hidden only when there are no
            // enabled key conductors with the Application interface. Otherwise its visibility is
            // left unchanged, not forced on.
            if (DatabaseSettings.LicenseKey.ToUpper().Trim().Equals("DEMO") || DatabaseSettings.License.AllowInventoryModule)
            {
                if (Database.KeyConductors.Where(k => k.InterfaceType == (int)KCEnums.InterfaceType.Application && k.Enabled == true).Count() == 0)
                {
                    mnuInventory.Visible = false;
                }
            }
            else
            {
                mnuInventory.Visible = false;
            }


            // Hidden by default, and shown only when the query below finds at least one key
            // conductor.
            pnlSyncInfo.Visible = false;

            // Only roles allowed to sync key conductors get the pending-sync notice.
            if (CurrentUserRole.CanSyncKeyConductors)
            {
                // The IDs of the sites bound to the current user limit the list to conductors this
                // user belongs with.
                List<int> siteIDs = Database.Bound_Site_Users.Where(s => s.User_ID == CurrentUser.ID).Select(s => s.Site_ID).ToList();

                // Selects enabled TCP key conductors that sit at one of those sites, have no
                // NextSync value and last synced before the latest database change, sorted by
                // name. The SiteID null test comes before the cast.
                List<KeyConductor> kcData = Database.KeyConductors.Where(k => k.Enabled == true &&
                    k.InterfaceType == (int)KCEnums.InterfaceType.TCP &&
                    k.LastSync < DatabaseSettings.LastDatabaseChange &&
                    k.NextSync == null &&
                    k.SiteID != null &&
                    siteIDs.Contains((int)k.SiteID)).OrderBy(s => s.Name).ToList();

                if (kcData.Count() > 0)
                {
                    // Cleared first so the list holds exactly the current set of names.
                    lstSyncInfo.Items.Clear();
                    foreach (KeyConductor k in kcData)
                    {
                        lstSyncInfo.Items.Add(new ListItem(k.Name));
                    }
                    pnlSyncInfo.Visible = true;
                }
            }          
            // The elapsed time covers only what the stopwatch has measured so far, from Page_Init
            // on.
            litDebugInfo.Text = GetVersion() + " | Debug: " + stopwatch.ElapsedMilliseconds + "ms";
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // CurrentUser and CurrentUserRole are not cleared here, while the settings and
            // database references are.
            stopwatch.Stop();
            stopwatch = null;
            DatabaseSettings = null;
            Database = null;
        }
        
        private string GetVersion()
        {
            try
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.Version version = assembly.GetName().Version;
                System.Reflection.AssemblyProductAttribute[] productAttributes = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), true) as System.Reflection.AssemblyProductAttribute[];
                if (version != null && productAttributes != null)
                {
                    System.Reflection.AssemblyProductAttribute assemblyProductAttribute = productAttributes[0];
                    return string.Format("{0} v{1}.{2}.{3}.{4}", assemblyProductAttribute.Product, version.Major, version.Minor, version.Build, version.Revision);
                }
            }
            catch (Exception)
            {
            }

            return "";
        }
		
		/// <summary>
		/// Handles errors from partial postbacks. The text set on AsyncPostBackErrorMessage is what
		/// ScriptManager returns to the browser in place of the exception message.
		/// </summary>
		protected void ScriptManager3_AsyncPostBackError(object sender, AsyncPostBackErrorEventArgs e)
        {
            string message = e.Exception.Message;

            // Extra text stored in the exception's Data under "MessageToDisplay" is appended after
            // a line break. For example, "Timeout" plus "Try again" becomes "Timeout<br>Try
            // again".
            if (e.Exception.Data["MessageToDisplay"] != null)
            {
                message += "<br>" + e.Exception.Data["MessageToDisplay"].ToString();
            }
            // The log records the full exception together with the request path and the combined
            // message.
            logger.Error(e.Exception, "ScriptManager3_AsyncPostBackError GeneralPath:{0} Message: {1}", this.Request.Path, message);
            ScriptManager3.AsyncPostBackErrorMessage = message;
        }

    }

}
