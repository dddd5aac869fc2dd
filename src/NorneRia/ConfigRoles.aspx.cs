using System;
using System.Collections.Generic;
using System.Linq;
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
	/// Code-behind class for ConfigRoles
	/// </summary>
	public partial class ConfigRoles : Page
	{
		static Logger log = LogManager.GetCurrentClassLogger();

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

			WebHelpers.HasPermission(kcdb, CurrentRole, RolePermission.CanEditRoles);
		} //Page_Load

		/// <summary>
		/// Called after the page has loaded
		/// </summary>
		protected void Page_LoadComplete(object sender, EventArgs e)
		{
			//Check to see if we have exactly one default role
			int cntDefaultRoles = kcdb.Roles.Count(r => r.IsDefaultRole == true);
			// The warning panel shows for anything but exactly one default role; the two labels
			// tell zero apart from more than one.
			pnlWarnings.Visible = (cntDefaultRoles != 1);
			lblNoDefaultRole.Visible = (cntDefaultRoles == 0);
			lblMultipleDefault.Visible = (cntDefaultRoles > 1);

			// Toolbar mode follows the visible view: grid gives list mode, a read-only form gives
			// read-only, otherwise edit/insert.
			if (grdRoles.Visible)
			{
				EntityControl.ControlMode = EntityControlMode.List;
			}
			else if (fvwRole.CurrentMode == FormViewMode.ReadOnly)
			{
				EntityControl.ControlMode = EntityControlMode.ReadOnly;
			}
			else
			{
				EntityControl.ControlMode = EntityControlMode.EditInsert;
			}

			EntityControl.CanEdit = CurrentRole.CanEditRoles;
			EntityControl.CanDelete = CurrentRole.CanDelete;
			// Delete is allowed only with the CanDelete right and while no user has the selected
			// role.
			if (grdRoles.SelectedValue != null)
			{
				// SelectedValue comes from the grid's data key and is assumed to be an integer
				// role id.
				int selectedID = int.Parse(grdRoles.SelectedValue.ToString());
				EntityControl.CanDelete = CurrentRole.CanDelete && kcdb.Users.Count(u => u.RoleID == selectedID) == 0;
			}

		} //Page_LoadComplete

		protected void grdRoles_SelectedIndexChanged(object sender, EventArgs e)
		{
			grdRoles.Visible = false;
			fvwRole.Visible = true;
			fvwRole.ChangeMode(FormViewMode.ReadOnly);
		}

		protected void grdRoles_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				// Each data row posts back the grid's Select command, which opens the role in the
				// form view.
				e.Row.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(grdRoles, "Select$" + e.Row.RowIndex);
			}
		} //grdRoles_RowDataBound

		/// <summary>
		/// A dialog has requested an update because after it completes the grid view
		/// should refresh itself
		/// </summary>
		protected void dsSingleRole_Updated(object sender, SqlDataSourceStatusEventArgs e)
		{
			grdRoles.DataBind();
		} //dsSingleRole_Updated

		/// <summary>
		/// A dialog has requested an update because after it completes the grid view
		/// should refresh itself
		/// </summary>
		protected void dsSingleRole_Inserted(object sender, SqlDataSourceStatusEventArgs e)
		{
			grdRoles.DataBind();
		} //dsSingleRole_Inserted

		protected void fvwRole_ItemDeleted(object sender, FormViewDeletedEventArgs e)
		{
			grdRoles.DataBind();
		} //fvwRole_ItemDeleted

		/// <summary>
		/// Handle events raised by the EntityControl
		/// </summary>
		protected void EntityControl_Clicked(object sender, EntityClickEventArgs e)
		{
			switch (e.Action)
			{
				case EntityAction.List:
					grdRoles.Visible = true;
					fvwRole.Visible = false;
					// Clearing the selection also drops the selection-based delete check in
					// Page_LoadComplete.
					grdRoles.SelectedIndex = -1;
					grdRoles.DataBind();
					break;
				case EntityAction.Add:
					grdRoles.Visible = false;
					fvwRole.Visible = true;
					fvwRole.ChangeMode(FormViewMode.Insert);
					break;
				case EntityAction.Delete:
					// Deleting needs the record open in the form view; from the grid the click
					// only resets to the list.
					if (fvwRole.Visible == true)
					{
						fvwRole.DeleteItem();
					}
					grdRoles.Visible = true;
					fvwRole.Visible = false;
					break;
				case EntityAction.Edit:
					if (fvwRole.Visible == true && fvwRole.CurrentMode == FormViewMode.ReadOnly)
					{
						fvwRole.ChangeMode(FormViewMode.Edit);
					}
					break;
				case EntityAction.Undo:
					if (fvwRole.Visible == true)
					{
						if (fvwRole.CurrentMode == FormViewMode.Edit)
						{
							fvwRole.ChangeMode(FormViewMode.ReadOnly);
						}
						else if (fvwRole.CurrentMode == FormViewMode.Insert)
						{
							grdRoles.Visible = true;
							fvwRole.Visible = false;
							break;
						}
					}
					break;

				case EntityAction.Save:
					//Action can be invoked when not in edit/new mode, so make sure we're in the correct mode
					if (fvwRole.Visible == true)
					{
						if (fvwRole.CurrentMode == FormViewMode.Edit)
						{
							fvwRole.UpdateItem(false);
						}
						else if (fvwRole.CurrentMode == FormViewMode.Insert)
						{
							// Saving a new role returns to the grid, while an update keeps the
							// form view open.
							fvwRole.InsertItem(false);
							grdRoles.Visible = true;
							fvwRole.Visible = false;
						}
					}
					break;
			}
		} //EntityControl_Clicked

        protected void fvwRole_DataBinding(object sender, EventArgs e)
        {
            
        }

		#region Methods

		/// <summary>
		/// Common method for handling locale preferences
		/// </summary>
		private void KCPage_OnInitialize()
		{
			// Culture and UI language come from the session; null or empty values keep the
			// defaults.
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
			KCPage_OnInitialize();
		} //InitializeCulture

		#endregion

	}
}
