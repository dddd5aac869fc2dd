/*
 * Web Forms page for listing, viewing, adding, editing and deleting alert rows through two
 * SqlDataSources, a GridView for the list and a FormView for a single alert. Which of the two is
 * visible is the page's main state: EntityControl toolbar clicks switch between them, and
 * Page_LoadComplete then sets the toolbar mode from whatever is visible. The days an alert is
 * active are stored as one byte of KCEnums.ActiveDays flags. LoadActiveDays unpacks that byte into
 * seven checkboxes before rendering, and SetActiveDays packs them back while the SqlDataSource
 * inserts or updates. InitializeCulture applies session cultures first, and Page_Load takes the
 * database and role from a master page that must implement IKCMasterPage.
 */
namespace NorneRia
{
	using NorneRia.Classes;
	using NLog;
	using System;
	using System.Collections.Generic;
	using System.Data.Linq;
	using System.Linq;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public class ConfigAlerts : System.Web.UI.Page
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// These four fields are filled in Page_Load from the master page; Page_LoadComplete and
		/// SetActiveDays read them later in the same request, so they are only valid after Load.
		/// </summary>
		private KCDataDataContext KCDB;
		private DBSettings dbSettings;
		private User currentUser;
		private Role currentRole;

		protected Label resDeleteAlert;
		protected UpdatePanel UpdatePanel1;
		protected SqlDataSource dsAllAlerts;
		protected SqlDataSource dsSingleAlert;
		protected GridView grdAlerts;
		protected FormView fvwAlert;
		protected NorneRia.Controls.EntityControl EntityControl;

		protected void Page_Load(object sender, EventArgs e)
		{
			IKCMasterPage master = (IKCMasterPage)this.Page.Master;
			KCDB = master.Database;
			dbSettings = master.DatabaseSettings;
			currentUser = master.CurrentUser;
			currentRole = master.CurrentUserRole;

			WebHelpers.HasPermission(KCDB, currentRole, RolePermission.CanEditAlerts);
		}

		/// <summary>
		/// This runs after postback event handlers have changed visibility and FormView mode, so
		/// the toolbar reflects the final state: List while the grid shows, otherwise ReadOnly or
		/// EditInsert depending on the FormView mode.
		/// </summary>
		protected void Page_LoadComplete(object sender, EventArgs e)
		{
			if (this.grdAlerts.Visible)
			{
				this.EntityControl.ControlMode = NorneRia.Controls.EntityControlMode.List;
			}
			else
			{
				if (this.fvwAlert.CurrentMode == FormViewMode.ReadOnly)
				{
					this.EntityControl.ControlMode = NorneRia.Controls.EntityControlMode.ReadOnly;
				}
				else
				{
					this.EntityControl.ControlMode = NorneRia.Controls.EntityControlMode.EditInsert;
				}
			}

			// Editing is gated by the alert-specific role flag, while deleting uses the role's
			// general delete flag.
			this.EntityControl.CanEdit = currentRole.CanEditAlerts;
			this.EntityControl.CanDelete = currentRole.CanDelete;
		}

		/// <summary>
		/// Checkboxes are filled at PreRenderComplete because the FormView binds its data during
		/// PreRender, so the hidden field only holds the stored value after that.
		/// </summary>
		protected void Page_PreRenderComplete(object sender, EventArgs e)
		{
			LoadActiveDays();
		}

