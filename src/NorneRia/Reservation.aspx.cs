/*
 * Runs a one-day reservation scheduler page. On the first request it fills the conductor and user
 * filters and sets today's date. After each request's event handlers have run, Page_LoadComplete
 * builds the scheduler rows from the key chains bound to the chosen conductor and binds the
 * reservations that overlap the chosen day. Clicking a reservation loads it into a read-only
 * details popup and, through the same loader, into the edit popup; selecting an empty time range
 * prepares the edit popup for a new reservation, marked by edit ID -1. Save and delete check the
 * role's edit rights against the reservation's owner before submitting through the shared data
 * context.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using NorneRia.Classes;
using NLog;

namespace NorneRia
{
    public partial class Reservation : System.Web.UI.Page
    {
        /// <summary>
        /// Data context, settings, user and role come from the master page on every load, so the
        /// postback handlers below depend on Page_Load having run first.
        /// </summary>
        private KCDataDataContext _kcData;
        private DBSettings _dbSettings;
        private static Logger kLogger = LogManager.GetCurrentClassLogger();

        private User _User;
        private Role _Role;
        protected void Page_Load(object sender, EventArgs e)
        {
            IKCMasterPage ikcSite = (IKCMasterPage)Page.Master;

            _kcData = ikcSite.Database;
            _dbSettings = ikcSite.DatabaseSettings;

            _User = ikcSite.CurrentUser;
            _Role = ikcSite.CurrentUserRole;

            // The module is available when the trimmed, upper-cased license key equals this
            // literal or the license enables reservations; otherwise the request is redirected to
            // the start page.
            if (_dbSettings.LicenseKey.ToUpper().Trim().Equals("RSA_KEYS") || _dbSettings.License.AllowReservationModule)
            {
                WebHelpers.HasPermission(
                    _kcData, 
                    _Role, 
                    RolePermission.CanViewReservations);

                // Lists are built only on the first request, because the loaders re-select index 0
                // and would reset the user's filter choices on every postback.
                if (!Page.IsPostBack)
                {
                    loadConductors();
                    loadUsers();
                    loadShowingDay();
                }
            }
            else
            {
                HttpContext.Current.Response.Redirect("~/Default.aspx", true);

                HttpContext.Current.Response.End();
            }
        }

        /// <summary>
        /// Runs after the control event handlers, so the scheduler reflects any filter or data
        /// change those handlers made in the same request.
        /// </summary>
        protected void Page_LoadComplete(object sender, EventArgs e)
        {
            // False keeps rows that already exist; a change of conductor forces a rebuild through
            // cmbKeyConductor_SelectedIndexChanged instead.
            loadKeyCops(false);
            loadReservations();
        }

        private void loadConductors()
        {
            try
            {
                cmbKeyConductor.Items.Clear();
                cmbEditKeyConductor.Items.Clear();

                // Filter and edit lists get the same items in the same order, which lets
                // dpsReservations_TimeRangeSelected copy the filter's index straight into the edit
                // list.
                var keyConductors = _kcData.KeyConductors.Where(p => p.Enabled == true).OrderBy(p => p.Name);
                foreach (KeyConductor kc in keyConductors)
                {
                    cmbKeyConductor.Items.Add(new ListItem(kc.Name, kc.ID.ToString()));
                    cmbEditKeyConductor.Items.Add(new ListItem(kc.Name, kc.ID.ToString()));
                }

                if (cmbKeyConductor.Items.Count > 0)
                    cmbKeyConductor.SelectedIndex = 0;

                if (cmbEditKeyConductor.Items.Count <= 0)
                    return;

                cmbEditKeyConductor.SelectedIndex = 0;
            }
            catch (Exception)
            {
                // Any exception leaves both lists holding whatever was added before it.
                return;
            }
        }

        private void loadUsers()
        {
            try
            {
                cmbUser.Items.Clear();
                cmbEditUser.Items.Clear();

                // The extra "All Users" entry has value -1, which loadReservations reads as "no
                // user filter". It also shifts every cmbUser index one place above the matching
                // cmbEditUser index.
                if (_Role.CanViewAllReservations)
                    cmbUser.Items.Add(new ListItem(MultiLang.Localizer.ml_string(2350, "All Users"), "-1"));

                foreach (User u in _kcData.Users.Where(p => p.Enabled == true).OrderBy(p => p.Description))
                {
                    string visiblename = "";
                    if (u.UserID.HasValue)
                        visiblename = u.UserID.Value.ToString("0#") + " - ";
                    visiblename += u.Description;

                    // Without the view-all right, only the current user appears, so that user is
                    // the only possible filter and owner.
                    if (_Role.CanViewAllReservations || u.ID == _User.ID)
                    {
                        cmbUser.Items.Add(new ListItem(visiblename, u.ID.ToString()));
                        cmbEditUser.Items.Add(new ListItem(visiblename, u.ID.ToString()));
                    }
                }


                if (cmbUser.Items.Count > 0)
                    cmbUser.SelectedIndex = 0;

                if (cmbEditUser.Items.Count <= 0)
                    return;

                cmbEditUser.SelectedIndex = 0;
            }
            catch (Exception)
            {
                return;
            }
        }

        private void loadShowingDay()
        {
            // The format must match the "dd-MM-yyyy" pattern that loadReservations parses.
            txtDate.Text = DateTime.Now.ToString("dd-MM-yyyy");    
        }


        /// <summary>
        /// Forces the key-chain rows to be rebuilt for the newly chosen conductor before
        /// LoadComplete binds reservations.
        /// </summary>
        protected void cmbKeyConductor_SelectedIndexChanged(object sender, EventArgs e)
        {
            loadKeyCops(true);
        }

        protected void cmbUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        protected void txtDate_TextChanged(object sender, EventArgs e)
        {
        }

        private void loadReservations()
        {
            try
            {
                int conductorID = -1;
                int userID = -1;
                DateTime selectedDay = DateTime.Now;

                // The -1 defaults hold only when nothing is selected; a failed TryParse writes 0
                // instead.
                if (cmbKeyConductor.SelectedIndex >= 0)
                    int.TryParse(cmbKeyConductor.SelectedValue, out conductorID);

                if (cmbUser.SelectedIndex >= 0)
                    int.TryParse(cmbUser.SelectedValue, out userID);

                // A failed parse sets selectedDay to DateTime.MinValue, whose year 1 fails the
                // range check below.
                if (txtDate.Text.Length > 0)
                    DateTime.TryParseExact(txtDate.Text, "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out selectedDay);

                // Out-of-range or unparsable dates fall back to today, and the text box is
                // rewritten so that it shows the day actually displayed.
                if (selectedDay.Year < 2010 || selectedDay.Year > 2050)
                {
                    selectedDay = DateTime.Now;
                    txtDate.Text = selectedDay.ToString("dd-MM-yyyy");
                }

                // Drops the time of day, so dtDay is midnight and dtNextDay the following
                // midnight.
                DateTime dtDay = new DateTime(selectedDay.Year, selectedDay.Month, selectedDay.Day);
                DateTime dtNextDay = dtDay.AddDays(1);



                // A reservation matches if it starts in the day, ends in the day, or spans the
                // whole day. Example: 22:00 the evening before until 02:00 matches through the
                // EndTime clause. Both bounds are inclusive, so one starting exactly at the next
                // midnight is also listed.
                DataTable reservations = DataTableExtensions.ToDataTable((from item in _kcData.Reservations
                                    where item.KeyConductor_ID == conductorID && 
                                    (item.User_ID == userID || userID == -1) && 
                                       ((item.StartTime >= dtDay && item.StartTime <= dtNextDay) ||
                                       (item.EndTime >= dtDay && item.EndTime <= dtNextDay) || 
                                       (item.StartTime <= dtDay && item.EndTime >= dtNextDay))
                                    select item).ToList());

                this.dpsReservations.DataStartField = "StartTime";
                this.dpsReservations.DataEndField = "EndTime";
                this.dpsReservations.DataIdField = "ID";
                // The resource column holds the key chain ID, which matches the Resource values
                // built in loadKeyCops, so each reservation lands in its key chain's row.
                this.dpsReservations.DataResourceField = "KeyChain_ID";
                this.dpsReservations.DataTextField = "DisplayValue";

                // The scheduler shows one day starting at the selected midnight.
                this.dpsReservations.StartDate = dtDay;
                this.dpsReservations.Days = 1;

                this.dpsReservations.DataSource = reservations;
                this.dpsReservations.DataBind();
            }
            catch (Exception)
            {
                return;
            }
        }


        private void loadKeyCops(bool reload)
        {
            // Without reload, existing rows are kept and no query runs.
            if (!reload && dpsReservations.Resources.Count > 0)
                return;

            int conductorID = -1;
            // The rows belong to whichever conductor the filter has selected.
            int.TryParse(cmbKeyConductor.SelectedValue, out conductorID);

            dpsReservations.Resources.Clear();
            var keyCops = from b in _kcData.Bound_KeyConductor_KeyChains
                          join k in _kcData.KeyChains on b.KeyChain_ID equals k.ID
                          where b.KeyConductor_ID == conductorID
                          orderby b.Slot
                          select k;
            // Rows follow the binding's slot order; each is labelled "KeyLabel - Description" and
            // has the key chain ID as its value.
            foreach (KeyChain k in keyCops)
                dpsReservations.Resources.Add(new DayPilot.Web.Ui.Resource(k.KeyLabel + " - " + k.Description, k.ID.ToString()));
        }

        private void loadReservationDetails(int id)
        {
            // An unknown ID leaves both popups unchanged.
            NorneRia.Classes.Reservation r = _kcData.Reservations.Where(p => p.ID == id).FirstOrDefault();
            if (r == null)
                return;

            // The key-chain choices are copied from the scheduler rows, so they list the filter
            // conductor's key chains, not necessarily those of the reservation's conductor.
            loadKeyCops(false);
            cmbEditSolviRio.Items.Clear();
            foreach (DayPilot.Web.Ui.Resource res in dpsReservations.Resources)
                cmbEditSolviRio.Items.Add(new ListItem(res.Name, res.Value));
            cmbEditTimeStart.Items.Clear();
            cmbEditTimeEnd.Items.Clear();
            // Items 0 to 23 make each index equal to its hour, so an hour can be used directly as
            // SelectedIndex and a selected index as hours to add. Minutes are not kept.
            for (int i = 0; i < 24; i++)
            {
                cmbEditTimeStart.Items.Add(new ListItem(i.ToString(), i.ToString()));
                cmbEditTimeEnd.Items.Add(new ListItem(i.ToString(), i.ToString()));
            }

            // Both hidden fields get the ID, so btnDetailsEdit and the save/delete buttons know
            // which reservation is open.
            fldDetailsID.Value = r.ID.ToString();
            fldEditID.Value = r.ID.ToString();
            // An ID that is missing from a list gives FindByValue null, and IndexOf then returns
            // -1.
            cmbEditKeyConductor.SelectedIndex = cmbEditKeyConductor.Items.IndexOf(cmbEditKeyConductor.Items.FindByValue(r.KeyConductor_ID.ToString()));
            cmbEditUser.SelectedIndex = cmbEditUser.Items.IndexOf(cmbEditUser.Items.FindByValue(r.User_ID.ToString()));
            cmbEditSolviRio.SelectedIndex = cmbEditSolviRio.Items.IndexOf(cmbEditSolviRio.Items.FindByValue(r.KeyChain_ID.ToString()));
            txtEditDateStart.Text = r.StartTime.ToString("dd-MM-yyyy");
            txtEditDateEnd.Text = r.EndTime.ToString("dd-MM-yyyy");
            cmbEditTimeStart.SelectedIndex = r.StartTime.Hour;
            cmbEditTimeEnd.SelectedIndex = r.EndTime.Hour;
            txtEditRemarks.Text = r.Remarks;
            lblEditError.Visible = false;
            btnEditDelete.Visible = true;

            lblDetailsKeyConductor.Text = _kcData.KeyConductors.Where(p => p.ID == r.KeyConductor_ID).Select(p => p.Name).FirstOrDefault();
            lblDetailsUser.Text = _kcData.Users.Where(p => p.ID == r.User_ID).Select(p => p.Description).FirstOrDefault();
            lblDetailsSolviRio.Text = cmbEditSolviRio.SelectedIndex >= 0 ? cmbEditSolviRio.SelectedItem.Text : "";
            lblDetailsGroup.Text = string.Join(", ", (from b in _kcData.Bound_KeyChain_Groups
                                                      join g in _kcData.Groups on b.Group_ID equals g.ID
                                                      where b.KeyChain_ID == r.KeyChain_ID
                                                      select g.Name).ToArray());
            lblDetailsFrom.Text = r.StartTime.ToString("dd-MM-yyyy HH:mm");
            lblDetailsTo.Text = r.EndTime.ToString("dd-MM-yyyy HH:mm");
            // Ended if the end has passed, Running if only the start has passed, otherwise
            // Planned.
            lblDetailsStatus.Text = r.EndTime <= DateTime.Now ? "Ended" : (r.StartTime <= DateTime.Now ? "Running" : "Planned");
            lblDetailsRemarks.Text = r.Remarks;
        }

        protected void dpsReservations_EventClick(object sender, DayPilot.Web.Ui.Events.EventClickEventArgs e)
        {
            // The event ID is the reservation's ID column, set through DataIdField.
            loadReservationDetails(int.Parse(e.Id));

            pnlDetails_ModalPopupExtender.Show();
        }

        protected void btnDetailsOK_Click(object sender, EventArgs e)
        {
            pnlDetails_ModalPopupExtender.Hide();
        }

        protected void dpsReservations_TimeRangeSelected(object sender, DayPilot.Web.Ui.Events.TimeRangeSelectedEventArgs e)
        {
            try
            {
                // -1 matches no stored reservation, so btnEditSave_Click creates a new one.
                fldEditID.Value = "-1";
                cmbEditKeyConductor.SelectedIndex = cmbKeyConductor.SelectedIndex;
                // cmbUser carries the leading "All Users" entry when the role can view all, so its
                // index 3 corresponds to cmbEditUser index 2. Index 0 ("All Users") leaves the
                // edit user as it is.
                if (_Role.CanViewAllReservations && (cmbUser.SelectedIndex > 0 && cmbEditUser.Items.Count > 0))
                    cmbEditUser.SelectedIndex = cmbUser.SelectedIndex - 1;

                int solviRio = -1;
                // The selected row's value is a key chain ID; the matching item in the rebuilt
                // list is preselected.
                int.TryParse(e.Resource, out solviRio);
                
                loadKeyCops(true);
                cmbEditSolviRio.Items.Clear();
                foreach (DayPilot.Web.Ui.Resource res in dpsReservations.Resources)
                {
                    cmbEditSolviRio.Items.Add(new ListItem(res.Name, res.Value));
                    if (int.Parse(res.Value) == solviRio)
                        cmbEditSolviRio.Items[cmbEditSolviRio.Items.Count - 1].Selected = true;
                }

                cmbEditTimeStart.Items.Clear();
                cmbEditTimeEnd.Items.Clear();
                for (int i = 0; i < 24; i++)
                {
                    cmbEditTimeStart.Items.Add(new ListItem(i.ToString(), i.ToString()));
                    cmbEditTimeEnd.Items.Add(new ListItem(i.ToString(), i.ToString()));
                }

                txtEditDateStart.Text = e.Start.ToString("dd-MM-yyyy");
                txtEditDateEnd.Text = e.End.ToString("dd-MM-yyyy");
                // A range ending at the next midnight shows the next day's date with hour 0.
                cmbEditTimeStart.SelectedIndex = e.Start.Hour;
                cmbEditTimeEnd.SelectedIndex = e.End.Hour;

                txtEditRemarks.Text = "";

                // Delete is hidden because nothing is stored yet.
                btnEditDelete.Visible = false;

                pnlEdit_ModalPopupExtender.Show();
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected void btnDetailsEdit_Click(object sender, EventArgs e)
        {
            // Uses the ID that loadReservationDetails stored when the details popup was opened.
            int detailsID = int.Parse(fldDetailsID.Value);

            pnlDetails_ModalPopupExtender.Hide();

            loadReservationDetails(detailsID);

            pnlEdit_ModalPopupExtender.Show();
        }

        protected void btnEditSave_Click(object sender, EventArgs e)
        {
            try
            {

                // A role with neither edit right returns at once and leaves the popup open.
                if (!_Role.CanEditAllReservations)
                {
                    if (!_Role.CanEditOwnReservations)
                        return;
                }

                int id = -1;

                // An ID that cannot be parsed skips the save silently.
                if (int.TryParse(fldEditID.Value, out id))
                {
                    bool isNew = false;
                    NorneRia.Classes.Reservation _reservation = _kcData.Reservations.Where(p => p.ID == id).FirstOrDefault();
                    // Both the -1 marker and a reservation deleted meanwhile lead to creating a
                    // new record.
                    if (_reservation == null)
                    {
                        _reservation = new NorneRia.Classes.Reservation();
                        isNew = true;
                    }

                    int editUserID = int.Parse(cmbEditUser.SelectedValue);
                    // With only own-edit rights, both the existing owner and the chosen user must
                    // be the current user; otherwise nothing is saved.
                    if (!_Role.CanEditAllReservations)
                    {
                        if (!isNew && _reservation.User_ID != _User.ID)
                            return;

                        if (editUserID != _User.ID)
                            return;
                    }

                    _reservation.KeyConductor_ID = int.Parse(cmbEditKeyConductor.SelectedValue);
                    _reservation.KeyChain_ID = int.Parse(cmbEditSolviRio.SelectedValue);
                    _reservation.User_ID = editUserID;

                    DateTime resDateStart = DateTime.Now;
                    DateTime resDateEnd = DateTime.Now;

                    // A date that does not parse throws, and the catch below shows why.
                    resDateStart = DateTime.ParseExact(txtEditDateStart.Text, "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None);
                    resDateEnd = DateTime.ParseExact(txtEditDateEnd.Text, "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None);

                    // The hour comes from the selected index; for example, index 14 on the start
                    // date gives 14:00.
                    resDateStart = resDateStart.AddHours(cmbEditTimeStart.SelectedIndex);
                    resDateEnd = resDateEnd.AddHours(cmbEditTimeEnd.SelectedIndex);

                    _reservation.StartTime = resDateStart;
                    _reservation.EndTime = resDateEnd;
                    _reservation.Remarks = txtEditRemarks.Text;

                    // Start must be strictly earlier than end; equal or reversed times show the
                    // localized error and keep the popup open.
                    if (_reservation.StartTime < _reservation.EndTime)
                    {
                        // Only new records are inserted; an existing one was loaded by this
                        // context, so SubmitChanges writes the edits to it.
                        if (isNew)
                            _kcData.Reservations.InsertOnSubmit(_reservation);

                        _kcData.SubmitChanges();
                        pnlEdit_ModalPopupExtender.Hide();
                    }
                    else
                    {
                        lblEditError.Text = MultiLang.Localizer.ml_string(375, "von kann nicht nach bis sein oder gleich-zeitig sein");
                        lblEditError.Visible = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Parse failures and database errors are shown in the edit popup rather than
                // rethrown.
                lblEditError.Text = ex.Message;
                lblEditError.Visible = true;
            }

        }

        protected void btnEditCancel_Click(object sender, EventArgs e)
        {
            pnlEdit_ModalPopupExtender.Hide();
        }

        protected void btnEditDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // The same rights rule as saving applies, except that no chosen-user check is
                // needed.
                if (!_Role.CanEditAllReservations)
                {
                    if (!_Role.CanEditOwnReservations)
                        return;
                }

                int id = -1;
                if (int.TryParse(fldEditID.Value, out id))
                {
                    NorneRia.Classes.Reservation reservation = _kcData.Reservations.Where(p => p.ID == id).FirstOrDefault();
                    if (reservation != null)
                    {
                        if (!_Role.CanEditAllReservations && reservation.User_ID != _User.ID)
                            return;

                        _kcData.Reservations.DeleteOnSubmit(reservation);
                    }


                    // Runs even when the reservation was not found, in which case nothing is
                    // pending and the popup is simply closed.
                    _kcData.SubmitChanges();
                }

                pnlEdit_ModalPopupExtender.Hide();
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Opens the details popup with whatever it currently holds, without loading a reservation.
        /// </summary>
        protected void test1_Click(object sender, EventArgs e)
        {
            pnlDetails_ModalPopupExtender.Show();
        }

        protected void test2_Click(object sender, EventArgs e)
        {
            pnlDetails_ModalPopupExtender.Show();
        }



        /// <summary>
        /// ASP.NET calls this before the controls are created, so culture settings made here affect
        /// parsing and localized text for the whole request.
        /// </summary>
        protected override void InitializeCulture()
        {
            setLanguage();
        }

        private void setLanguage()
        {
            string pageLang = (string)Session["CurrentCulture"];
            string siteLang = (string)Session["CurrentUICulture"];

            // A missing or empty session value leaves the page's default culture in place.
            if (pageLang != null)
            {
                if (pageLang.Length > 0)
                    this.Page.Culture = pageLang;
            }

            if (siteLang != null)
            {
                if (siteLang.Length > 0)
                    this.Page.UICulture = siteLang;
            }
        }


    }
}
