/*
 * Code-behind for a report page that lists current registrations in a paged GridView, with a
 * page-size choice, a refresh button and an Excel export. Page_Load takes the database, settings,
 * user and role from the master page and calls the report permission check. On the first request
 * it sets the page size from a GridPageSize cookie. Each bound row is first localized by
 * GridEventLocalizer and then styled by RowStyler, and the export hands the whole grid to
 * ExcelExporter.
 */
using NorneRia.Classes;
using MultiLang;
using NLog;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NorneRia.Reporting
{


    public class Report_CurrentRegistrations : System.Web.UI.Page
    {
        //##################################################
        // Private Global Variables
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set from the master page on every load, including postbacks, before any of the event
        /// handlers below run.
        /// </summary>
        private KCDataDataContext mDB;
        private DBSettings mWebSettings;
        private User mUser;
        private Role mCurrentUserPermissions;


        //##################################################
        // Page controls
        protected SqlDataSource dsCurRegistrations;
        protected SqlDataSource dsKeyConductors;
        protected Panel pnlParameters;
        protected Literal LiteralResource1;
        protected CheckBox chkIncludeReturned;
        protected Literal LiteralResource2;
        protected DropDownList ddlGridPageSize;
        protected Button btnGenerate;
        protected Literal LiteralResource3;
        protected DropDownList ddlKeyConductor;
        protected Button btnExport;
        protected GridView GridView1;
        protected Literal LiteralResource0;




        //##################################################
        // Page functions

        
        protected void Page_Load(object sender, EventArgs e)
        {

            // The master page must implement IKCMasterPage, or this cast throws and the page does
            // not load.
            IKCMasterPage mp = (IKCMasterPage)this.Page.Master;
            mDB = mp.Database;
            mWebSettings = mp.DatabaseSettings;

            mUser = mp.CurrentUser;
            mCurrentUserPermissions = mp.CurrentUserRole;

            WebHelpers.HasPermission(mDB, mCurrentUserPermissions, RolePermission.CanViewReports);

            
            if (!IsPostBack)
            {

                // check cookie if it is available to set the page size
                if (Request.Cookies["GridPageSize"] != null)
                {
                    string gpsValue = Request.Cookies["GridPageSize"].Value;
                    // A cookie equal to table entry 25535 selects the second item and 30 rows, and
                    // 50 or 100 select the third or fourth item. Any other value falls back to the
                    // first item and 15 rows.
                    if (gpsValue == EncodedStringTable.GetEntry(25535))
                    {
                        ddlGridPageSize.SelectedIndex = 1;
                        GridView1.PageSize = 30;
                    }
                    else if (gpsValue == "50")
                    {
                        ddlGridPageSize.SelectedIndex = 2;
                        GridView1.PageSize = 50;
                    }
                    else if (gpsValue == "100")
                    {
                        ddlGridPageSize.SelectedIndex = 3;
                        GridView1.PageSize = 100;
                    }
                    else
                    {
                        ddlGridPageSize.SelectedIndex = 0;
                        GridView1.PageSize = 15;
                    }

                    // The return skips the default below; each branch above has already set the
                    // page size.
                    return;
                }

                // Reached only on a first request without the cookie; on postbacks, Page_Load
                // leaves the page size alone.
                ddlGridPageSize.SelectedIndex = 0;
                GridView1.PageSize = 15;
            }
        }


     
        // Mark GridView1 rows with error / warning classes and translate event types
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            // translates event type numbers to readable text
            GridEventLocalizer.LocalizeEventTypeCells(GridView1, e, "EventTypeID");

            // Runs second, after the event type cell has been rewritten; the CSS classes it adds
            // are what the Excel export compares to colour rows.
            RowStyler.ApplyRowCssClasses(GridView1, e);  // adds error / warning css classes to rows depending on their status
        }


        // Selection indexed changed in Grid Page Size drop down list
        protected void ddlGridPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The selected value is the row count, so "50" gives 50. Text that is not a number
                // throws, and the catch sets 15 without writing the cookie. The cookie has no
                // expiry, so it lasts only for the browser session.
                GridView1.PageSize = Int32.Parse(ddlGridPageSize.SelectedValue);

                //write page size to cookie for next time
                Response.Cookies.Set(new HttpCookie("GridPageSize", GridView1.PageSize.ToString()));

            }
            catch (Exception)
            {
                GridView1.PageSize = 15;
            }
        }



        // Export GridView contents to Excel file
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // The key conductor's shown text fills the company row, while data, department and
            // filter are null, so their cells stay blank. The type row reads All when returned
            // registrations are included and otherwise repeats the report title.
            ExcelExporter.ExportToExcel(Response, GridView1, Server.MapPath("~/images/KCCheck.png"), Localizer.ml_string(1497, "Current Registrations"), null,
                ddlKeyConductor.SelectedItem.Text,
                null, null, chkIncludeReturned.Checked ? Localizer.ml_string(67, "All") : Localizer.ml_string(1497, "Current Registrations")
                );

        }


        // Read language settings from session object if available
        private void checkCulture()
        {
            // A missing or empty session value leaves the page's default culture unchanged.
            string language = (string)Session["KCLanguage"];
            string culture = (string)Session["KCCulture"];
            if (language != null && language.Length > 0)
            {
                this.Page.Culture = language;
            };
            if (culture != null && culture.Length > 0)
            {
                this.Page.UICulture = culture;
            };

        }



        // First page action to be performed
        protected override void InitializeCulture()
        {
            // InitializeCulture runs before the page's controls load, so the culture is in place
            // before any localized text is read.
            checkCulture();
        }



        // Button "Generate / Refresh" clicked
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // Rebinding refreshes the rows from the grid's data source, and RowDataBound runs
            // again for each row.
            GridView1.DataBind();
        }




    }
}
