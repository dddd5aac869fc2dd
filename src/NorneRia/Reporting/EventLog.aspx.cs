/*
 * Reporting page that lists logged events for a date range, optionally narrowed by an alert level
 * given in the query string. Page_Load takes the data context, settings, user and role from the
 * master page, fills the date boxes on the first request and rebinds on postback. Binding raises
 * dsEventLog_Selecting, which turns the date boxes into a condition inside the query and shows the
 * final SQL in lblSQL. The grid page size is kept in a cookie that the other report pages read
 * too.
 */
namespace NorneRia.Reporting
{
	using System;
	using System.Linq;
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

	public partial class EventLog : Page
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

			// The master page must implement IKCMasterPage, or this cast throws before any field
			// is filled.
			IKCMasterPage currentMaster = (IKCMasterPage)this.Page.Master;

			dc = currentMaster.Database;
			dbSettings = currentMaster.DatabaseSettings;

			currentUser = currentMaster.CurrentUser;
			currentUserRole = currentMaster.CurrentUserRole;

			WebHelpers.HasPermission(dc, currentUserRole, RolePermission.CanViewReports);

			#endregion

			if (!IsPostBack)
			{
				// Default the date range to the last 7 days
				txtDateFrom.Text = DateTime.Now.AddDays(-7).ToShortDateString();
				txtDateTo.Text = DateTime.Now.ToShortDateString();

				// AlertLevel Warning selects item 1 and Error selects item 2 of the level list;
				// any other value keeps the default item.
				if (Request.Params["AlertLevel"] != null)
				{
					if (Request.Params["AlertLevel"] == "Warning")
						this.ddlAlertLevel.SelectedIndex = 1;

					else if (Request.Params["AlertLevel"] == "Error")
						this.ddlAlertLevel.SelectedIndex = 2;
				}
			}
			else
			{
				// Rebinding on each postback makes dsEventLog_Selecting run again with the dates
				// typed in now.
				this.dsEventLog.DataBind();
				this.GridView1.DataBind();
			}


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
		}

		protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			GridEventLocalizer.LocalizeEventTypeCells(this.GridView1, e, "KCEventType");
			RowStyler.ApplyRowCssClasses(this.GridView1, e);
		}

		protected void dsEventLog_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
		{
			// An unparsable From date falls back to seven days ago, and an unparsable To date
			// falls back to now.
			DateTime dateFrom = DateTime.Now.AddDays(-7);

			DateTime parsedDate = DateTime.Now;
			if (DateTime.TryParse(this.txtDateFrom.Text, out parsedDate))
			{
				dateFrom = parsedDate;
			}

			DateTime dateTo = DateTime.Now;
			if (DateTime.TryParse(this.txtDateTo.Text, out parsedDate))
			{
				// A To date of day D becomes D at 23:59:59; adding a day and keeping only the date
				// later gives D+1, so the condition covers all of day D.
				dateTo = parsedDate.AddDays(1);
				dateTo = dateTo.AddSeconds(-1);
			}

			// Name columns show only when the conductor list has value 0 selected.
			bool nameSelected = (this.ddlKeyConductor.SelectedValue == "0");

			this.ShowNameColumns(nameSelected);

			#region If loading from Main Menu Alert Icon

			string sqlText = e.Command.CommandText;

			string subStatement =
				" AND EventDateTime >= '"
				+ dateFrom.ToString("yyyy/MM/dd")
				+ "' AND EventDateTime < '"
				+ dateTo.AddDays(1).ToString("yyyy/MM/dd")
				+ "' ";

			// Only the token with its leading space is replaced; a query without it runs with no
			// date condition.
			sqlText = sqlText.Replace(" [xxMasterWhereClauseReplacementxx]", subStatement);

			e.Command.CommandText = sqlText;

			#endregion

			this.lblSQL.Text = sqlText;

		}

		private void ShowNameColumns(bool visible)
		{
			// Each column is cast to BoundField, so every grid column must be one.
			foreach (BoundField bf in this.GridView1.Columns)
			{
				if (bf.DataField == "KeyConductorName" || bf.DataField == "OfficerName")
				{
					bf.Visible = visible;
				}
			}
		}

		protected override void InitializeCulture()
		{
			string culture = (string)Session["KC_Culture"];
			string uiCulture = (string)Session["KC_CurrentUICulture"];

			// A missing or empty session value leaves the default culture in place.
			if (culture != null && culture.Length > 0)
			{
				this.Page.Culture = culture;
			}

			if (uiCulture != null && uiCulture.Length > 0)
			{
				this.Page.UICulture = uiCulture;
			}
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


		protected void btnExport_Click(object sender, EventArgs e)
		{
			// Sends the current grid to Excel with a localized title, the typed period and the
			// chosen conductor and alert level texts.
			ExcelExporter.ExportToExcel
				(
					Response,
					this.GridView1,
					this.Server.MapPath(Db.Pathing.KcIndigo_File_Path),
					MultiLang.Localizer.ml_string(2445, "SolviRioEventLog"),
					string.Format("For the period: {0} to {1}. Indigo.", this.txtDateFrom.Text, this.txtDateTo.Text),
					this.ddlKeyConductor.SelectedItem.Text,
					null,
					null, 
					this.ddlAlertLevel.SelectedItem.Text
				);
		}
	}
}
