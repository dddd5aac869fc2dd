/*
 * Lets a user list, view, add, edit and delete report schedules: a grid shows all schedules and a
 * form view shows one, and the EntityControl buttons switch between them and drive the form view's
 * insert, update and delete. Run days are stored as one byte of ActiveDays flags. Before an insert
 * or update, the seven day checkboxes are folded into the @RunDays parameter. Late in each
 * request, the stored value in a hidden field is spread back onto the checkboxes. Page_Load takes
 * the database, user and role from the master page, which must implement IKCMasterPage.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using NLog;
using NorneRia.Classes;
using NorneRia.Controls;

namespace NorneRia
{
	/// <summary>
	/// Code-behind class for ConfigReportSchedule
	/// </summary>
	public partial class ConfigReportSchedule : Page
	{
		static Logger log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// These are filled from the master page in Page_Load on every request, because the page
		/// object is rebuilt for each request.
		/// </summary>
		KCDataDataContext kcdb;
		DBSettings dbSettings;
		User CurrentUser;
		Role CurrentRole;

		/// <summary>
		/// Called when the server receives a request for the page
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			IKCMasterPage master = (IKCMasterPage)Page.Master;
			kcdb = master.Database;
			dbSettings = master.DatabaseSettings;
			CurrentUser = master.CurrentUser;
			CurrentRole = master.CurrentUserRole;

			WebHelpers.HasPermission(kcdb, CurrentRole, RolePermission.CanEditReports);
		} //Page_Load

		/// <summary>
		/// Called after the page has loaded
		/// </summary>
		protected void Page_LoadComplete(object sender, EventArgs e)
		{
			// This runs after postback events have changed which view is visible, so the toolbar
			// matches the new state; both Edit and Insert map to EditInsert.
			if (grdSchedule.Visible)
			{
				EntityControl.ControlMode = EntityControlMode.List;
			}
			else if (fvwSchedule.CurrentMode == FormViewMode.ReadOnly)
			{
				EntityControl.ControlMode = EntityControlMode.ReadOnly;
			}
			else
			{
				EntityControl.ControlMode = EntityControlMode.EditInsert;
			}

			// Editing needs the report right, while deleting uses the general CanDelete right.
			EntityControl.CanEdit = CurrentRole.CanEditReports;
			EntityControl.CanDelete = CurrentRole.CanDelete;
		} //Page_LoadComplete

		/// <summary>
		/// This runs after the form view has bound its record, so the hidden field already holds
		/// the stored run days when the checkboxes are set from it.
		/// </summary>
		protected void Page_PreRenderComplete(object sender, EventArgs e)
		{
			LoadDayOfWeekCheckboxes();
		}


		/// <summary>
		/// A dialog has requested an update because after it completes the grid view
		/// should refresh itself
		/// </summary>
		protected void dsSingleSchedule_Updated(object sender, SqlDataSourceStatusEventArgs e)
		{
			// The grid is rebound so it shows the saved change the next time it is made visible.
			grdSchedule.DataBind();
		} //dsSingleSchedule_Updated

		/// <summary>
		/// A dialog has requested an update because after it completes the grid view
		/// should refresh itself
		/// </summary>
		protected void dsSingleSchedule_Inserted(object sender, SqlDataSourceStatusEventArgs e)
		{
			grdSchedule.DataBind();
		} //dsSingleSchedule_Inserted

		protected void fvwSchedule_ItemDeleted(object sender, FormViewDeletedEventArgs e)
		{
			grdSchedule.DataBind();
		} //fvwSchedule_ItemDeleted

		protected void grdSchedule_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selecting a row replaces the grid with that record in read-only mode.
			grdSchedule.Visible = false;
			fvwSchedule.Visible = true;
			fvwSchedule.ChangeMode(FormViewMode.ReadOnly);
		}

		protected void dsSingleSchedule_Inserting(object sender, SqlDataSourceCommandEventArgs e)
		{
			// The prefix must match the checkbox IDs in the form view's insert template, just as
			// "EditReportSchedule" matches the edit template.
			string controlName = "InsertReportSchedule";
			EncodeRunDays(controlName, e);
		}

		protected void dsSingleSchedule_Updating(object sender, SqlDataSourceCommandEventArgs e)
		{
			string controlName = "EditReportSchedule";
			EncodeRunDays(controlName, e);
		}

		private void EncodeRunDays(string controlName, SqlDataSourceCommandEventArgs e)
		{
			// Each checked box ORs in its flag. For example, with Monday and Friday checked, days
			// becomes Monday|Friday; with none checked it stays None.
			KCEnums.ActiveDays days = KCEnums.ActiveDays.None;
			CheckBox sunCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysSun", 0);
			CheckBox monCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysMon", 0);
			CheckBox tueCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysTue", 0);
			CheckBox wedCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysWed", 0);
			CheckBox thuCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysThu", 0);
			CheckBox friCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysFri", 0);
			CheckBox satCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysSat", 0);

			if (sunCheckBox.Checked)
				days = days | KCEnums.ActiveDays.Sunday;
			if (monCheckBox.Checked)
				days = days | KCEnums.ActiveDays.Monday;
			if (tueCheckBox.Checked)
				days = days | KCEnums.ActiveDays.Tuesday;
			if (wedCheckBox.Checked)
				days = days | KCEnums.ActiveDays.Wednesday;
			if (thuCheckBox.Checked)
				days = days | KCEnums.ActiveDays.Thursday;
			if (friCheckBox.Checked)
				days = days | KCEnums.ActiveDays.Friday;
			if (satCheckBox.Checked)
				days = days | KCEnums.ActiveDays.Saturday;

			// The flags are narrowed to a byte, so every ActiveDays value used here must fit in
			// eight bits.
			e.Command.Parameters["@RunDays"].Value = (byte)days;
		}

		private void LoadDayOfWeekCheckboxes()
		{
			// When the grid is showing there is nothing to fill, and in Insert mode there is no
			// stored record, so the checkboxes keep whatever the user set.
			if (!fvwSchedule.Visible || fvwSchedule.CurrentMode == FormViewMode.Insert)
			{
				return;
			}

			// Any mode other than Edit reaching this line is ReadOnly, which uses the view
			// template's IDs.
			string controlName = (fvwSchedule.CurrentMode == FormViewMode.Edit) ? "EditReportSchedule" : "ViewReportSchedule";
			HiddenField hdnRunDays = (HiddenField)WebHelpers.FindControlById(fvwSchedule, "hdn" + controlName + "RunDays", 0);
			if (hdnRunDays == null)
				return;
				
			CheckBox sunCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysSun", 0);
			CheckBox monCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysMon", 0);
			CheckBox tueCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysTue", 0);
			CheckBox wedCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysWed", 0);
			CheckBox thuCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysThu", 0);
			CheckBox friCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysFri", 0);
			CheckBox satCheckBox = (CheckBox)WebHelpers.FindControlById(fvwSchedule, controlName + "RunDaysSat", 0);

			KCEnums.ActiveDays days = KCEnums.ActiveDays.None;
			// An empty value means no run days. Enum.Parse accepts the numeric text written by
			// EncodeRunDays as well as comma-separated flag names.
			if (hdnRunDays.Value.Length > 0)
			{
				days = (KCEnums.ActiveDays)Enum.Parse(typeof(KCEnums.ActiveDays), hdnRunDays.Value);
			}

			// HasFlag tests each bit separately, so Monday|Friday checks only those two boxes.
			sunCheckBox.Checked = days.HasFlag(KCEnums.ActiveDays.Sunday);
			monCheckBox.Checked = days.HasFlag(KCEnums.ActiveDays.Monday);
			tueCheckBox.Checked = days.HasFlag(KCEnums.ActiveDays.Tuesday);
			wedCheckBox.Checked = days.HasFlag(KCEnums.ActiveDays.Wednesday);
			thuCheckBox.Checked = days.HasFlag(KCEnums.ActiveDays.Thursday);
			friCheckBox.Checked = days.HasFlag(KCEnums.ActiveDays.Friday);
			satCheckBox.Checked = days.HasFlag(KCEnums.ActiveDays.Saturday);
		}

		protected void EntityControl_Clicked(object sender, EntityClickEventArgs e)
		{
			switch (e.Action)
			{
				case EntityAction.List:
					grdSchedule.Visible = true;
					fvwSchedule.Visible = false;
					// The selection is cleared so no row stays marked when the list returns.
					grdSchedule.SelectedIndex = -1;
					grdSchedule.DataBind();
					break;
				case EntityAction.Add:
					grdSchedule.Visible = false;
					fvwSchedule.Visible = true;
					fvwSchedule.ChangeMode(FormViewMode.Insert);
					break;
				case EntityAction.Delete:
					// The delete runs only when a record is shown, but the page returns to the
					// grid either way.
					if (fvwSchedule.Visible == true)
					{
						fvwSchedule.DeleteItem();
					}
					grdSchedule.Visible = true;
					fvwSchedule.Visible = false;
					break;
				case EntityAction.Edit:
					if (fvwSchedule.Visible == true && fvwSchedule.CurrentMode == FormViewMode.ReadOnly)
					{
						fvwSchedule.ChangeMode(FormViewMode.Edit);
					}
					break;
				case EntityAction.Undo:
					if (fvwSchedule.Visible == true)
					{
						// Undo in Edit mode returns to the read-only record. Undo in Insert mode
						// discards the new record and goes back to the grid.
						if (fvwSchedule.CurrentMode == FormViewMode.Edit)
						{
							fvwSchedule.ChangeMode(FormViewMode.ReadOnly);
						}
						else if (fvwSchedule.CurrentMode == FormViewMode.Insert)
						{
							grdSchedule.Visible = true;
							fvwSchedule.Visible = false;
							break;
						}
					}
					break;

				case EntityAction.Save:
					//Action can be invoked when not in edit/new mode, so make sure we're in the correct mode
					if (fvwSchedule.Visible == true)
					{
						if (fvwSchedule.CurrentMode == FormViewMode.Edit)
						{
							// Passing false skips page validation. After an update the form stays
							// on the record, while an insert returns to the list.
							fvwSchedule.UpdateItem(false);
						}
						else if (fvwSchedule.CurrentMode == FormViewMode.Insert)
						{
							fvwSchedule.InsertItem(false);
							grdSchedule.Visible = true;
							fvwSchedule.Visible = false;
						}
					}
					break;
			}
		} //EntityControl_Clicked


		protected void grdSchedule_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				// Clicking anywhere on a data row posts back the grid's "Select$index" command,
				// which raises grdSchedule_SelectedIndexChanged for that row.
				e.Row.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(grdSchedule, "Select$" + e.Row.RowIndex);
			}
		} //grdSchedule_RowDataBound

		#region Methods

		/// <summary>
		/// Common method for handling locale preferences
		/// </summary>
		private void KCPage_OnInitialize()
		{
			// The culture settings come from session; a missing or empty value leaves the page's
			// default culture in place.
			string culture = (string)Session["ApplicationCulture"];

			if (culture != null)
			{
				if (culture.Length > 0)
				{
					this.Page.Culture = culture;
				}
			}

			string lang = (string)Session["ApplicationLanguage"];
			if (lang != null)
			{
				if (lang.Length > 0)
				{
					this.Page.UICulture = lang;
				}
			}
		} //KCPage_OnInitialize

		/// <summary>
		/// Code which must run before any other code on the page.
		/// </summary>
		protected override void InitializeCulture()
		{
			// ASP.NET calls InitializeCulture early in the page lifecycle, so the session culture
			// is already set when controls format their text.
			KCPage_OnInitialize();
		} //InitializeCulture

		#endregion


	}
}
