/*
 * The roles and report-schedule configuration pages are driven through FormPage over HTTP, and
 * each effect is checked both in the returned HTML and in the database through a fresh
 * KCDataDataContext. Roles and users are inserted directly with Rows.Insert and given
 * random-suffixed names, so they do not collide with the seed or with other runs. Pages are then
 * opened by clicking the grid row that shows such a name. Most tests use the administrator client
 * from Web.Admin(), while the rights tests log in a new user of a purpose-made role. The schedule
 * tests read back the stored RunDays byte with raw SQL.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using NorneRia.Classes;
using Xunit;

namespace NorneRia.Tests
{
    /// <summary>Roles, report schedules and the add/edit pages, as the administrator works them over HTTP.</summary>
    public class ConfigTests
    {
        /// <summary>
        /// Guid "N" format is 32 hex digits with no dashes, so the result is the prefix plus 8 hex
        /// characters, e.g. "role3f2a9c1b": unique enough across runs and free of quotes, which the
        /// row regex in Open would stop at.
        /// </summary>
        private static string NewName(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>Clicks the grid row that shows the given text, as the row's onclick posts back.</summary>
        private static FormPage Open(FormPage page, string text)
        {
            // Finds `__doPostBack('target','Select$N')` with each quote either literal or
            // HTML-encoded as &#39;, then the attribute's closing quote, the rest of that tag and
            // a first cell holding exactly the text. Group 1 is the grid's postback target and
            // group 2 the Select argument of that row; [^'&]+ stops at either form of quote.
            Match row = Regex.Match(page.Html, @"__doPostBack\((?:'|&#39;)([^'&]+)(?:'|&#39;),(?:'|&#39;)(Select\$\d+)(?:'|&#39;)\)""[^>]*>\s*<td>" + Regex.Escape(text) + "</td>");
            Assert.True(row.Success, "no row " + text);
            // Replays the row's onclick with the captured target and argument, which opens that
            // record in the form view.
            return page.PostBack(row.Groups[1].Value, row.Groups[2].Value);
        }

        private static Role NewRole(bool canViewStatus)
        {
            // Inserted without the page; every right other than CanViewStatus is left at its
            // default.
            return Rows.Insert(new Role { Name = NewName("role"), CanViewStatus = canViewStatus });
        }

        /// <summary>A client logged in as a new user of the given role.</summary>
        private static HttpClient LogInWith(Role role)
        {
            string name = NewName("u");
            Rows.Insert(new User { Username = name, Password = "pw", Enabled = true, RoleID = role.ID });
            HttpClient client = Web.Client();
            // The returned client is the one that posted the login, so its later requests go out
            // as this user and get this role's rights.
            FormPage.Get(client, "Login.aspx").Set("Login1$UserName", name).Set("Login1$Password", "pw").Post("Login1$LoginButton");
            return client;
        }

        private static Role Reload(Role role)
        {
            // A new context reads the row from the database rather than an entity cached by
            // another context; SingleOrDefault gives null once the role is deleted, which
            // RoleNoUserHasIsDeleted relies on.
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                return db.Roles.SingleOrDefault(r => r.ID == role.ID);
        }

        private static byte[] RunDays(string schedule)
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                return db.ExecuteQuery<byte>("SELECT RunDays FROM ReportSchedule WHERE Name = {0}", schedule).ToArray();
        }

        private static FormPage AddSchedule(HttpClient client, string name)
        {
            // The day check boxes carry plain names, unlike the fvwSchedule$ fields, and are
            // ticked for Monday and Friday. The returned page is the one shown after the save,
            // whose grid Open can click.
            FormPage page = FormPage.Get(client, "ConfigReportSchedule.aspx").ClickImage("btnAdd");
            return page.Set("fvwSchedule$txtName", name).Set("InsertReportScheduleRunDaysMon", "on").Set("InsertReportScheduleRunDaysFri", "on")
                .Set("fvwSchedule$ddlViewName", "vwEventLog").Set("fvwSchedule$txtRunTime", "7").ClickImage("btnEntityControlSave");
        }

        [Fact]
        public void RoleIsAddedWithItsRightsAndListed()
        {
            string name = NewName("role");
            FormPage page = FormPage.Get(Web.Admin(), "ConfigRoles.aspx").ClickImage("btnAdd");
            page = page.Set("fvwRole$txtName", name).Set("fvwRole$CanViewStatus", "on").Set("fvwRole$CanEditRoles", "on").ClickImage("btnEntityControlSave");
            // CanDelete and IsDefaultRole must come out false because their boxes were never set.
            // The role is deleted at the end so the added row does not remain.
            Assert.Contains("<td>" + name + "</td>", page.Html);
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                Role role = db.Roles.Single(r => r.Name == name);
                Assert.True(role.CanViewStatus && role.CanEditRoles);
                Assert.False(role.CanDelete || role.IsDefaultRole);
                db.Roles.DeleteOnSubmit(role);
                db.SubmitChanges();
            }
        }

        [Fact]
        public void RoleIsOpenedAndItsRightsEdited()
        {
            Role role = NewRole(true);
            FormPage page = Open(FormPage.Get(Web.Admin(), "ConfigRoles.aspx"), role.Name);
            // The box is checked in view mode before anything is edited, so the later change is a
            // real flip.
            Assert.Matches(@"id=""[^""]*CanViewStatus""[^>]*checked", page.Html);
            // Unset drops the field from the post, as a browser sends nothing for an unchecked
            // box; the save button disappearing afterwards shows the form went back to view mode.
            page = page.ClickImage("btnEdit").Unset("fvwRole$CanViewStatus").Set("fvwRole$CanViewReports", "on").ClickImage("btnEntityControlSave");
            role = Reload(role);
            Assert.False(role.CanViewStatus);
            Assert.True(role.CanViewReports);
            Assert.DoesNotContain("btnEntityControlSave", page.Html);
        }

        [Fact]
        public void RoleNoUserHasIsDeleted()
        {
            Role role = NewRole(false);
            FormPage page = Open(FormPage.Get(Web.Admin(), "ConfigRoles.aspx"), role.Name);
            // The administrator holds CanDelete, and no user has this role, so the delete button
            // is there to click.
            page.ClickImage("btnEntityControlDelete");
            Assert.Null(Reload(role));
        }

        [Fact]
        public void RoleAUserHasOffersNoDelete()
        {
            Role role = NewRole(false);
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                // One user holding the role is enough to withdraw the delete button while leaving
                // edit available.
                db.Users.InsertOnSubmit(new User { Username = NewName("u"), RoleID = role.ID });
                db.SubmitChanges();
            }
            FormPage page = Open(FormPage.Get(Web.Admin(), "ConfigRoles.aspx"), role.Name);
            Assert.Contains("btnEdit", page.Html);
            Assert.DoesNotContain("btnEntityControlDelete", page.Html);
        }

        [Fact]
        public void RoleNoUserHasOffersNoDeleteWithoutTheDeleteRight()
        {
            Role unused = NewRole(false);
            // This role may edit roles but lacks CanDelete, so delete stays hidden even for a role
            // nobody uses.
            HttpClient client = LogInWith(Rows.Insert(new Role { Name = NewName("role"), CanEditRoles = true }));
            FormPage page = Open(FormPage.Get(client, "ConfigRoles.aspx"), unused.Name);
            Assert.Contains("btnEdit", page.Html);
            Assert.DoesNotContain("btnEntityControlDelete", page.Html);
        }

        [Fact]
        public void TwoDefaultRolesShowTheWarning()
        {
            Role role = NewRole(false);
            string warning = "More than one role is marked as default";
            // The first check needs the seed to hold exactly one default role, so this test
            // deletes its role in finally: a second default left behind would also break this
            // check on the next run.
            Assert.DoesNotContain(warning, FormPage.Get(Web.Admin(), "ConfigRoles.aspx").Html);
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                db.Roles.Single(r => r.ID == role.ID).IsDefaultRole = true;
                db.SubmitChanges();
                try
                {
                    Assert.Contains(warning, FormPage.Get(Web.Admin(), "ConfigRoles.aspx").Html);
                }
                finally
                {
                    db.Roles.DeleteOnSubmit(db.Roles.Single(r => r.ID == role.ID));
                    db.SubmitChanges();
                }
            }
        }

        [Fact]
        public void ScheduleIsAddedWithMondayAndFridayAndReadBack()
        {
            string name = NewName("sched");
            HttpClient client = Web.Admin();
            FormPage page = AddSchedule(client, name);
            // The stored byte is the bitwise OR of the ActiveDays flags of the two ticked days.
            Assert.Equal(new[] { (byte)(KCEnums.ActiveDays.Monday | KCEnums.ActiveDays.Friday) }, RunDays(name));
            page = Open(page, name);
            // The view mode uses its own View-prefixed box names, separate from the Insert and
            // Edit ones.
            Assert.Matches(@"ViewReportScheduleRunDaysMon""[^>]*checked", page.Html);
            Assert.Matches(@"ViewReportScheduleRunDaysFri""[^>]*checked", page.Html);
            Assert.DoesNotMatch(@"ViewReportScheduleRunDaysTue""[^>]*checked", page.Html);
            Assert.Contains("vwEventLog", page.Html);
        }

        [Fact]
        public void ScheduleIsEdited()
        {
            string name = NewName("sched");
            FormPage page = Open(AddSchedule(Web.Admin(), name), name).ClickImage("btnEdit");
            Assert.Matches(@"EditReportScheduleRunDaysFri""[^>]*checked", page.Html);
            // Friday is cleared and Sunday added in edit mode, so the byte must change from
            // Monday|Friday to Monday|Sunday.
            page.Unset("EditReportScheduleRunDaysFri").Set("EditReportScheduleRunDaysSun", "on").ClickImage("btnEntityControlSave");
            Assert.Equal(new[] { (byte)(KCEnums.ActiveDays.Monday | KCEnums.ActiveDays.Sunday) }, RunDays(name));
        }

        [Fact]
        public void ScheduleIsDeleted()
        {
            string name = NewName("sched");
            Open(AddSchedule(Web.Admin(), name), name).ClickImage("btnEntityControlDelete");
            // An empty array means no ReportSchedule row with that name is left.
            Assert.Empty(RunDays(name));
        }

        [Fact]
        public void RoleWithoutTheRightIsSentAway()
        {
            HttpClient client = LogInWith(NewRole(true));
            // The role has only CanViewStatus; Url is where the request ended, so both
            // configuration pages must send it to ManagerControl.aspx.
            Assert.Contains("ManagerControl.aspx", FormPage.Get(client, "ConfigReportSchedule.aspx").Url);
            Assert.Contains("ManagerControl.aspx", FormPage.Get(client, "ConfigRoles.aspx").Url);
        }

        [Fact]
        public void AddEditPagesOpenWithTheirFieldsAndLists()
        {
            HttpClient client = Web.Admin();
            FormPage user = FormPage.Get(client, "AddEditUser.aspx");
            Assert.Contains("tbUserName", user.Html);
            // The user page lists roles and sites from the database, here the seeded Administrator
            // role and Main site.
            Assert.Matches(@"<option[^>]*>Administrator</option>", user.Html);
            Assert.Contains("Main site", user.Html);
            FormPage role = FormPage.Get(client, "AddEditRole.aspx");
            Assert.Contains("cbxIsDefaultRole", role.Html);
            Assert.Contains("ConfigReportSchedule.aspx", role.Html);
        }
    }
}
