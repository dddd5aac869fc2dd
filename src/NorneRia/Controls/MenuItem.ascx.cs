/*
 * Renders one entry of a navigation menu as a user control, either as a plain link that posts back
 * to a fixed address or as a drop-down whose sub-entries come from inner markup. The page parser
 * fills Items, where MenuSubItems turns each child tag into a MenuSubItem that carries only its
 * Text, URL, UserRole and Image attributes. Page_Load takes the database, settings, user and role
 * from the grandparent master page, chooses link or drop-down mode and hides the entry when its
 * UserRole check fails. DataBind then builds one panel for each sub-entry that passes the same
 * HasPermission check, so it depends on Page_Load having set the role first.
 */
using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using NorneRia.Classes;
using System.Net;
using NLog;

namespace NorneRia.Controls
{
    /// <summary>
    /// Inner tags of this control in markup are parsed into the Items property instead of being
    /// added as child controls, which is what routes them through MenuSubItems.Add.
    /// </summary>
    [ParseChildren(true, "Items")]
    public class MenuItem : System.Web.UI.UserControl
    {
        protected Panel pnlMenu;
        protected ImageButton imgMenu;
        protected LinkButton lnkMenu;
        protected Panel pnlSubItems;

        /// <summary>
        /// Holds no value of its own; reading or writing it goes straight to the Text of lnkMenu.
        /// </summary>
        public string Text
        {
            get
            {
                return lnkMenu.Text;
            }
            set
            {
                lnkMenu.Text = value;
            }
        }

