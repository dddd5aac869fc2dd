/*
 * Reporting page that lists registration transfers for a date range, narrowed to key cops and
 * users ticked in two modal check lists. Page_Load takes context from the master page, restores
 * the page size from the shared cookie, fills the date boxes on the first request and rebinds on
 * postback. Binding raises dsSolviRioRegistrations_Selecting, which appends date, key cop and user
 * conditions to the query, relabels the two list buttons with a count and shows the final SQL. The
 * export passes those button labels along as its filter text.
 */
namespace NorneRia.Reporting
{
	using System;
	using System.Collections.Generic;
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

	public partial class Registrations : Page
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


			if (!IsPostBack)
			{
				// Default the date range to the last few days
				this.txtDateFrom.Text = DateTime.Now.AddDays(-7).ToShortDateString();
				this.txtDateTo.Text = DateTime.Now.ToShortDateString();
			}
			else
			{
				// Rebinding on each postback makes the Selecting handler read the current dates
				// and ticks again.
				this.dsSolviRioRegistrations.DataBind();
				this.GridView1.DataBind();
			}
		}

		protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			GridEventLocalizer.LocalizeEventTypeCells(this.GridView1, e, "KCEventType");
			RowStyler.ApplyRowCssClasses(this.GridView1, e);
		}

		/// <summary>
		/// Returns the ticked key cop codes, or an empty list when every item is ticked. For
		/// example, 3 of 5 ticked gives those 3 codes and 5 of 5 gives none. No ticks, or no items,
		/// also give an empty list, and the caller treats an empty list as no filter. Item values
		/// must be integers, or int.Parse throws.
		/// </summary>
		private List<int> CheckList_Selection_GetKeyCops()
		{
			List<int> selected = new List<int>();
			bool all = true;
			foreach (ListItem li in chkLstKeyCops.Items)
			{
				if (li.Selected)
				{
					selected.Add(int.Parse(li.Value));
				}
				else
				{
					all = false;
				}
			}

			if (all)
			{
				// If all selected, do not add to predicate for faster executiuon.
				selected.Clear();
			}
			return selected;
		}

		/// <summary>
		/// Follows the same rule as the key cop list, for the users list.
		/// </summary>
		private List<int> CheckList_Selection_GetUsers()
		{
			List<int> selected = new List<int>();
			bool all = true;
			foreach (ListItem li in chkLstUsers.Items)
			{
				if (li.Selected)
				{
					selected.Add(int.Parse(li.Value));
				}
				else
				{
					all = false;
				}
			}

			if (all)
			{
				// If all selected, do not add to predicate for faster executiuon.
				selected.Clear();
			}
			return selected;
		}

		protected void Page_PreRenderComplete(object sender, EventArgs e)
		{
			// On the first request every key cop item is ticked; the users list is left as it is.
			if (!IsPostBack)
			{
				SelectAll();
			}
		}

		private void SelectAll()
		{
			foreach (ListItem li in this.chkLstKeyCops.Items)
			{
				li.Selected = true;
			}
		}

		#region Dates

		protected void dsSolviRioRegistrations_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
		{

			DateTime dateFrom = DateTime.Now.AddDays(-7);

			DateTime parsedDate = DateTime.Now;
			// An unparsable From date falls back to seven days ago, and an unparsable To date
			// falls back to now.
			if (DateTime.TryParse(this.txtDateFrom.Text, out parsedDate))
			{
				dateFrom = parsedDate;
			}

			DateTime dateTo = DateTime.Now;
			if (DateTime.TryParse(this.txtDateTo.Text, out parsedDate))
			{
				// A To date of day D becomes D at 23:59:59; the upper bound below adds a day and
				// keeps only the date, giving D+1, so all of day D is included.
				dateTo = parsedDate.AddDays(1);
				dateTo = dateTo.AddSeconds(-1);
			}

			// Conditions are appended with AND, so the declared query must end where another AND
			// condition can follow.
			e.Command.CommandText +=
				" AND UserSolviRioTransfer.DbServerDateTime >= '" + dateFrom.ToString("yyyy/MM/dd") + "' ";
			e.Command.CommandText +=
				" AND UserSolviRioTransfer.DbServerDateTime < '" + dateTo.AddDays(1).ToString("yyyy/MM/dd") + "' ";

			List<int> predicate = CheckList_Selection_GetKeyCops();
			if (predicate.Count > 0)
			{
				// The label shows the count and then the singular or plural word, for example 1
				// solvirio or 4 keycops.
				e.Command.CommandText += " AND Code IN (" + string.Join(",", predicate) + ") ";
				btnEditSolviRioList.Text = string.Format(MultiLang.Localizer.ml_string(2349, "{0} {1}"), predicate.Count, predicate.Count == 1 ? MultiLang.Localizer.ml_string(2347, "solvirio") : MultiLang.Localizer.ml_string(92, "keycops"));
			}
			else
			{
				// An empty list adds no code condition, so the label reads all keycops.
				btnEditSolviRioList.Text = MultiLang.Localizer.ml_string(2348, "All keycops");
			}

			List<int> userPredicate = CheckList_Selection_GetUsers();
			if (userPredicate.Count > 0)
			{
				// Users are filtered on UXUserCode with the same empty-means-all rule.
				e.Command.CommandText += " AND UserSolviRioTransfer.UXUserCode IN (" + string.Join(",", userPredicate) + ") ";
				btnEditUserList.Text = string.Format(MultiLang.Localizer.ml_string(2349, "{0} {1}"), userPredicate.Count, userPredicate.Count == 1 ? MultiLang.Localizer.ml_string(708, "User") : MultiLang.Localizer.ml_string(91, "Users"));
			}
			else
			{
				btnEditUserList.Text = MultiLang.Localizer.ml_string(67, "All") + " " + MultiLang.Localizer.ml_string(91, "Users");
			}

			// Shows the full query after all conditions are appended.
			lblSQL.Text = e.Command.CommandText;

		}

		#endregion

		protected void btnExport_Click(object sender, EventArgs e)
		{
			// Passes the two button labels so the export states the key cop and user filters in
			// use.
			ExcelExporter.ExportToExcel
				(
					this.Response,
					this.GridView1,
					this.Server.MapPath(Db.Pathing.KcIndigo_File_Path),
					MultiLang.Localizer.ml_string(94, "Registrations"),
					string.Format("For the period: {0} to {1}. Indigo.", this.txtDateFrom.Text, this.txtDateTo.Text),
					this.ddlKeyConductor.SelectedItem.Text,
					this.btnEditSolviRioList.Text,
					this.btnEditUserList.Text,
					null
				);
		}

		#region This controls this.CurrentUICulture and this.Culture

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

		#endregion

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

		#region SolviRio Date Range Search List

		protected void btnEditSolviRioList_Click(object sender, EventArgs e)
		{
			this.pnlKeyCops_ModalPopupExtender.Show();
		}

		protected void pnlKeyCopsOK_Click(object sender, EventArgs e)
		{
			// OK and Cancel both only hide the popup; the ticks stay as posted and are read at the
			// next data selection.
			this.pnlKeyCops_ModalPopupExtender.Hide();
		}

		protected void pnlKeyCopsCancel_Click(object sender, EventArgs e)
		{
			this.pnlKeyCops_ModalPopupExtender.Hide();
		}

		#endregion


		#region Officer Date Range Search List

		protected void pnlUsersOK_Click(object sender, EventArgs e)
		{
			// As with the key cop popup, both buttons only hide the popup.
			this.pnlUsers_ModalPopupExtender.Hide();
		}

		protected void pnlUsersCancel_Click(object sender, EventArgs e)
		{
			this.pnlUsers_ModalPopupExtender.Hide();
		}

		protected void btnEditUserList_Click(object sender, EventArgs e)
		{
			this.pnlUsers_ModalPopupExtender.Show();
		}

		#endregion

	} 
}
