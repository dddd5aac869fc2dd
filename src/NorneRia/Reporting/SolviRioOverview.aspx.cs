/*
 * Reporting page that shows an overview grid from dsSolviRioOverview, with no date range.
 * Page_Load takes context from the master page, restores the grid page size from the shared cookie
 * on the first request and rebinds on every postback. The export sends the grid under a fixed
 * title with empty subtitles. Each data row gets the text of its last cell as a hover tooltip.
 */
namespace NorneRia.Reporting
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;
	using NorneRia.Classes;
	using NorneRia.Controls;
	using OfficeOpenXml;
	using Db = NorneRia.Classes.KCAppDbParams;
	using System.Data.SqlClient;
	using NLog;

	public partial class SolviRioOverview : Page
	{
		private static Logger logger = LogManager.GetCurrentClassLogger();

		#region Page-level instrinsics

		private KCDataDataContext dc = null;
		private DBSettings dbSettings = null;

		private User currentUser = null;
		private Role currentUserRole = null;

		#endregion

		protected void Page_Load(object sender, EventArgs e)
		{
			#region Standard NorneRia architectural requirement

			// The master page must implement IKCMasterPage, or this cast throws.
			IKCMasterPage currentMaster = (IKCMasterPage)this.Page.Master;

			dc = currentMaster.Database;
			dbSettings = currentMaster.DatabaseSettings;

			currentUser = currentMaster.CurrentUser;
			currentUserRole = currentMaster.CurrentUserRole;

			WebHelpers.HasPermission(dc, currentUserRole, RolePermission.CanViewReports);

			#endregion

			if (!IsPostBack)
			{
				if (Request.Cookies["SolviRioGridViewPageSize"] != null)
				{
					// Saved sizes 30, 50 and 100 map to list items 1 to 3; any other value, or no
					// cookie, gives 15 rows at item 0.
					switch (Request.Cookies["SolviRioGridViewPageSize"].Value)
					{
						case "30":
							this.ddlGridPageSize.SelectedIndex = 1;
							this.GridView1.PageSize = 30;
							break;
						case "50":
							this.ddlGridPageSize.SelectedIndex = 2;
							this.GridView1.PageSize = 50;
							break;
						case "100":
							this.ddlGridPageSize.SelectedIndex = 3;
							this.GridView1.PageSize = 100;
							break;
						default:
							this.ddlGridPageSize.SelectedIndex = 0;
							this.GridView1.PageSize = 15;
							break;
					}
				}
				else
				{
					this.ddlGridPageSize.SelectedIndex = 0;
					this.GridView1.PageSize = 15;
				}
			}

			if (IsPostBack)
			{
				// Rebinds the data source and grid on every postback.
				this.dsSolviRioOverview.DataBind();
				this.GridView1.DataBind();
			}
		}


		protected void btnExport_Click(object sender, EventArgs e)
		{
			ExcelExporter.ExportToExcel
				(
					this.Response,
					this.GridView1,
					this.Server.MapPath(Db.Pathing.KcIndigo_File_Path),
					"SolviRioOverview",
					"",
					this.ddlKeyConductor.SelectedItem.Text,
					"",
					"",
					null
				);
		}

		protected void ddlGridPageSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// A value that does not parse sets 15 rows and writes no cookie.
				GridView1.PageSize = Int32.Parse(this.ddlGridPageSize.SelectedValue);
				Response.Cookies.Set(new HttpCookie("SolviRioGridViewPageSize", GridView1.PageSize.ToString()));
			}
			catch (System.Exception)
			{
				this.GridView1.PageSize = 15;
			}
		}

		protected void dsSolviRioOverview_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
		{
		}

		protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			// Header, footer and pager rows get no tooltip.
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				// The last cell's text is HTML-decoded and trimmed. An empty cell rendered as
				// &nbsp; decodes to a non-breaking space, which Trim removes, so that row gets no
				// title.
				string tooltip = HttpUtility.HtmlDecode(e.Row.Cells[e.Row.Cells.Count - 1].Text).Trim();
				if (tooltip.Length > 0)
				{
					e.Row.Attributes["title"] = tooltip;
				}
			}
		}

	}
}
