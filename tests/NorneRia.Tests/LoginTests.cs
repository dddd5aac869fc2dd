/*
 * Drives the site's log-in, profile, password, remember-me, Basic authentication and user image
 * pages through HttpClient, posting forms through FormPage as a browser would. Tests that need
 * their own account create one with NewUser under a random name, act over HTTP, then read the row
 * back with Reload so they see what the site stored. LoggedIn treats a page as logged in when it
 * shows the logout button. Several tests log in and then fetch the Login page again on the same
 * client, so they depend on that client carrying the session between requests.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using NorneRia.Classes;
using Xunit;

namespace NorneRia.Tests
{
    /// <summary>Log-in, session, profile and password jobs over HTTP, as a browser posts the forms.</summary>
    public class LoginTests
    {
        /// <summary>
        /// Creates an enabled Administrator-role user named "u" plus 10 hex characters of a new
        /// Guid. The password is stored exactly as passed, so a caller can store plain text or a
        /// PasswordHasher hash. Single throws unless exactly one role is named Administrator.
        /// </summary>
        private static User NewUser(string password)
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                User user = new User { Username = "u" + Guid.NewGuid().ToString("N").Substring(0, 10), Password = password, Enabled = true,
                    RoleID = db.Roles.Single(r => r.Name == "Administrator").ID };
                db.Users.InsertOnSubmit(user);
                db.SubmitChanges();
                return user;
            }
        }

        /// <summary>
        /// A separate context reads the row again, so the test sees what the site wrote rather than
        /// the object it created.
        /// </summary>
        private static User Reload(User user)
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                return db.Users.Single(u => u.ID == user.ID);
        }

        /// <summary>
        /// Login1$ names are the posted field names of the log-in control. The RememberMe box is
        /// set only when asked for, the way a browser leaves an unticked checkbox out of its post.
        /// </summary>
        private static FormPage LogIn(HttpClient client, string username, string password, bool rememberMe = false)
        {
            FormPage login = FormPage.Get(client, "Login").Set("Login1$UserName", username).Set("Login1$Password", password);
            if (rememberMe) login.Set("Login1$RememberMe", "on");
            return login.Post("Login1$LoginButton");
        }

        private static bool LoggedIn(FormPage page)
        {
            return page.Html.Contains("btnLogout2");
        }

        [Fact]
        public void AdministratorLogsInSeesTheMenuAndLogsOut()
        {
            HttpClient client = Web.Client();
            FormPage page = LogIn(client, "admin", "admin");
            // The login post's own response is not checked; the Login page is fetched again to see
            // the state the session now has.
            page = FormPage.Get(client, "Login");
            Assert.True(LoggedIn(page));
            Assert.Contains("Key conductors", page.Html);
            Assert.Contains("Reporting/EventLog.aspx", page.Html);
            // Posting the logout button from the logged-in page must end the session, so a later
            // Login page shows neither the logout button nor the menu.
            page = page.Post("btnLogout2");
            Assert.False(LoggedIn(FormPage.Get(client, "Login")));
            Assert.DoesNotContain("Key conductors", FormPage.Get(client, "Login").Html);
        }

        [Fact]
        public void WrongPasswordsAreCountedAndTheSixthTryIsLockedOut()
        {
            User user = NewUser("right");
            HttpClient client = Web.Client();
            // Trace: the first wrong try sets the count to 1 and the loop adds four more for 5.
            // The sixth try is then refused even with the right password, and the count stays at
            // 5.
            Assert.False(LoggedIn(LogIn(client, user.Username, "wrong")));
            Assert.Equal(1, Reload(user).LoginErrorCount);
            for (int i = 0; i < 4; i++) LogIn(client, user.Username, "wrong");
            Assert.False(LoggedIn(LogIn(client, user.Username, "right")));
            Assert.Equal(5, Reload(user).LoginErrorCount);
        }

        [Fact]
        public void ExpiredPasswordIsRefused()
        {
            User user = NewUser("right");
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                // Putting the expiry a day in the past means the right password alone must not log
                // in.
                db.Users.Single(u => u.ID == user.ID).PasswordExpiresOn = DateTime.Now.AddDays(-1);
                db.SubmitChanges();
            }
            Assert.False(LoggedIn(LogIn(Web.Client(), user.Username, "right")));
        }

        [Fact]
        public void ProfileEditIsSaved()
        {
            User user = NewUser("right");
            HttpClient client = Web.Client();
            FormPage page = LogIn(client, user.Username, "right");
            // The profile editor opens by posting btnEditProfile from the logged-in Login page;
            // the update post that follows carries the new values.
            page = FormPage.Get(client, "Login").Post("btnEditProfile");
            page.Set("txtDescription", "Night shift").Set("txtEMail1", "night@example.org").Post("btnUpdateProfile");
            User saved = Reload(user);
            Assert.Equal("Night shift", saved.Description);
            Assert.Equal("night@example.org", saved.EMail1);
        }

        [Fact]
        public void PasswordChangeNeedsTheCurrentPasswordAndTheNewOneLogsIn()
        {
            User user = NewUser("old-pass");
            // Example: ID 9005 gives 9005 % 9000 = 5 and the PIN "1005". Any ID yields 1000 to
            // 9999, which short.Parse below can hold.
            string pin = (1000 + user.ID % 9000).ToString();    // a PIN no other user has
            HttpClient client = Web.Client();
            LogIn(client, user.Username, "old-pass");
            FormPage edit = FormPage.Get(client, "Login").Post("btnEditPassword");
            edit.Set("CurrentPasswordTextBox", "wrong").Set("PasswordTextBox", "new-pass").Set("UserPinTextBox", pin).Post("btnUpdatePassword");
            // With a wrong current password, the stored value stays the plain "old-pass" that
            // NewUser saved.
            Assert.Equal("old-pass", Reload(user).Password);

            edit = FormPage.Get(client, "Login").Post("btnEditPassword");
            edit.Set("CurrentPasswordTextBox", "old-pass").Set("PasswordTextBox", "new-pass").Set("UserPinTextBox", pin).Post("btnUpdatePassword");
            User saved = Reload(user);
            // VerifyPassword accepts either a stored hash or plain text, so this holds whichever
            // form the site saved.
            Assert.True(PasswordHasher.VerifyPassword(saved.Password, "new-pass"));
            Assert.Equal(short.Parse(pin), saved.UserPin);
            // A new client has no session, so this checks the new password at the log-in form
            // itself.
            Assert.True(LoggedIn(LogIn(Web.Client(), user.Username, "new-pass")));
        }

        [Fact]
        public void RememberMeCookieRestoresTheSessionInANewSession()
        {
            CookieContainer cookies = new CookieContainer();
            LogIn(Web.Client(cookies), "admin", "admin", rememberMe: true);
            Cookie remember = cookies.GetCookies(Web.Address)["UserCookie"];
            Assert.NotNull(remember);
            Assert.True(remember.HttpOnly);

            CookieContainer fresh = new CookieContainer();
            // Only the cookie's value goes into an empty container, so any login the new client
            // shows comes from UserCookie alone. A client without the cookie stays logged out.
            fresh.Add(Web.Address, new Cookie("UserCookie", remember.Value));
            Assert.True(LoggedIn(FormPage.Get(Web.Client(fresh), "Login")));
            Assert.False(LoggedIn(FormPage.Get(Web.Client(), "Login")));
        }

        private static AuthenticationHeaderValue Basic(string credentials)
        {
            // Base64 of the ASCII bytes of "user:password".
            return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(credentials)));
        }

        [Fact]
        public void BasicAuthRefusesWrongCredentialsAndPassesRightOnes()
        {
            HttpClient client = Web.Client();
            client.DefaultRequestHeaders.Authorization = Basic("admin:wrong");
            HttpResponseMessage refused = client.GetAsync("Default.aspx").Result;
            // Wrong credentials give 401 with a WWW-Authenticate challenge that names Basic.
            Assert.Equal(401, (int)refused.StatusCode);
            Assert.Contains("Basic", refused.Headers.WwwAuthenticate.ToString());

            client.DefaultRequestHeaders.Authorization = Basic("admin:admin");
            Assert.Equal(200, (int)client.GetAsync("Default.aspx").Result.StatusCode);

            // A hashed stored password is checked as the log-in page checks it, not compared as it is.
            User hashed = NewUser(PasswordHasher.HashPassword("right"));
            client.DefaultRequestHeaders.Authorization = Basic(hashed.Username + ":right");
            Assert.Equal(200, (int)client.GetAsync("Default.aspx").Result.StatusCode);
            // Sending the stored hash itself as the password must be refused.
            client.DefaultRequestHeaders.Authorization = Basic(hashed.Username + ":" + hashed.Password);
            Assert.Equal(401, (int)client.GetAsync("Default.aspx").Result.StatusCode);
        }

        [Fact]
        public void ImagePageServesTheStoredUserImage()
        {
            // Arbitrary bytes are stored as the user's image; the page must return them unchanged
            // with an image content type.
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };
            User user = NewUser("x");
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                db.Users.Single(u => u.ID == user.ID).UserImage = new System.Data.Linq.Binary(png);
                db.SubmitChanges();
            }
            HttpResponseMessage response = Web.Client().GetAsync("Image.aspx?UserId=" + user.ID).Result;
            Assert.Equal(png, response.Content.ReadAsByteArrayAsync().Result);
            Assert.StartsWith("image/", response.Content.Headers.ContentType.MediaType);
        }
    }
}