        /// <summary>
        /// Forwards to the Image URL of imgMenu; the attributes give the visual designer a URL
        /// picker and an empty default.
        /// </summary>
        [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)), DefaultValue(""), UrlProperty]
        public string ImageUrl
        {
            get
            {
                return imgMenu.ImageUrl;
            }
            set
            {
                imgMenu.ImageUrl = value;
            }
        }


        /// <summary>
        /// A null or empty NavigateUrl makes Page_Load treat the entry as a drop-down even when it
        /// has no sub-entries.
        /// </summary>
        public string NavigateUrl
        {
            get
            {
                return _navigateUrl;
            }
            set
            {
                _navigateUrl = value;
            }
        }

        /// <summary>
        /// Permission name passed to HasPermission; null or empty keeps the entry visible, while a
        /// name HasPermission does not know hides it.
        /// </summary>
        public string UserRole
        {
            get
            {
                return _userRole;
            }
            set
            {
                _userRole = value;
            }
        }

        /// <summary>
        /// Created on first access and owned by this control, so markup and code share the same
        /// collection.
        /// </summary>
        [DefaultValue((string)null), PersistenceMode(PersistenceMode.InnerDefaultProperty), MergableProperty(false)]
        public MenuSubItems Items
        {
            get
            {
                if (subitems == null)
                {
                    subitems = new MenuSubItems(this);
                }
                return subitems;
            }
        }

        /// <summary>
        /// db, DBSettings, User and Role stay null until Page_Load copies them from the master
        /// page; HasPermission and CreateChildControls read them afterwards.
        /// </summary>
        private KCDataDataContext db = null;
        private DBSettings DBSettings;
        private User User;
        private Role Role;

        private string _navigateUrl;
        private string _userRole;
        private MenuSubItems subitems;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Parent.Parent must implement IKCMasterPage; if this cast or any later step
                // throws, the empty catch ends Page_Load and the entry keeps its markup settings.
                db = ((IKCMasterPage)this.Parent.Parent).Database;
                DBSettings = ((IKCMasterPage)this.Parent.Parent).DatabaseSettings;
                User = ((IKCMasterPage)this.Parent.Parent).CurrentUser;
                Role = ((IKCMasterPage)this.Parent.Parent).CurrentUserRole;

                // A plain link needs a non-empty NavigateUrl and no sub-entries; a null or empty
                // one makes a drop-down entry.
                if (!String.IsNullOrEmpty(_navigateUrl) && Items.Count == 0)
                {
                    // Sets the button click event; the address is encoded when it is rendered.
                    String url = _navigateUrl;
                    // Example: "/reports" becomes "/reports/", while "/reports/" is left
                    // unchanged.
                    if (!url.EndsWith("/"))
                    {
                        url += "/";
                    }
                    // The text link and the image both post back to the same address.
                    lnkMenu.PostBackUrl = url;
                    imgMenu.PostBackUrl = url;

                    // Makes sure that sub items are hidden
                    pnlSubItems.Visible = false;
                }
                else
                {
                    // Sets up children as if this is a drop down menu
                    lnkMenu.Click -= new EventHandler(lnkMenu_Click);
                    // Detaches both click handlers so that the heading of a drop-down runs no
                    // server-side click code.
                    imgMenu.Click -= new ImageClickEventHandler(imgMenu_Click);
                    // Returning false from the client-side click cancels the postback in the
                    // browser.
                    lnkMenu.OnClientClick = "return false;";
                    pnlSubItems.Visible = true;
                }

                // Sets visiblity based on permissions
                bool VisibilityStatus = true;
                // Example: UserRole "UsersCanEdit" with role.CanEditUsers false hides pnlMenu, and
                // with it the whole entry.
                if (_userRole != null && _userRole.Length > 0)
                {
                    VisibilityStatus = HasPermission(Role, _userRole);
                }
                pnlMenu.Visible = VisibilityStatus;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps a permission name to a flag of the role, matching names exactly and
        /// case-sensitively; a null role or an unknown name gives false. Most names read a single
        /// flag, two combine several flags and IsGlobalKeyConductor queries the database.
        /// </summary>
        private bool HasPermission(Role role, String permission)
        {
            bool result = false;

            if (role != null) {
                switch (permission)
                {
                    case "StatusCanView":

                        result = role.CanViewStatus;
                        break;
                    case "StatusCanRemoteRelease":
                        result = role.CanRemoteRelease;
                        break;
                    case "UsersCanView":
                        result = role.CanViewUsers;
                        break;
                    case "UsersCanEdit":
                        result = role.CanEditUsers;
                        break;
                    case "GroupsCanView":
                        result = role.CanViewGroups;
                        break;
                    case "GroupsCanEdit":
                        result = role.CanEditGroups;
                        break;
                    case "KeyCopsCanView":
                        result = role.CanViewKeyCops;
                        break;
                    case "KeyCopsCanEdit":
                        result = role.CanEditKeyCops;
                        break;
                    case "KeyCondCanView":
                        result = role.CanViewKeyConductors;
                        break;
                    case "KeyCondCanEdit":
                        result = role.CanEditKeyConductors;
                        break;
                    case "KeyCondCanSync":
                        result = role.CanSyncKeyConductors;
                        break;
                    case "InventoryCanExecute":
                        result = role.CanExecuteInventory;
                        break;
                    case "SitesCanView":
                        result = role.CanViewSites;
                        break;
                    case "SitesCanEdit":
                        result = role.CanEditSites;
                        break;
                    case "SettingsCanEdit":
                        result = role.CanEditSettings;
                        break;
                    case "AlertsCanEdit":
                        result = role.CanEditAlerts;
                        break;
                    case "ReportsCanEdit":
                        result = role.CanEditReports;
                        break;
                    case "ReportsCanView":
                        result = role.CanViewReports;
                        break;
                    case "RolesCanEdit":
                        result = role.CanEditRoles;
                        break;
                    case "ReservationsCanViewAll":
                        result = role.CanViewAllReservations;
                        break;
                    case "ReservationsCanEditAll":
                        result = role.CanEditAllReservations;
                        break;
                    case "ReservationsCanViewOwn":
                        result = role.CanViewOwnReservations;
                        break;
                    case "ReservationsCanEditOwn":
                        result = role.CanEditOwnReservations;
                        break;
                    case "CanDeleteRecords":
                        result = role.CanDelete;
                        break;
                    case "CanViewOwnProfile":
                        result = role.CanViewOwnProfile;
                        break;
                    case "CanEditOwnCredentials":
                        result = role.CanEditOwnCredentials;
                        break;
                    case "CanEditOwnProfile":
                        result = role.CanEditOwnProfile;
                        break;
                    case "SettingsCanView":
                        // True if the role may edit any one of these five areas.
                        result = role.CanEditSites || role.CanEditSettings || role.CanEditAlerts || role.CanEditReports || role.CanEditRoles;
                        break;
                    case "ReservationsCanView":
                        // True if the role holds any of the four reservation flags, whether for
                        // all reservations or only its own.
                        result = role.CanViewAllReservations || role.CanEditAllReservations || role.CanViewOwnReservations || role.CanEditOwnReservations;
                        break;
                    case "IsGlobalKeyConductor":
                        // Requires a valid licence or a licence key equal to "KCMOBILITY" after
                        // trimming and upper-casing, so " kcmobility " also matches; otherwise the
                        // result stays false.
                        if (DBSettings.License.IsValid || DBSettings.LicenseKey.ToUpper().Trim() == "KCMOBILITY")
                        {
                            // A user whose ID is 0 always gets false.
                            if (User.ID != 0)
                            {
                                // A valid licence without AllowRegManagerModule gives false even
                                // when the key matches.
                                if (DBSettings.License.IsValid && !DBSettings.License.AllowRegManagerModule)
                                {
                                    result = false;
                                }
                                else
                                {
                                    // The address of the calling client, compared below with the
                                    // Hostname of each conductor.
                                    var hostname = Request.UserHostAddress;

                                    // Site IDs bound to the current user, loaded into a list that
                                    // the next query tests with Contains.
                                    var boundSiteIDs = db.Bound_Site_Users
                                        .Where(bsu => bsu.User_ID == User.ID)
                                        .Select(bsu => bsu.Site_ID)
                                        .ToList();

                                    // True when at least one enabled conductor with InterfaceType
                                    // 2 has a Hostname equal to the caller's address and a SiteID
                                    // among the user's bound sites.
                                    result = db.KeyConductors
                                        .Where(conductor =>
                                                    conductor.Enabled == true
                                                && conductor.InterfaceType == 2
                                                && conductor.Hostname == hostname
                                                && conductor.SiteID.HasValue
                                                && boundSiteIDs.Contains(conductor.SiteID.Value))
                                        .Count() > 0;
                                    // This break leaves the switch with true; the fallback below
                                    // runs only when that query found nothing.
                                    if (result)
                                        break;
                                    else if (DBSettings.LicenseKey.ToUpper().Trim() == "KCMOBILITY")
                                    {
                                        // With that key, any enabled conductor with InterfaceType
                                        // 2 is enough, whatever its host or site.
                                        result = db.KeyConductors.Where(kc =>
                                                    kc.Enabled == true && kc.InterfaceType == 2).Count() > 0;
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// When control has been loaded seek out the sub menu item and display it
        /// if the user has the correct role.
        /// </summary>
        public override void DataBind()
        {
            // Builds the sub-entries here, then marks the child controls as created so that
            // EnsureChildControls does not call CreateChildControls again.
            CreateChildControls();
            this.ChildControlsCreated = true;

            base.DataBind();
        }

        protected override void CreateChildControls()
        {
            // Create if needed
            if (subitems == null)
            {
                subitems = new MenuSubItems(this);
            }

            // Create new controls to control dynamically
            if (subitems.Count > 0)
            {
                foreach (MenuSubItem item in subitems)
                {
                    // A sub-entry whose UserRole is empty (the default) or unknown is skipped, and
                    // every one is skipped while Role is still null.
                    if (HasPermission(Role, item.UserRole) == false)
                    {
                        continue;
                    }

                    // Create new panel
                    Panel pnlItem = new Panel();
                    // The image is optional; a null or empty Image adds no image element.
                    if (item.Image != null && item.Image.Length > 0)
                    {
                        System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();
                        img.ImageUrl = item.Image;
                        pnlItem.Controls.Add(img);

                    }

                    // Create new item
                    System.Web.UI.WebControls.HyperLink link = new System.Web.UI.WebControls.HyperLink();
                    // The link address is HTML-encoded when it is rendered.
                    link.NavigateUrl = item.URL;
                    link.Text = item.Text;

                    // Add item to menu
                    pnlItem.Controls.Add(link);
                    // Each entry panel holds its optional image and then its link, appended to
                    // pnlSubItems in the order of Items.
                    pnlSubItems.Controls.Add(pnlItem);
                }
            }
        }

        protected void lnkMenu_Click(object sender, EventArgs e)
        {
        }

        protected void imgMenu_Click(object sender, ImageClickEventArgs e)
        {
        }

        /// <summary>
        /// Replaces any CSS class already set on pnlMenu.
        /// </summary>
        public void SetSelected()
        {
            pnlMenu.CssClass = "selected";
        }
    }

    /// <summary>
    /// Collection owned by a MenuItem and filled by the page parser through Add.
    /// </summary>
    public class MenuSubItems : ControlCollection
    {
        public MenuSubItems(Control owner)
            : base(owner)
        {

        }

        public override void Add(Control child)
        {
            // Every parsed child must be an HtmlGenericControl or this cast throws; only its four
            // attributes are copied into a new MenuSubItem, and the parsed tag itself is not kept.
            base.Add(new MenuSubItem((HtmlGenericControl)child));
        }

        /// <summary>
        /// Adds a ready-made MenuSubItem directly, without the conversion done in Add.
        /// </summary>
        public void AddSubItem(MenuSubItem item)
        {
            base.Add(item);
        }
    }

    public class MenuSubItem : HtmlGenericControl
    {
        private string _text;
        private string _url;
        private string _role;
        private string _image;

        /// <summary>
        /// Leaves Image null, whereas the attribute constructor sets it to an empty string;
        /// CreateChildControls treats both as no image.
        /// </summary>
        public MenuSubItem()
        {
            Text = "Default";
            URL = "default.aspx";
            UserRole = "";
        }

        public MenuSubItem(HtmlGenericControl GenericControl)
        {
            // A missing attribute takes its default: a tag with only Text gets URL "default.aspx"
            // and UserRole "", and CreateChildControls then skips that entry.
            Text = GenericControl.Attributes["Text"] ?? "Default";
            URL = GenericControl.Attributes["URL"] ?? "default.aspx";
            UserRole = GenericControl.Attributes["UserRole"] ?? "";
            Image = GenericControl.Attributes["Image"] ?? "";
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public string URL
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        public string UserRole
        {
            get
            {
                return _role;
            }
            set
            {
                _role = value;
            }
        }

        public string Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }
    }
}
