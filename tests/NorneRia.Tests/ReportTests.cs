/*
 * Exercises the event log, registrations, current registrations and overview reports. Each test
 * inserts cabinets, chains and log rows tagged with a per-test random string, then posts the
 * report forms through FormPage and checks the rendered rows. Most dated rows sit in March 2001,
 * away from current data. Filters are applied in steps on the same page, so each post narrows what
 * the previous one showed. The Excel export is read back with ExcelPackage to check the sheet
 * layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using NorneRia.Classes;
using OfficeOpenXml;
using Xunit;
using static NorneRia.Tests.Rows;

namespace NorneRia.Tests
{
    /// <summary>The four reports over HTTP: a made date range (the To day included), a narrowing filter, today, the Excel export.</summary>
    public class ReportTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own tag and matches only
        /// its own rows.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// 18:00 on the To day checks that a range includes the whole of its last day, not just its
        /// midnight.
        /// </summary>
        private static readonly DateTime March10 = new DateTime(2001, 3, 10, 18, 0, 0);

        private static void Log<T>(T row, DateTime at, int userId, int kcId, int chainId, byte type, string message, byte level = 0) where T : class
        {
            // dynamic lets one helper fill Event and Registration alike; it needs both to have
            // these property names and fails at run time otherwise.
            dynamic r = row;
            r.DateTime = at; r.UserID = userId; r.KeyConductorID = kcId; r.SolviRioID = chainId; r.KCEventType = type; r.LogMessage = message; r.AlertLevel = level;
            Insert(row);
        }

        private static User AdminUser()
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                return db.Users.Single(u => u.Username == "admin");
        }

        private static CookieContainer Rows100()
        {
            CookieContainer cookies = new CookieContainer();
            // Asks the grids for 100 rows per page through the page-size cookie.
            cookies.Add(Web.Address, new Cookie("SolviRioGridViewPageSize", "100"));
            return cookies;
        }

        private static FormPage Range(FormPage page, string from, string to, int kcId)
        {
            return page.Set("txtDateFrom", from).Set("txtDateTo", to).Set("ddlKeyConductor", kcId.ToString()).Post();
        }

        private static FormPage Check(FormPage page, string list, params int[] values)
        {
            // Matches each checkbox whose posted name ends in list$N and whose value is a number.
            // A box is ticked when its value is in values and cleared otherwise, so with values
            // {a.ID} the box valued b.ID is unset. Only inputs that give name before value are
            // matched.
            foreach (Match m in Regex.Matches(page.Html, "name=\"([^\"]*" + list + "\\$\\d+)\"[^>]*value=\"(\\d+)\""))
                if (values.Contains(int.Parse(m.Groups[2].Value))) page.Set(m.Groups[1].Value, m.Groups[2].Value);
                else page.Unset(m.Groups[1].Value);
            return page;
        }

        [Fact]
        public void EventLogListsTodaysLogInAndNarrowsByDatesCabinetAndAlertLevel()
        {
            KeyConductor kc = Insert(new KeyConductor { Name = "Rpt " + tag });
            User user = Insert(new User { Username = "r" + tag, Password = "pw", Enabled = true, RoleID = AdminUser().RoleID });
            Log(new Event(), new DateTime(2001, 3, 5, 10, 0, 0), user.ID, kc.ID, 0, 4, "A" + tag);
            Log(new Event(), March10, user.ID, kc.ID, 0, 13, "B" + tag, 2);
            Log(new Event(), new DateTime(2001, 3, 11, 8, 0, 0), user.ID, kc.ID, 0, 4, "C" + tag);
            HttpClient client = Web.Client(Rows100());
            // Logging in as the new user writes today's logon event, which the unfiltered report
            // must list.
            FormPage.Get(client, "Login").Set("Login1$UserName", user.Username).Set("Login1$Password", "pw").Post("Login1$LoginButton");

            FormPage page = FormPage.Get(client, "Reporting/EventLog.aspx");
            Assert.Contains("Usuari &quot;r" + tag + "&quot; OK</td>", page.Html);
            Assert.Contains("<td>User logon</td>", page.Html);

            // 5 to 10 March keeps A (5th) and B (10th, 18:00) but drops C on the 11th and today's
            // logon. Type 4 shows as User logoff and type 13 as Login error.
            page = Range(page, "2001-03-05", "2001-03-10", kc.ID);
            Assert.Contains("<td>User logoff</td><td>A" + tag, page.Html);
            Assert.Contains("<td>Login error</td><td>B" + tag, page.Html);
            Assert.DoesNotContain("C" + tag, page.Html);
            Assert.DoesNotContain("r" + tag + "&quot; OK", page.Html);

            // Only B was logged with alert level 2.
            page = page.Set("ddlAlertLevel", "2").Post();
            Assert.Contains("B" + tag, page.Html);
            Assert.DoesNotContain("A" + tag, page.Html);
        }

        [Fact]
        public void RegistrationsNarrowByDatesKeyChainsAndUsers()
        {
            KeyConductor kc = Insert(new KeyConductor { Name = "Rpt " + tag });
            KeyChain a = Insert(new KeyChain { KeyLabel = "A" + tag }), b = Insert(new KeyChain { KeyLabel = "B" + tag });
            User other = Insert(new User { Username = "o" + tag, Enabled = true });
            int admin = AdminUser().ID;
            Log(new Registration(), March10, admin, kc.ID, a.ID, 12, "Ra" + tag);
            Log(new Registration(), new DateTime(2001, 3, 6), other.ID, kc.ID, b.ID, 8, "Rb" + tag);
            Log(new Registration(), DateTime.Now, admin, kc.ID, a.ID, 8, "Rc" + tag);

            FormPage page = FormPage.Get(Web.Admin(Rows100()), "Reporting/Registrations.aspx");
            // With only the cabinet chosen, today's Rc shows and the 2001 Ra does not, so the
            // default range holds now but not 2001.
            page = page.Set("ddlKeyConductor", kc.ID.ToString()).Post();
            Assert.Contains("<td>Key returned</td><td>Rc" + tag, page.Html);
            Assert.DoesNotContain("Ra" + tag, page.Html);

            // 1 to 10 March takes Ra and Rb and drops today's Rc; type 12 shows as Key removed.
            page = Range(page, "2001-03-01", "2001-03-10", kc.ID);
            Assert.Contains("<td>Key removed</td><td>Ra" + tag, page.Html);
            Assert.Contains("Rb" + tag, page.Html);
            Assert.DoesNotContain("Rc" + tag, page.Html);

            // Ticking only chain a keeps Ra, drops Rb, and makes the selection button read 1
            // solvirio.
            page = Check(page, "chkLstKeyCops", a.ID).Post("pnlKeyCopsOK");
            Assert.Contains("Ra" + tag, page.Html);
            Assert.DoesNotContain("Rb" + tag, page.Html);
            Assert.Contains("value=\"1 solvirio\"", page.Html);

            // Both chains with only user other leaves Rb, since admin made Ra; the users button
            // then reads 1 User.
            page = Check(Check(page, "chkLstKeyCops", a.ID, b.ID), "chkLstUsers", other.ID).Post("pnlUsersOK");
            Assert.Contains("Rb" + tag, page.Html);
            Assert.DoesNotContain("Ra" + tag, page.Html);
            Assert.Contains("value=\"1 User\"", page.Html);
        }

        [Fact]
        public void CurrentRegistrationsListWhatIsOutAndWithReturnedOnes()
        {
            KeyConductor kc = Insert(new KeyConductor { Name = "Rpt " + tag });
            KeyChain a = Insert(new KeyChain { KeyLabel = "A" + tag }), b = Insert(new KeyChain { KeyLabel = "B" + tag });
            int admin = AdminUser().ID;
            // Chain b is removed and then returned, while chain a is only removed. By default only
            // a is listed; with returned ones included, b appears with its last entry, Key
            // returned.
            Log(new Registration(), DateTime.Now.AddHours(-2), admin, kc.ID, b.ID, 12, "");
            Log(new Registration(), DateTime.Now.AddHours(-1), admin, kc.ID, b.ID, 8, "");
            Log(new Registration(), DateTime.Now, admin, kc.ID, a.ID, 12, "");

            FormPage page = FormPage.Get(Web.Admin(Rows100()), "Reporting/Report_CurrentRegistrations.aspx");
            page = page.Set("ddlKeyConductor", kc.ID.ToString()).Post("btnGenerate");
            Assert.Contains("<td>A" + tag + "</td><td>admin</td><td>Key removed</td>", page.Html);
            Assert.DoesNotContain("B" + tag, page.Html);

            page = page.Set("chkIncludeReturned", "on").Post("btnGenerate");
            Assert.Contains("<td>B" + tag + "</td><td>admin</td><td>Key returned</td>", page.Html);
            Assert.Contains("A" + tag, page.Html);
        }

        [Fact]
        public void OverviewListsTheCabinetsKeyChainsWithTheirNotesAsTooltips()
        {
            KeyConductor kc = Insert(new KeyConductor { Name = "Rpt " + tag });
            KeyChain a = Insert(new KeyChain { KeyLabel = "A" + tag }), b = Insert(new KeyChain { KeyLabel = "B" + tag });
            // Only chain a is bound to the cabinet, so B must not be listed.
            Insert(new Bound_KeyConductor_KeyChain { KeyConductor_ID = kc.ID, KeyChain_ID = a.ID, Slot = 1 });
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                db.ExecuteCommand("UPDATE KeyChain SET Notes = {0} WHERE ID = {1}", "Spare & master", a.ID);

            FormPage page = FormPage.Get(Web.Admin(Rows100()), "Reporting/SolviRioOverview.aspx");
            page = page.Set("ddlKeyConductor", kc.ID.ToString()).PostBack("ddlKeyConductor");
            Assert.Matches("<tr title=\"Spare &amp; master\">\\s*<td>A" + tag + "</td>", page.Html);
            Assert.DoesNotContain("B" + tag, page.Html);
        }

        [Fact]
        public void EventLogExportsItsRowsToExcel()
        {
            KeyConductor kc = Insert(new KeyConductor { Name = "Rpt " + tag });
            Log(new Event(), March10, AdminUser().ID, kc.ID, 0, 13, "X" + tag);
            HttpClient client = Web.Admin(Rows100());
            FormPage page = Range(FormPage.Get(client, "Reporting/EventLog.aspx"), "2001-03-10", "2001-03-10", kc.ID);

            // The export answers with a file, so the form is posted by hand: every field of the
            // page plus the export button's posted name with any value.
            Dictionary<string, string> form = new Dictionary<string, string>(page.Fields) { [page.FieldName("btnExport")] = "x" };
            string body = string.Join("&", form.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            HttpResponseMessage response = client.PostAsync(page.Url, new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
            Assert.Contains("SolviRioEventLog.xlsx", response.Content.Headers.GetValues("Content-Disposition").First());
            using (ExcelPackage xlsx = new ExcelPackage(new MemoryStream(response.Content.ReadAsByteArrayAsync().Result)))
            {
                ExcelWorksheet sheet = xlsx.Workbook.Worksheets["SolviRioEventLog"];
                // Layout checked: title in D1, cabinet name in D3, headers in row 6 with D empty,
                // and the one logged event in row 7. Row 8 is empty because that is the only event
                // for this cabinet on that day.
                Assert.Equal("SolviRioEventLog", sheet.Cells[1, 4].Text);
                Assert.Equal("Rpt " + tag, sheet.Cells[3, 4].Text);
                Assert.Equal(new[] { "Date", "Event", "Message", "" }, Enumerable.Range(1, 4).Select(c => sheet.Cells[6, c].Text));
                Assert.Equal(new[] { "Login error", "X" + tag }, new[] { sheet.Cells[7, 2].Text, sheet.Cells[7, 3].Text });
                Assert.Equal("", sheet.Cells[8, 1].Text);
            }
        }
    }
}
