using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using NorneRia.Classes;
using Xunit;
using static NorneRia.Tests.Rows;
using static NorneRia.Classes.KCEnums;

namespace NorneRia.Tests
{
    /// <summary>The data layer against the started SQL Server stand-in and its seed data.</summary>
    public class DatabaseTests
    {
        [Fact]
        public void ContextReadsTheSeededAdministratorRoleAndSettings()
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                User admin = db.Users.Single(u => u.Username == "admin" && u.Enabled == true);
                Assert.Equal("Administrator", admin.Role.Name);
                // The seeded administrator role holds CanEditRoles and CanDelete but is not the
                // default role; the role tests over HTTP rely on the delete right.
                Assert.True(admin.Role.CanEditRoles && admin.Role.CanDelete && !admin.Role.IsDefaultRole);
                // By name: ConfigTests makes a second default role for a moment while it runs.
                Role seededDefault = db.Roles.Single(r => r.Name == "User");
                Assert.True(seededDefault.IsDefaultRole && !seededDefault.CanViewStatus);
                // The admin reaches Main site through the Bound_Site_Users link table, which is
                // why pages show that site to the admin.
                Assert.Contains(db.Bound_Site_Users.Where(b => b.User_ID == admin.ID), b => b.Site.Name == "Main site");

                DBSettings settings = new DBSettings(db);
                Assert.Equal("ENABLED", settings.Get("USE_ENCRYPT_PASSWORD"));
                // A setting that is absent gives an empty string, not null.
                Assert.Equal("", settings.Get("NO_SUCH_SETTING"));
                // The seed holds no valid licence; KeyConductorTests relies on this for the
                // uncapped number of key conductors.
                Assert.False(settings.License.IsValid);
            }
        }

        [Fact]
        public void SubmitChangesInsertsARowAndReadsItsIdentityBack()
        {
            string name = "Site " + Guid.NewGuid().ToString("N").Substring(0, 8);
            Site site = new Site() { Name = name };
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                db.Sites.InsertOnSubmit(site);
                db.SubmitChanges();
            }
            // The identity is written back into the same Site object during SubmitChanges, so it
            // can be read after that context is gone.
            Assert.True(site.ID > 0);
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                Assert.Equal(name, db.Sites.Single(s => s.ID == site.ID).Name);
                db.Sites.DeleteOnSubmit(db.Sites.Single(s => s.ID == site.ID));
                db.SubmitChanges();
            }
        }

        [Fact]
        public void FindFreeSlotReturnsTheFirstFreePosition()
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                // Cabinet and chains are inserted through Rows in their own contexts; db here only
                // serves FindFreeSlot and Bind.
                KeyConductor kc = NewKeyConductor();
                KeyChain[] chains = { NewKeyChain(), NewKeyChain(), NewKeyChain() };
                try
                {
                    Assert.Equal(1, WebHelpers.FindFreeSlot(db, kc.ID));
                    Bind(db, kc, chains, 1, 3);
                    // With slots 1 and 3 bound, the gap at 2 comes first; once 2 is filled as
                    // well, slots 1 to 3 are all taken and the answer is 4, still within the 12
                    // slots.
                    Assert.Equal(2, WebHelpers.FindFreeSlot(db, kc.ID));
                    Bind(db, kc, new[] { chains[2] }, 2);
                    Assert.Equal(4, WebHelpers.FindFreeSlot(db, kc.ID));
                }
                finally
                {
                    // Cleanup sits in finally so a failed assertion does not leave the cabinet and
                    // its chains behind.
                    RemoveCabinet(kc, chains);
                }
            }
        }

        [Fact]
        public void LogLoginWritesAnEventThatAFreshContextFinds()
        {
            string who = "login " + Guid.NewGuid().ToString("N");
            int adminID;
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                adminID = db.Users.Single(u => u.Username == "admin").ID;
                EventService.LogLogin(db, who, adminID, 0, true);
            }
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                // The message stored on the event contains the name passed to LogLogin, which is
                // how the event is found again.
                Event evt = db.Events.Single(e => e.LogMessage.Contains(who));
                Assert.Equal((byte)KCEventTypeLog.EVENT_USER_LOGON, evt.KCEventType);
                Assert.Equal(adminID, evt.UserID);
            }
        }

        [Fact]
        public void AnEventThatMatchesAnEnabledAlertFilterQueuesAMail()
        {
            // Random identifiers from 1,000,000 to 1,999,999 keep the filter from matching events
            // of other runs. The second event uses kcID + 1: same event type, but a different key
            // conductor, so it must not queue mail.
            int kcID = new Random().Next(1000000, 2000000);
            string matching = "door " + Guid.NewGuid().ToString("N"), other = "door " + Guid.NewGuid().ToString("N");
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                AlertFilter filter = new AlertFilter() { Name = "Test alert", Enabled = true, Order = 1, AlertLevel = 2, KeyConductorID = kcID, KCEventType = (byte)KCEventTypeLog.EVENT_DOOR_OPENED, MailTo = "alerts@localhost", MailSubject = "Door opened" };
                db.AlertFilters.InsertOnSubmit(filter);
                db.SubmitChanges();
                try
                {
                    EventService.SaveLogEntry(db, new LogEntry() { Timestamp = DateTime.Now, LogType = KCEventTypeLog.EVENT_DOOR_OPENED, KeyConductorID = kcID, LogMessage = matching });
                    EventService.SaveLogEntry(db, new LogEntry() { Timestamp = DateTime.Now, LogType = KCEventTypeLog.EVENT_DOOR_OPENED, KeyConductorID = kcID + 1, LogMessage = other });
                }
                finally
                {
                    // The filter is removed before the checks: the mail is queued by SaveLogEntry
                    // itself, so it is already there.
                    db.AlertFilters.DeleteOnSubmit(filter);
                    db.SubmitChanges();
                }
            }
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                MailQueue mail = db.MailQueues.Single(m => m.MailBody.Contains(matching));
                Assert.True(mail.Queued);
                Assert.Equal("alerts@localhost", mail.MailTo);
                Assert.Equal("Door opened", mail.MailSubject);
                // The filter's AlertLevel of 2 is copied onto the matching event.
                Assert.Equal(2, db.Events.Single(e => e.LogMessage == matching).AlertLevel);
                Assert.False(db.MailQueues.Any(m => m.MailBody.Contains(other)));
            }
        }

        [Fact]
        public void LiveStatusFunctionFollowsPicksAndReturns()
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                KeyConductor kc = NewKeyConductor();
                KeyChain chain = NewKeyChain();
                try
                {
                    // The chain sits in slot 5, the Position LiveStatus asserts.
                    Bind(db, kc, new[] { chain }, 5);
                    int adminID = db.Users.Single(u => u.Username == "admin").ID;
                    EventService.InventorySessionStore(db, adminID, kc.ID, chain.ID, true, false);
                    // IDInLocation is NULL after the first call; DBNull turns into an empty string
                    // when concatenated, hence "|admin". After the second call it is -1.
                    Assert.Equal("|admin", LiveStatus(kc.ID));
                    EventService.InventorySessionStore(db, adminID, kc.ID, chain.ID, false, true);
                    Assert.Equal("-1|admin", LiveStatus(kc.ID));
                }
                finally
                {
                    RemoveCabinet(kc, new[] { chain });
                }
            }
        }

        [Fact]
        public void AFaultyStatementComesBackAsSqlException()
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                // The SQL error comes through as a SqlException, without being wrapped.
                Assert.Throws<SqlException>(() => db.ExecuteCommand("SELECT [NoSuchColumn] FROM [dbo].[NoSuchTable]"));
            }
        }

        [Fact]
        public void HourRangesMayRunOverMidnight()
        {
            // A start above the end wraps over midnight: 22 to 6 holds 23:00 and 02:00 but not
            // 10:00, while 8 to 17 is a plain range holding 12:00 but not 18:00. The boundary
            // hours themselves are not checked here.
            Assert.True(EventService.IsHourInRange(22, 6, new DateTime(2025, 1, 1, 23, 0, 0)));
            Assert.True(EventService.IsHourInRange(22, 6, new DateTime(2025, 1, 1, 2, 0, 0)));
            Assert.False(EventService.IsHourInRange(22, 6, new DateTime(2025, 1, 1, 10, 0, 0)));
            Assert.True(EventService.IsHourInRange(8, 17, new DateTime(2025, 1, 1, 12, 0, 0)));
            Assert.False(EventService.IsHourInRange(8, 17, new DateTime(2025, 1, 1, 18, 0, 0)));
        }

        /// <summary>IDInLocation and UsernameLastPicked of the key conductor's one key, as Status.aspx.cs reads them.</summary>
        private static string LiveStatus(int keyConductorID)
        {
            // The function is read with the same KCDataContext connection string the pages use,
            // outside LINQ to SQL.
            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["KCDataContext"].ConnectionString))
            using (SqlCommand cmd = new SqlCommand("SELECT * FROM dbo.fn_GetLiveBarcodesStatusByKeyConductorID(@KeyConductorID)", con))
            {
                cmd.Parameters.Add("@KeyConductorID", System.Data.SqlDbType.Int).Value = keyConductorID;
                con.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // The first row must exist and is the only one read, so the key conductor must
                    // hold exactly one key.
                    Assert.True(reader.Read());
                    Assert.Equal(5, (int)reader["Position"]);
                    Assert.True((bool)reader["Enabled"]);
                    Assert.IsType<DateTime>(reader["PickedDate"]);
                    return reader["IDInLocation"] + "|" + reader["UsernameLastPicked"];
                }
            }
        }

        private static KeyConductor NewKeyConductor()
        {
            // Twelve slots bound the positions FindFreeSlot can return in the test above.
            return Insert(new KeyConductor() { Name = "Test cabinet", Enabled = true, Slots = 12 });
        }

        private static KeyChain NewKeyChain()
        {
            // Every call uses the same label and number; these rows are inserted directly and not
            // through the key chain page.
            return Insert(new KeyChain() { KeyLabel = "999", KeyNumber = "000000000000", Description = "Test key", Enabled = true });
        }
    }
}