		private void LoadActiveDays()
		{
			// A hidden FormView or Insert mode has no stored record to show, so nothing is filled.
			if (!this.fvwAlert.Visible)
			{
				return;
			}
			if (this.fvwAlert.CurrentMode == FormViewMode.Insert)
			{
				return;
			}

			// The middle part of every control id differs between the ReadOnly and Edit templates,
			// and this picks the one matching the current mode.
			string fvType = EncodedStringTable.GetEntry(24722);
			if (this.fvwAlert.CurrentMode == FormViewMode.Edit)
			{
				fvType = EncodedStringTable.GetEntry(24727);
			}

			// The id is a prefix, the mode part and a suffix. A template without this hidden field
			// returns null and leaves the checkboxes untouched.
			HiddenField hiddenFieldActiveDays = (HiddenField)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24728) + fvType + EncodedStringTable.GetEntry(24732), 0);
			if (hiddenFieldActiveDays == null)
				return;

			// The seven ids differ only in their final part. chk0 maps to Sunday and chk6 to
			// Saturday, the same order that SetActiveDays uses.
			CheckBox chk0 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(24719), 0);
			CheckBox chk1 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25466), 0);
			CheckBox chk2 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25441), 0);
			CheckBox chk3 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25453), 0);
			CheckBox chk4 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25439), 0);
			CheckBox chk5 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25416), 0);
			CheckBox chk6 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25399), 0);

			KCEnums.ActiveDays activeDays = KCEnums.ActiveDays.None;
			// An empty value leaves None, so every box is unchecked. Enum.Parse accepts a number
			// or comma-separated flag names and throws on anything else.
			if (hiddenFieldActiveDays.Value.Length > 0)
			{
				activeDays = (KCEnums.ActiveDays)Enum.Parse(typeof(KCEnums.ActiveDays), hiddenFieldActiveDays.Value);
			}
			chk0.Checked = activeDays.HasFlag(KCEnums.ActiveDays.Sunday);
			chk1.Checked = activeDays.HasFlag(KCEnums.ActiveDays.Monday);
			chk2.Checked = activeDays.HasFlag(KCEnums.ActiveDays.Tuesday);
			chk3.Checked = activeDays.HasFlag(KCEnums.ActiveDays.Wednesday);
			chk4.Checked = activeDays.HasFlag(KCEnums.ActiveDays.Thursday);
			chk5.Checked = activeDays.HasFlag(KCEnums.ActiveDays.Friday);
			chk6.Checked = activeDays.HasFlag(KCEnums.ActiveDays.Saturday);
		}

		protected void dsSingleAlert_Inserted(object sender, SqlDataSourceStatusEventArgs e)
		{
			// Rebinding makes the list include the row that was just inserted.
			this.grdAlerts.DataBind();
		}

		protected void fvwAlert_ItemDeleted(object sender, FormViewDeletedEventArgs e)
		{
			// Rebinding removes the deleted row from the list.
			this.grdAlerts.DataBind();
		}

		/// <summary>
		/// Selecting a row in the list hides the grid and opens that alert read-only.
		/// </summary>
		protected void grdAlerts_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.grdAlerts.Visible = false;
			this.fvwAlert.Visible = true;
			this.fvwAlert.ChangeMode(FormViewMode.ReadOnly);
		}

		protected void dsSingleAlert_Inserting(object sender, SqlDataSourceCommandEventArgs e)
		{
			// Insert uses its own mode part in the control ids, unlike the ReadOnly and Edit parts
			// used in LoadActiveDays.
			string fvType = EncodedStringTable.GetEntry(25376);
			SetActiveDays(fvType, e);
		}

		protected void dsSingleAlert_Updating(object sender, SqlDataSourceCommandEventArgs e)
		{
			// This is the same Edit part that LoadActiveDays uses, so saving reads the same
			// checkboxes that were filled before render.
			string fvType = EncodedStringTable.GetEntry(24727);
			SetActiveDays(fvType, e);
		}

		/// <summary>
		/// Runs inside the SqlDataSource Inserting and Updating events, so the values written here
		/// go straight into the SQL command parameters. For example, checking only chk0 and chk6
		/// stores Sunday|Saturday as one byte.
		/// </summary>
		private void SetActiveDays(string fvType, SqlDataSourceCommandEventArgs e)
		{
			CheckBox chk0 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(24719), 0);
			CheckBox chk1 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25466), 0);
			CheckBox chk2 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25441), 0);
			CheckBox chk3 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25453), 0);
			CheckBox chk4 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25439), 0);
			CheckBox chk5 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25416), 0);
			CheckBox chk6 = (CheckBox)WebHelpers.FindControlById(this.fvwAlert, EncodedStringTable.GetEntry(24715) + fvType + EncodedStringTable.GetEntry(25399), 0);

			KCEnums.ActiveDays activeDays = KCEnums.ActiveDays.None;

			if (chk0.Checked)
				activeDays |= KCEnums.ActiveDays.Sunday;
			if (chk1.Checked)
				activeDays |= KCEnums.ActiveDays.Monday;
			if (chk2.Checked)
				activeDays |= KCEnums.ActiveDays.Tuesday;
			if (chk3.Checked)
				activeDays |= KCEnums.ActiveDays.Wednesday;
			if (chk4.Checked)
				activeDays |= KCEnums.ActiveDays.Thursday;
			if (chk5.Checked)
				activeDays |= KCEnums.ActiveDays.Friday;
			if (chk6.Checked)
				activeDays |= KCEnums.ActiveDays.Saturday;

			// The cast to byte keeps only the low eight bits, which holds all seven day flags.
			e.Command.Parameters[EncodedStringTable.GetEntry(25380)].Value = (byte)activeDays;

			// A null parameter value is replaced with an empty string before the command runs.
			if (e.Command.Parameters[EncodedStringTable.GetEntry(25360)].Value == null)
			{
				e.Command.Parameters[EncodedStringTable.GetEntry(25360)].Value = "";
			}

			// An order that is missing or equals this table entry gets a new value: the current
			// maximum plus one, so orders 1 and 4 give 5.
			if (e.Command.Parameters[EncodedStringTable.GetEntry(25370)].Value == null || e.Command.Parameters[EncodedStringTable.GetEntry(25370)].Value.ToString() == EncodedStringTable.GetEntry(24870))
			{
				int val = 0;
				try
				{
					// Get next possible value
					val = (from t in KCDB.AlertFilters select t.Order).Max() + 1;
				}
				catch (Exception)
				{
					// ignored exception as the first attempt to get max will fail on an empty table.
				}
				// If the Max query threw, which it does on an empty table, val stays 0 and the
				// first alert gets order 0.
				e.Command.Parameters[EncodedStringTable.GetEntry(25370)].Value = val;
			}
		}

		/// <summary>
		/// Maps each toolbar action onto grid and FormView visibility and mode. Page_LoadComplete
		/// then derives the toolbar mode from the result.
		/// </summary>
		protected void EntityControl_Clicked(object sender, NorneRia.Controls.EntityClickEventArgs e)
		{
			switch (e.Action)
			{
			case NorneRia.Controls.EntityAction.List:
				this.grdAlerts.Visible = true;
				this.fvwAlert.Visible = false;
				// Clearing the selection means returning to the list shows no highlighted row.
				this.grdAlerts.SelectedIndex = -1;
				this.grdAlerts.DataBind();
				break;
			case NorneRia.Controls.EntityAction.Add:
				this.grdAlerts.Visible = false;
				this.fvwAlert.Visible = true;
				this.fvwAlert.ChangeMode(FormViewMode.Insert);
				break;
			case NorneRia.Controls.EntityAction.Delete:
				// Delete only acts when a single alert is open, but it always returns to the list.
				if (this.fvwAlert.Visible == true)
				{
					this.fvwAlert.DeleteItem();
				}
				this.grdAlerts.Visible = true;
				this.fvwAlert.Visible = false;
				break;
			case NorneRia.Controls.EntityAction.Edit:
				// Editing can only start from read-only view, so Edit is ignored in list or insert
				// mode.
				if (this.fvwAlert.Visible == true && this.fvwAlert.CurrentMode == FormViewMode.ReadOnly)
				{
					this.fvwAlert.ChangeMode(FormViewMode.Edit);
				}
				break;
			case NorneRia.Controls.EntityAction.Undo:
				if (this.fvwAlert.Visible == true)
				{
					if (this.fvwAlert.CurrentMode == FormViewMode.Edit)
					{
						this.fvwAlert.ChangeMode(FormViewMode.ReadOnly);
					}
					else if (this.fvwAlert.CurrentMode == FormViewMode.Insert)
					{
						this.fvwAlert.Visible = false;
						this.grdAlerts.Visible = true;
					}
				}
				break;
			case NorneRia.Controls.EntityAction.Save:
				if (this.fvwAlert.Visible == true)
				{
					if (this.fvwAlert.CurrentMode == FormViewMode.Edit)
					{
						// Passing false skips page validation. The update runs
						// dsSingleAlert_Updating, which fills the day and order parameters.
						this.fvwAlert.UpdateItem(false);
					}
					else if (this.fvwAlert.CurrentMode == FormViewMode.Insert)
					{
						// The insert fires dsSingleAlert_Inserting and then
						// dsSingleAlert_Inserted, which rebinds the grid that is shown next.
						this.fvwAlert.InsertItem(false);
						this.grdAlerts.Visible = true;
						this.fvwAlert.Visible = false;
					}
				}
				break;
			default:
				break;
			}
		}

		protected void grdAlerts_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			// Only data rows get the attribute, so header, footer and pager rows stay inert.
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				// The attribute holds a postback to the grid whose argument ends in the row index,
				// so clicking anywhere on a row posts back which row was hit.
				e.Row.Attributes[EncodedStringTable.GetEntry(25350)] = Page.ClientScript.GetPostBackClientHyperlink(this.grdAlerts, EncodedStringTable.GetEntry(25358) + e.Row.RowIndex);
			}
		}

		/// <summary>
		/// Used as a DataBinding handler for drop-down lists whose stored value may be missing from
		/// the bound items.
		/// </summary>
		protected void PreventErrorOnbinding(object sender, EventArgs e)
		{
			DropDownList ddl = (DropDownList)sender;

			// The handler detaches itself first, so the DataBind call below does not re-enter it.
			ddl.DataBinding -= PreventErrorOnbinding;
			// AppendDataBoundItems keeps existing and inserted items instead of clearing them when
			// data is bound.
			ddl.AppendDataBoundItems = true;

			try
			{
				ddl.DataBind();
			}
			catch (ArgumentOutOfRangeException)
			{
				// A DropDownList throws ArgumentOutOfRangeException when its selected value is not
				// among its items. This inserts a fallback item at the top and selects it instead.
				ListItem newItem = new ListItem(EncodedStringTable.GetEntry(25590), EncodedStringTable.GetEntry(25598));
				ddl.Items.Insert(0, newItem);
				ddl.SelectedValue = EncodedStringTable.GetEntry(25598);
			}
		}

		private void SetPageCulture()
		{
			// Set the culture
			string pageCulture = (string)Session[EncodedStringTable.GetEntry(25597)];
			// A missing or empty session value keeps the page's default culture.
			if (pageCulture != null)
			{
				if (pageCulture.Length > 0)
				{
					this.Page.Culture = pageCulture;
				}
			}

			// Set the UI culture
			string pageUICulture = (string)Session[EncodedStringTable.GetEntry(25579)];
			if (pageUICulture != null)
			{
				if (pageUICulture.Length > 0)
				{
					this.Page.UICulture = pageUICulture;
				}
			}
		}

		/// <summary>
		/// InitializeCulture runs before controls are created, so the session cultures apply to the
		/// whole request.
		/// </summary>
		protected override void InitializeCulture()
		{
			SetPageCulture();
		}
	}
}
