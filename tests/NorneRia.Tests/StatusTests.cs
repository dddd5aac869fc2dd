/*
 * Tests the Status page and the synchronize page over HTTP against throwaway cabinets. NewCabinet
 * builds a 30-slot cabinet with chains in slots 1, 2 and 30 and records their states through
 * EventService. Each test opens the cabinet by choosing it in the dropdown, then reads or ticks
 * slots through the control names Cell computes. Every test removes its cabinets and chains in a
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using NorneRia.Classes;
using Xunit;
using static NorneRia.Tests.Rows;

namespace NorneRia.Tests
{
    /// <summary>Status (live slots, search, details, remote release) and synchronize jobs over HTTP.</summary>
    public class StatusTests
    {
        /// <summary>
        /// Positions that get chains; slot 3 stays empty and slot 30 is the last of the 30.
        /// </summary>
        private static readonly int[] Slots = { 1, 2, 30 };

        /// <summary>A 30-slot key conductor on admin's site: slot 1 returned (in), slot 2 picked by admin (out), slot 30 never moved (in).</summary>
        private static KeyConductor NewCabinet(out KeyChain[] chains, byte interfaceType = 0, DateTime? nextSync = null)
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                int adminID = db.Users.Single(u => u.Username == "admin").ID;
                // interfaceType and nextSync let the synchronize test make cabinets in different
                // sync states. The site is found by the name Main site, so First throws if no site
                // has that name.
                KeyConductor kc = new KeyConductor { Name = "Status " + tag, Enabled = true, Slots = 30, InterfaceType = interfaceType, NextSync = nextSync,
                    SiteID = db.Sites.First(s => s.Name == "Main site").ID };
                db.KeyConductors.InsertOnSubmit(kc);
                chains = Slots.Select(s => new KeyChain { KeyLabel = "L" + s + tag, KeyNumber = s + tag, Description = "Key " + s, Enabled = true }).ToArray();
                db.KeyChains.InsertAllOnSubmit(chains);
                // Saving before Bind and the session calls gives the cabinet and chains the IDs
                // those calls use.
                db.SubmitChanges();
                Bind(db, kc, chains, Slots);
                EventService.InventorySessionStore(db, adminID, kc.ID, chains[0].ID, false, true);
                EventService.InventorySessionStore(db, adminID, kc.ID, chains[1].ID, true, false);
                return kc;
            }
        }

        private static FormPage Open(HttpClient client, KeyConductor kc)
        {
            // The choice of cabinet takes effect by posting back through the dropdown itself.
            return FormPage.Get(client, "Status.aspx").Set("cmbKeyConductor", kc.ID.ToString()).PostBack("cmbKeyConductor");
        }

        private static string Cell(int position)
        {
            // Slots sit 12 to a row. Position 30 gives 29 / 12 + 1 = 3 and 29 % 12 + 1 = 6, so
            // SingleRow3$slot6$; position 1 gives SingleRow1$slot1$.
            return "SingleRow" + ((position - 1) / 12 + 1) + "$slot" + ((position - 1) % 12 + 1) + "$";
        }

        /// <summary>The status text the page shows in a slot ("" when empty).</summary>
        private static string SlotText(FormPage page, int position)
        {
            // Rendered ids use _ where posted names use $, hence the Replace. A label that is not
            // found gives no match and an empty group value.
            return Regex.Match(page.Html, Cell(position).Replace("$", "_") + "lblStatus\"[^>]*>([^<]*)<").Groups[1].Value;
        }

        private static string Label(FormPage page, string id)
        {
            // Text of the first element whose id ends in an underscore plus id, or "" when there
            // is none.
            return Regex.Match(page.Html, "_" + id + "\"[^>]*>([^<]*)<").Groups[1].Value;
        }

        private static FormPage ShowInfo(FormPage page, params int[] positions)
        {
            // Ticks are added to the page's fields, so boxes ticked by an earlier ShowInfo on the
            // same page stay ticked.
            foreach (int p in positions) page.Set(Cell(p) + "chkSlot", "on");
            return page.Post("btnShowInfo");
        }

        [Fact]
        public void StatusShowsEverySlotInOrOut()
        {
            KeyConductor kc = NewCabinet(out KeyChain[] chains);
            try
            {
                FormPage page = Open(Web.Admin(), kc);
                Assert.Equal("In", SlotText(page, 1));
                Assert.Equal("Out", SlotText(page, 2));
                // Slot 3 has no chain, so it shows no status.
                Assert.Equal("", SlotText(page, 3));
                Assert.Equal("In", SlotText(page, 30));
            }
            finally { RemoveCabinet(kc, chains); }
        }

        [Fact]
        public void SearchKeepsOnlyMatchingSlots()
        {
            KeyConductor kc = NewCabinet(out KeyChain[] chains);
            try
            {
                // The label is searched in lower case, so the search must ignore case, and slots
                // that do not match show no status.
                FormPage page = Open(Web.Admin(), kc).Set("txtSearch", chains[1].KeyLabel.ToLower()).Post("btnSearch");
                Assert.Equal("Out", SlotText(page, 2));
                Assert.Equal("", SlotText(page, 1));
                Assert.Equal("", SlotText(page, 30));
            }
            finally { RemoveCabinet(kc, chains); }
        }

        [Fact]
        public void DetailsShowOneSlotOrTheCountOfSeveral()
        {
            KeyConductor kc = NewCabinet(out KeyChain[] chains);
            try
            {
                FormPage page = ShowInfo(Open(Web.Admin(), kc), 2);
                Assert.Equal("Out", Label(page, "lblDetailsStatus"));
                Assert.Equal(chains[1].KeyLabel, Label(page, "lblDetailsLabel"));
                Assert.StartsWith("Currently out at: admin", Label(page, "lblCurrentLocation"));
                // No release panel is offered for slot 2, which is out.
                Assert.DoesNotContain("pnlRemoteRelease", page.Html);
                // Slot 2 is still ticked from the earlier post, so adding 30 selects two
                // positions.
                page = ShowInfo(page, 30);
                Assert.Equal("2 positions are selected", Label(page, "lblDetailsPosition"));
            }
            finally { RemoveCabinet(kc, chains); }
        }

        [Fact]
        public void RemoteReleaseReachesTheKCService()
        {
            KeyConductor kc = NewCabinet(out KeyChain[] chains);
            try
            {
                FormPage page = ShowInfo(Open(Web.Admin(), kc), 1);
                // The release goes to whatever user value the dropdown field already carries.
                string user = page.Fields[page.FieldName("ddlRemoteReleaseUser")];
                page = page.Set("optRemoteReleaseReason", "3").Post("btnRemoteRelease");
                Assert.Contains("value=\"Dispatched\"", page.Html);
                string line = "RemoteRelease keyconductorID=" + kc.ID + " solvirioID=" + chains[0].ID + " userID=" + user + " reasonCode=3";
                string log = (Environment.GetEnvironmentVariable("NORNERIA_RUN") ?? "/tmp/norneria") + "/kcservice.log";
                // The line appears in the service's log after the post returns, so the log is
                // polled up to 20 times 250 ms, about 5 seconds, before the final assert.
                for (int i = 0; i < 20 && !File.ReadAllText(log).Contains(line); i++) Thread.Sleep(250);
                Assert.Contains(line, File.ReadAllText(log));
            }
            finally { RemoveCabinet(kc, chains); }
        }

        [Fact]
        public void ARoleWithoutRemoteReleaseGetsNoReleasePanel()
        {
            KeyConductor kc = NewCabinet(out KeyChain[] chains);
            string name = "st" + Guid.NewGuid().ToString("N").Substring(0, 10);
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                // The role sets only CanViewStatus, so it can view status but is given no other
                // rights.
                Role role = new Role { Name = name, CanViewStatus = true };
                db.Roles.InsertOnSubmit(role);
                db.SubmitChanges();
                User user = new User { Username = name, Password = "pw", Enabled = true, RoleID = role.ID };
                db.Users.InsertOnSubmit(user);
                db.SubmitChanges();
                // Binding the user to the cabinet's site lets that user see the cabinet.
                db.Bound_Site_Users.InsertOnSubmit(new Bound_Site_User { User_ID = user.ID, Site_ID = kc.SiteID.Value });
                db.SubmitChanges();
            }
            try
            {
                HttpClient client = Web.Client();
                FormPage.Get(client, "Login").Set("Login1$UserName", name).Set("Login1$Password", "pw").Post("Login1$LoginButton");
                FormPage page = ShowInfo(Open(client, kc), 1);
                Assert.Equal("In", Label(page, "lblDetailsStatus"));
                Assert.DoesNotContain("pnlRemoteRelease", page.Html);
            }
            finally
            {
                RemoveCabinet(kc, chains);
                using (KCDataDataContext db = WebHelpers.CreateDataContext())
                {
                    // Rows are deleted by name with SQL; the user goes first, as it refers to the
                    // role through RoleID.
                    db.ExecuteCommand("DELETE FROM [dbo].[User] WHERE [Username] = {0}", name);
                    db.ExecuteCommand("DELETE FROM [dbo].[Role] WHERE [Name] = {0}", name);
                }
            }
        }

        [Fact]
        public void SynchronizeShowsEachCabinetsState()
        {
            KeyConductor due = NewCabinet(out KeyChain[] dueChains, 1);
            // Both cabinets use interface type 1. The one without NextSync must show Sync.
            // required, and the one with NextSync set must show Sync. scheduled.
            KeyConductor scheduled = NewCabinet(out KeyChain[] scheduledChains, 1, DateTime.Now);
            try
            {
                string html = FormPage.Get(Web.Admin(), "synchronize.aspx").Html;
                Assert.Matches(due.Name + @"</td>\s*<td>.*?</td>\s*<td>Sync. required</td>", html);
                Assert.Matches(scheduled.Name + @"</td>\s*<td>.*?</td>\s*<td>Sync. scheduled</td>", html);
            }
            finally
            {
                RemoveCabinet(due, dueChains);
                RemoveCabinet(scheduled, scheduledChains);
            }
        }
    }
}
