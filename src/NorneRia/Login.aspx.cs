/*
 * Code-behind for the login page: it signs users in, shows the signed-in user's profile and
 * credential forms, and signs users out. Page_Load pulls the database, settings, current user and
 * role from the master page, and the later handlers all read those fields. Login1_Authenticate
 * checks the enabled user's password against a lockout window and the password expiry. On success
 * it fills the login session, sets a remember-me cookie and can redirect to apply the user's
 * culture. InitializeCulture then reapplies that culture from session on each request. The
 * SqlDataSource updating handlers check or rewrite the submitted password and pin parameters
 * before the update runs.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using NLog;
using NorneRia.Classes;
using static NorneRia.Classes.KCEnums;

namespace NorneRia
{
    public partial class Login : System.Web.UI.Page
    {
        private static NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Filled from the master page on every Page_Load, so it is only usable after that point in
        /// the request.
        /// </summary>
        private KCDataDataContext db;
        private DBSettings dbSettings;
        /// <summary>
        /// Replaced in Login1_Authenticate after a successful sign-in, so PreRenderComplete in the
        /// same request sees the new user and role.
        /// </summary>
        private User user;
        private Role role;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The cast throws if the master page does not implement IKCMasterPage; every handler
            // here depends on the fields set below.
            var master = (IKCMasterPage)Page.Master;
            db = master.Database;
            dbSettings = master.DatabaseSettings;

            user = master.CurrentUser;
            role = master.CurrentUserRole;

            lblLoginName.Text = user.Username;
            // An ID above zero means someone is signed in, and the login panel is shown only when
            // they are not.
            pnlLoggedIn.Visible = user.ID > 0;
            pnlLogin.Visible = !pnlLoggedIn.Visible;

            if (pnlLogin.Visible)
            {
                // ToUpper makes the match case-insensitive, so "demo" or "Demo" also shows the
                // demo accounts panel.
                if (dbSettings.LicenseKey.ToUpper().Equals("DEMO"))
                    pnlDemoAccounts.Visible = true;

                Login1.Focus();
            }
            // The hidden field carries the complexity regex to the rendered page; an unset setting
            // comes back as an empty value and is replaced below.
            hdnPasswordComplexity.Value = dbSettings.Get("USER_COMPLEXITY_REGEX");

            // use default if not set
            if (hdnPasswordComplexity.Value.Length == 0)
                hdnPasswordComplexity.Value = @"(?=^.{8,50}$)(?=.*?[A-Z])(?=(.*[a-z]){1,})(?=(.*[\d]){1,})(?=(.*[\W]){1,})(?!.*\s).*$";
        }

        protected void Page_LoadComplete(object sender, EventArgs e)
        {

        }

        protected void Page_PreRenderComplete(object sender, EventArgs e)
        {
            // Blanks the current-password box so the value typed on postback is not rendered back
            // into the form.
            ClearCurrentPassword();

            if (role.CanViewOwnProfile)
            {
                // simple values (i.e. profile)
                mvAccount.SetActiveView(vwAccount);
                // Hiding the buttons only removes the UI; fvwAccount_ModeChanging still rejects a
                // switch to edit mode on the server.
                if (role.CanEditOwnProfile == false)
                {
                    var panel = (Panel)WebHelpers.FindControlById(fvwAccount, "pnlButtons", 0);
                    if (panel != null)
                        panel.Visible = false;
                }

                // login credentials
                if(role.CanEditOwnCredentials == false)
                {
                    Panel panel = (Panel)WebHelpers.FindControlById(fvwAccount, "pnlPassword", 0);
                    if (panel != null)
                        panel.Visible = false;
                }
            }
            else
                mvAccount.SetActiveView(vwSimple);            
        }

        /// <summary>
        /// Only edit mode renders CurrentPasswordTextBox, so in any other mode the lookup is
        /// skipped.
        /// </summary>
        private void ClearCurrentPassword()
        {
            if(fvwPassword.CurrentMode == FormViewMode.Edit)
            {
                var txt = (TextBox)WebHelpers.FindControlById(fvwPassword, "CurrentPasswordTextBox", 0);
                if (txt != null)
                    txt.Text = "";
            }
        }

        protected void Login1_Authenticate(object sender, AuthenticateEventArgs e)
        {
            try
            {
                var session = LoginSession.Current;
                // Disabled users are not matched, so they take the same path as an unknown
                // username.
                var userRecord = db.Users.Where(r => r.Username == Login1.UserName && r.Enabled == true).FirstOrDefault();
                if(userRecord == null)
                {
                    session.Reset();
                    e.Authenticated = false;
                    // Failed attempts are logged with user ID 0, with the client IP appended to
                    // the name.
                    EventService.LogLogin(db, Login1.UserName + " - " + WebHelpers.GetClientIpAddress(), 0, 0, false);
                }
                else
                {
                    // enforce lockout
                    if (userRecord.LoginErrorCount == null)
                        userRecord.LoginErrorCount = 0; 
                    int lockoutSeconds = 900;   // lockout for 15 minutes after 5 failed attempts
                    bool successValidLogin = PasswordHasher.VerifyPassword(userRecord.Password, Login1.Password);
                    // The account stays locked while at least 5 errors are recorded and the last
                    // one is under 900 seconds old. Example: 5 errors with the last one at 10:00
                    // blocks logins until 10:15, even with the right password.
                    if(userRecord.LoginErrorCount >= 5 && userRecord.LoginErrorOn != null && userRecord.LoginErrorOn.Value.AddSeconds(lockoutSeconds) > DateTime.Now)
                    {
                        session.Reset();
                        e.Authenticated = false;
                        EventService.LogLogin(db, Login1.UserName + " - " + WebHelpers.GetClientIpAddress(), 0, 0, false);
                        log.Warn("Locked user {0} has tried to login", Login1.UserName);
                    }
                    else 
                    {
                        // check password
                        if (successValidLogin == false)
                        {
                            // The counter wraps to 1 once it passes 5. Example: a failure after an
                            // expired lockout at count 5 gives 6, which resets to 1, so the next
                            // lockout again needs five failures.
                            userRecord.LoginErrorCount = userRecord.LoginErrorCount + 1;
                            if (userRecord.LoginErrorCount > 5)
                                userRecord.LoginErrorCount = 1;
                            userRecord.LoginErrorOn = DateTime.Now;
                            db.SubmitChanges();
                            session.Reset();
                            e.Authenticated = false;
                            EventService.LogLogin(db, Login1.UserName, 0, 0, false);
                        }
                        else // all steps finished and we have a valid login
                        {
                            // check if password has expired
                            if (userRecord.PasswordExpiresOn != null && userRecord.PasswordExpiresOn < DateTime.Now)
                            {
                                session.Reset();
                                e.Authenticated = false;
                                EventService.LogLogin(db, Login1.UserName + " - " + WebHelpers.GetClientIpAddress(), 0, 0, false);
                                log.Warn("User {0} has a password that has expired, please change", Login1.UserName);
                            }
                            else
                            { 
                                // Clearing both fields on success resets the lockout state.
                                userRecord.LoginErrorCount = null;
                                userRecord.LoginErrorOn = null;
                                db.SubmitChanges();

                                session.UserId = userRecord.ID;
                                session.Description = userRecord.Username;
                                user = userRecord;
                                // The role is reloaded so PreRenderComplete in this same request
                                // picks the account views for the new user.
                                role = db.Roles.Where(r => r.ID == userRecord.RoleID).FirstOrDefault();
                                e.Authenticated = true;
                                EventService.LogLogin(db, Login1.UserName, userRecord.ID, 0, true);
                            }
                        }
                    }
                }

                // Set or update the users remember me cookie
                if (e.Authenticated)
                {
                    // The cookie value is the user ID, the marker "|P:" and the plain password,
                    // encrypted as one string. It lasts one day.
                    if (Login1.RememberMeSet)
                    {
                        HttpCookie cookie = new HttpCookie("UserCookie");
                        cookie.Value = AesCrypto.EncryptString(string.Concat(session.UserId, "|P:", Login1.Password));       // never save this unencrypted; it will be overwritten on password change event with encrypted version
                        cookie.Expires = DateTime.Now.AddDays(1);
                        cookie.HttpOnly = true;
                        cookie.Secure = Request.IsSecureConnection;
                        Response.Cookies.Add(cookie);
                    }
                    else if (Request.Cookies["UserCookie"] != null)    // update the cookie if it already exist; this will replace an existing value if it exists
                    {
                        HttpCookie cookie = new HttpCookie("UserCookie");
                        cookie.Value = AesCrypto.EncryptString(string.Concat(session.UserId, "|P:", Login1.Password));       // never save this unencrypted; it will be overwritten on password change event with encrypted version
                        cookie.HttpOnly = true;
                        cookie.Secure = Request.IsSecureConnection;
                        Response.Cookies.Add(cookie);
                    }
                }

                // Select the language for this user
                if (e.Authenticated && userRecord.Language != null)
                {
                    if (userRecord.Language.Length > 0)
                    {
                        // Any failure here, such as an unknown culture name, is caught by the
                        // catch below and leaves e.Authenticated as already set.
                        SetUserCulture(userRecord.Language);
                    }
                }

            }
            catch (Exception ex)
            {
                // Only log it. We don't want to return a completely unfriendly error page
                log.Error(ex, "Login1_Authenticate");
            }
        }

        /// <summary>
        /// Sets the users culture/UI culture if login is successful
        /// </summary>
        /// <param name="Language">Culture name to select and set properties for</param>
        private void SetUserCulture(string Language)
        {
            // GetCultureInfo throws for a name it does not know; the caller's catch handles that.
            System.Globalization.CultureInfo requestedCulture = System.Globalization.CultureInfo.GetCultureInfo(Language);
            CultureInfo specificCulture = null;

            // A neutral name (language only) is mapped to the first specific culture whose direct
            // parent it is, and CreateSpecificCulture is the fallback when none matches.
            if(requestedCulture.IsNeutralCulture)
            {
                // find the appropriate specific culture
                CultureInfo[] specificCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                foreach (CultureInfo cl in specificCultures)
                {
                    if(cl.Parent.Name == requestedCulture.Name)
                    {
                        specificCulture = cl;
                        break;
                    }
                }
                // no specific culture has this one as its direct parent
                if (specificCulture == null)
                    specificCulture = CultureInfo.CreateSpecificCulture(requestedCulture.Name);
            }
            else
            {
                // specific culture requested
                specificCulture = requestedCulture;
            }
            

            // Keep *PRIVATE* culture settings as session variables so the 
            // system can check to re-apply the settings after the login
            Session.Add("Culture", specificCulture.Name);
            // Culture stores the specific name and UICulture the requested one, which may be
            // neutral; SetPreviousUserCulture reads these same two keys.
            Session.Add("UICulture", requestedCulture.Name);
            // The redirect happens only when the page is not already in these cultures, so a
            // second pass through this method does not redirect again.
            if (Page.Culture != specificCulture.Name || Page.UICulture != requestedCulture.Name)
            {
                // Change the current thread culture to load resourses in Page InitializeCulture
                Page.Culture = specificCulture.Name;
                Page.UICulture = requestedCulture.Name;

                // The redirect to the same path makes the next request run InitializeCulture with
                // the session values. Passing false with CompleteRequest ends the request without
                // a ThreadAbortException.
                Response.Redirect(Request.Url.AbsolutePath, false);

                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
        }

        protected void btnLogout_Click(object sender, EventArgs e)
        {
            try
            {
                var session = LoginSession.Current;

                // Logoff is logged before the session is reset, because the reset clears the
                // description and user ID being logged.
                EventService.LogLogoff(db, session.Description, session.UserId, 0);
                session.Reset();

                // A cookie sent with a past date makes the browser delete the remember-me cookie.
                if(Request.Cookies["UserCookie"] != null)
                    Response.Cookies["UserCookie"].Expires = DateTime.Now.AddDays(-1);

                HttpContext.Current.Response.Redirect("~", false);
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            catch (Exception)
            {
                // Don't do anything. We don't want to return a completely unfriendly error page
            }
        }

        /// <summary>
        /// Check for culture setting from a login, and return that culture
        /// </summary>
        private void SetPreviousUserCulture()
        {
            string culture = (string)Session["Culture"];
            string uiCulture = (string)Session["UICulture"];

            if (culture != null)
            {
                if(culture.Length > 0)
                {
                    Page.Culture = culture;
                }
            }
            if (uiCulture != null)
            {
                if(uiCulture.Length > 0)
                {
                    Page.UICulture = uiCulture;
                }
            }
        }

        /// <summary>
        /// InitializeCulture runs before the controls load, so the cultures stored in session apply
        /// to every request after a successful login.
        /// </summary>
        protected override void InitializeCulture()
        {
            SetPreviousUserCulture();
        }

        /// <summary>
        /// Server-side guard: a posted request for edit mode is cancelled even if the UI that
        /// offers it was hidden.
        /// </summary>
        protected void fvwAccount_ModeChanging(object sender, FormViewModeEventArgs e)
        {
            if(e.NewMode == FormViewMode.Edit)
            {
                if (role.CanEditOwnProfile == false)
                    e.Cancel = true;
            }
        }

        protected void fvwPassword_ModeChanging(object sender, FormViewModeEventArgs e)
        {
            if (e.NewMode == FormViewMode.Edit)
            {
                if (role.CanEditOwnCredentials == false)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Logs every update parameter with its value; any error while logging is swallowed so the
        /// update still goes ahead.
        /// </summary>
        protected void dsUser_Updating(object sender, SqlDataSourceCommandEventArgs e)
        {
            try
            {
                // write to application log
                var sb = new System.Text.StringBuilder();
                sb.AppendLine(string.Format("Timesheet user [{0}] - [{1}] is updating the following information:", user.ID, user.Username));

                foreach (System.Data.Common.DbParameter item in e.Command.Parameters)
                {
                    sb.AppendLine(string.Format("Parameter: [{0}], Value [{1}]", item.ParameterName, item.Value == null ? "null" : item.Value.ToString()));
                }

                log.Info(sb.ToString());
            }
            catch (Exception)
            {
                // Don't do anything. We don't want to return a completely unfriendly error page
            }

        }

        protected void dsUserCredentials_Updating(object sender, SqlDataSourceCommandEventArgs e)
        {
            try
            {
                var session = LoginSession.Current;

                string currentPassword = "";

                // A missing current-password box leaves an empty string, which fails verification
                // below and cancels the update.
                TextBox txtCurPwd = (TextBox)WebHelpers.FindControlById(fvwPassword, "CurrentPasswordTextBox", 0);
                if (txtCurPwd != null)
                    currentPassword = txtCurPwd.Text;
                string pwd = e.Command.Parameters["@PASSWORD"].Value?.ToString() ?? "";
                string pin = e.Command.Parameters["@USER_PIN"].Value?.ToString();
                if (pin == null)
                    pin = "";
                ushort userPin = ushort.MaxValue;
                // An empty or non-numeric pin leaves MaxValue (65535), which falls outside
                // 1..9999, so the update is cancelled and a pin is always required.
                if (ushort.TryParse(pin, out userPin) == false)
                    userPin = ushort.MaxValue;

                bool currentPasswordValid = PasswordHasher.VerifyPassword(user.Password, currentPassword);
                // Only a new password equal to the stored one gives false here and cancels the
                // update. An empty password counts as changed, which lets a pin-only edit through.
                bool passwordIsChanged = pwd.Length == 0 || PasswordHasher.VerifyPassword(user.Password, pwd) == false;
                bool validPin = userPin > 0 && userPin <= 9999;

                // if invalid current password or passwords is changed without there being a password or if the pincode is invalid then cancel
                // NB: passwordIsChanged is also true if password is empty
                if (currentPasswordValid == false || passwordIsChanged == false || validPin == false)
                {
                    e.Cancel = true;
                }
                else // no cancel
                {
                    // update password
                    if (passwordIsChanged && pwd.Length > 0)
                    {
                        // replace encrypted password only when the DB allows for encrypted passwords
                        if (dbSettings.Get("USE_ENCRYPT_PASSWORD") == "ENABLED")
                            e.Command.Parameters["@PASSWORD"].Value = PasswordHasher.HashPassword(pwd);

                        // password expiration handling
                        e.Command.Parameters["@PASSWORD_EXPIRES_ON"].Value = DBNull.Value;
                        int expireDays = 0;
                        // A non-numeric, zero or negative day count leaves the expiry as DBNull,
                        // so the password never expires. Example: "90" gives now plus 90 days.
                        if(int.TryParse(dbSettings.Get("USER_PASSWORD_EXPIRE_DAYS"), out expireDays) && expireDays > 0)
                        {
                            e.Command.Parameters["@PASSWORD_EXPIRES_ON"].Value = DateTime.Now.AddDays(expireDays);
                        }

                        if (Request.Cookies["UserCookie"] != null)    // update the cookie if it already exist; this will replace an existing value if it exists
                        {
                            // Reading Response.Cookies by name returns the response cookie,
                            // creating it if needed, so the remember-me cookie is reissued with
                            // the new password.
                            HttpCookie cookie = Response.Cookies["UserCookie"];
                            cookie.Value = AesCrypto.EncryptString(string.Concat(session.UserId, "|P:", pwd));
                            cookie.Expires = DateTime.Now.AddDays(1);
                            cookie.HttpOnly = true;
                            cookie.Secure = Request.IsSecureConnection;
                        }
                    }
                    else    // don't allow sql to set these values anymore; take them from the old user object
                    {
                        // This branch is reached only when the password field was empty, so the
                        // stored hash and expiry are written back in place of the submitted
                        // values.
                        e.Command.Parameters["@PASSWORD"].Value = user.Password;
                        e.Command.Parameters["@PASSWORD_EXPIRES_ON"].Value = (object)user.PasswordExpiresOn ?? DBNull.Value;
                    }

                    // Update pin code
                    if (validPin && userPin != user.UserPin)
                    {
                        e.Command.Parameters["@PINCODE_EXPIRES_ON"].Value = DBNull.Value;
                        int expireDays = 0;
                        if (int.TryParse(dbSettings.Get("USER_PINCODE_EXPIRE_DAYS"), out expireDays) && expireDays > 0)
                        {
                            e.Command.Parameters["@PINCODE_EXPIRES_ON"].Value = DateTime.Now.AddDays(expireDays);
                        }
                    }
                    else
                    {
                        // Writes back the stored pin and expiry, using DBNull when the user has
                        // none.
                        e.Command.Parameters["@USER_PIN"].Value = (object)user.UserPin ?? DBNull.Value;
                        e.Command.Parameters["@PINCODE_EXPIRES_ON"].Value = (object)user.PincodeExpiresOn ?? DBNull.Value;
                    }

                    // write to application log
                    var sb = new System.Text.StringBuilder();
                    sb.AppendLine(string.Format("KC User [{0}] - [{1}] is changing the password", user.ID, user.Username));
                    log.Info(sb.ToString());
                }
            }
            catch (Exception)
            {
                // Cancel the update. We don't want to return a completely unfriendly error page
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Pins must be unique across users only when at least one key conductor uses a
        /// pin-code-only login method.
        /// </summary>
        protected void UserPinTextBoxValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
            try
            {
                bool pinCodeOnlyLogin = false;
                var keyConductors = from row in db.KeyConductors select row;
                foreach (var item in keyConductors)
                {
                    // A null login method becomes 0 before the cast to LoginMethod.
                    var method = (LoginMethod)item.LoginMethod.GetValueOrDefault();
                    if ((method == LoginMethod.PinCodeOnly) || (method == LoginMethod.PinCodeOnlyExternal))
                    {
                        pinCodeOnlyLogin = true;
                        break;
                    }
                }

                if (pinCodeOnlyLogin)
                {
                    int userId = user.ID;
                    short pinCode = 0;
                    // A value that does not parse leaves pinCode at 0, so it is compared with
                    // other users' pin 0.
                    short.TryParse(args.Value, out pinCode);
                    var samePinCount = (from row in db.Users where (row.ID != userId) && (row.UserPin == pinCode) select row).Count();
                    if (samePinCount > 0)
                    {
                        args.IsValid = false;
                        return;
                    }
                }
            }
            catch (Exception)
            {
                // Don't do anything. We don't want to return a completely unfriendly error page
                args.IsValid = false;
            }
        }

        protected void CurrentPasswordTextBoxValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // Checks the typed current password against the hash of the user loaded in Page_Load.
            args.IsValid = PasswordHasher.VerifyPassword(user.Password, args.Value);
        }

        public string GetExpireText(string paramName, object expireDate)
        {
            if (expireDate == null)
                return "";
            if (expireDate == DBNull.Value)
                return "";

            // Days truncates toward zero. Example: 2 days 20 hours gives 2, and a date already
            // past gives zero or a negative count.
            TimeSpan expireIn = (DateTime)expireDate - DateTime.Now;

            // Any name other than "PasswordExpire" gets the pin-code message.
            if (paramName == "PasswordExpire")
                return string.Format(MultiLang.Localizer.ml_string(2480, "(your password will expire in {0} days)"), expireIn.Days);
            else
                return string.Format(MultiLang.Localizer.ml_string(2481, "(your key pad pin code will expire in {0} days)"), expireIn.Days);
        }
    }
}
