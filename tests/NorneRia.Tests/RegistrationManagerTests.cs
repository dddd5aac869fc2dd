/*
 * Tests the registration manager page against the cabinets table and the licence, and tests the
 * alert filters page, all over HTTP. A refusal is detected by counting a fixed message in the
 * site's log file before and after a request. Rows inserted for a test carry random names and are
 * removed in a finally block or through the page's delete button.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NorneRia.Classes;
using Xunit;

namespace NorneRia.Tests
{
    /// <summary>The registration manager behind its cabinet and licence checks, and the alert filters page, over HTTP.</summary>
    public class RegistrationManagerTests
    {
        /// <summary>
        /// Tries the test binary directory and up to seven parents ("", "../", "../../", ...) and
        /// takes the first one holding src/NorneRia; First throws when none does.
        /// </summary>
        private static readonly string SiteLog = Path.Combine(Enumerable.Range(0, 8)
            .Select(n => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Concat(Enumerable.Repeat("../", n))))
            .First(d => Directory.Exists(Path.Combine(d, "src/NorneRia"))), "src/NorneRia/logs/norneria.log");

        private static int LoggedRefusals()
        {
            // Returns 0 while the log file does not exist, so a before-and-after count still works
            // on a first run.
            return File.Exists(SiteLog) ? Regex.Matches(File.ReadAllText(SiteLog), "Registration Manager not authorized").Count : 0;
        }

        private static bool RegMgrCabinetHere(KCDataDataContext db)
        {
            return db.KeyConductors.Any(k => k.Enabled == true && k.InterfaceType == 2 && k.Hostname == "127.0.0.1");
        }

        [Fact]
        public void WithNoCabinetForThisHostTheRegistrationManagerWarns()
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                Assert.False(RegMgrCabinetHere(db));
            FormPage page = FormPage.Get(Web.Admin(), "RegistrationManager.aspx");
            Assert.Contains("Hostname:\"127.0.0.1\" - does not exist in database.", page.Html);
            Assert.DoesNotContain("txtSolviRioSearch", page.Html);
        }

        [Fact]
        public void WithoutALicenceTheRegistrationManagerCabinetIsRefusedAndNothingOffered()
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                // With no valid licence, the inserted cabinet is found but refused. The result is
                // one new log line, no warning, and no cabinet name or input fields.
                Assert.False(new DBSettings(db).License.IsValid);
                KeyConductor kc = new KeyConductor { Name = "RegMgr " + Guid.NewGuid().ToString("N").Substring(0, 8), Hostname = "127.0.0.1", InterfaceType = 2, Enabled = true };
                db.KeyConductors.InsertOnSubmit(kc);
                db.SubmitChanges();
                try
                {
                    int logged = LoggedRefusals();
                    FormPage page = FormPage.Get(Web.Admin(), "RegistrationManager.aspx");
                    Assert.Equal(200, page.Status);
                    Assert.Equal(logged + 1, LoggedRefusals());
                    Assert.DoesNotContain("does not exist in database", page.Html);
                    Assert.DoesNotContain(kc.Name, page.Html);
                    Assert.DoesNotContain("txtSolviRioSearch", page.Html);
                    Assert.DoesNotContain("txtUsername", page.Html);
                }
                finally
                {
                    // The cabinet is deleted even when an assert fails, so later runs still find
                    // no cabinet for this host.
                    db.KeyConductors.DeleteOnSubmit(kc);
                    db.SubmitChanges();
                }
            }
        }

        [Fact]
        public void AnAlertFilterIsListedViewedAndDeleted()
        {
            string name = "Alert " + Guid.NewGuid().ToString("N").Substring(0, 8);
            AlertFilter filter = Rows.Insert(new AlertFilter { Name = name, Enabled = true, Order = 90, AlertLevel = 1, MailTo = "view@localhost", MailSubject = "Seen" });
            FormPage page = FormPage.Get(Web.Admin(), "ConfigAlerts.aspx");
            // Takes the markup from the grid's id up to the first closing table tag.
            string grid = Regex.Match(page.Html, @"_grdAlerts"".*?</table>", RegexOptions.Singleline).Value;
            string[] rows = Regex.Matches(grid, @"<tr[^>]*>.*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value).ToArray();
            // Minus one because the grid's first row is its header; for example, a name in rows[3]
            // selects grid row 2. A missing name gives -2 and fails the assert.
            int row = Array.FindIndex(rows, r => r.Contains(name)) - 1;
            Assert.True(row >= 0);

            page = page.PostBack("ctl00$ContentPlaceHolder1$grdAlerts", "Select$" + row);
            Assert.Contains("Name: " + name, page.Html);
            Assert.Contains("Subject: Seen", page.Html);

            page = page.ClickImage("btnEntityControlDelete");
            Assert.DoesNotContain(name, page.Html);
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                Assert.False(db.AlertFilters.Any(f => f.ID == filter.ID));
        }
    }
}
