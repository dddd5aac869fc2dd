/*
 * KeyConductors.aspx and KeyCops.aspx are driven through FormPage as the administrator, and each
 * saved effect is checked in the database. NewCabinet inserts a 24-slot key conductor directly and
 * binds new chains to given slots. Open finds a cabinet by its name in the search box and selects
 * the first grid row, and Item finds a list's check box by the ID in its value. Every name carries
 * a random tag, so a search returns only the rows of the running test. Key numbers come from
 * KeyNumber, which builds numbers the page's check-digit rule accepts, while a bumped digit gives
 * one it refuses.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using NorneRia.Classes;
using Xunit;

namespace NorneRia.Tests
{
    /// <summary>Key conductors and key chains: list, search, add, edit, delete, bind and move, over HTTP.</summary>
    public class KeyConductorTests
    {
        /// <summary>
        /// This is the grid's full unique name, used as the postback target when a row is selected.
        /// </summary>
        private const string Grid = "ctl00$ContentPlaceHolder1$grdKeyConductors";
        private const string NumberRefused = "The number must be 12 digits, unique, with a valid check digit.";

        private static string Tag() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>A 12-digit number whose last digit is the sum of the others weighted 12..2, modulo 11.</summary>
        private static string KeyNumber()
        {
            // The seed comes from a Guid instead of the clock, so Randoms made in quick succession
            // do not repeat the same digits.
            Random random = new Random(Guid.NewGuid().GetHashCode());
            while (true)
            {
                string digits = string.Concat(Enumerable.Range(0, 11).Select(i => random.Next(10)));
                // Digit i is weighted 12 - i, i.e. 12 down to 2. For example "00000000001" sums to
                // 1 × 2 = 2, which gives "000000000012".
                int check = digits.Select((d, i) => (d - '0') * (12 - i)).Sum() % 11;
                // A remainder of 10 has no single digit, so new digits are drawn until it is below
                // 10.
                if (check < 10) return digits + check;
            }
        }

        /// <summary>A 24-slot key conductor on the given site (default: admin's), with one key chain per given slot.</summary>
        private static KeyConductor NewCabinet(string name, out KeyChain[] chains, int? siteID = null, params int[] slots)
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                KeyConductor kc = new KeyConductor { Name = name, Slots = 24, InterfaceType = 1, SiteID = siteID ?? db.Sites.First(s => s.Name == "Main site").ID };
                db.KeyConductors.InsertOnSubmit(kc);
                // Chains get label "9" plus the slot (slot 5 → "95") and a description naming the
                // cabinet, so the tests can find them.
                chains = slots.Select(s => new KeyChain { KeyLabel = "9" + s, KeyNumber = KeyNumber(), Description = name + " #" + s }).ToArray();
                db.KeyChains.InsertAllOnSubmit(chains);
                // Submitting first gives the cabinet and chains their IDs, which Bind needs;
                // chains pair with the slots in order.
                db.SubmitChanges();
                Rows.Bind(db, kc, chains, slots);
                return kc;
            }
        }

        private static FormPage Open(HttpClient client, string name)
        {
            FormPage page = FormPage.Get(client, "KeyConductors.aspx").Set("txtSearch", name).Post("btnSearch");
            // Select$0 picks the first result, which is the cabinet only because its tagged name
            // is unique.
            return page.PostBack(Grid, "Select$0");
        }

        /// <summary>The name of the list's check box whose value is the given ID.</summary>
        private static string Item(FormPage page, string list, int value)
        {
            // The match is a name attribute ending in list$N, followed in the same tag by
            // value="ID". When nothing matches, Groups[1].Value is an empty string.
            return Regex.Match(page.Html, "name=\"([^\"]*" + list + "\\$\\d+)\"[^>]*value=\"" + value + "\"").Groups[1].Value;
        }

        [Fact]
        public void KeyConductorIsAddedOnTheUsersSiteWithItsLists()
        {
            string name = "KC5 " + Tag();
            HttpClient client = Web.Admin();
            FormPage page = FormPage.Get(client, "KeyConductors.aspx").ClickImage("btnAdd");
            page.Set("txtKCName", name).Set("txtKCSlots", "24").Set("txtKCKCID", "140512103045").Set("ddlInskcLogin", "2").Set("ddlInskcIntType", "2");
            page.ClickImage("btnEntityControlSave");
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                KeyConductor kc = db.KeyConductors.Single(k => k.Name == name);
                // The three bytes are Slots, LoginMethod and InterfaceType, from txtKCSlots and
                // the two drop-downs.
                Assert.Equal(new byte?[] { 24, 2, 2 }, new[] { kc.Slots, kc.LoginMethod, kc.InterfaceType });
                Assert.Equal("140512103045", kc.KCID);
                // No site was entered, so the cabinet must land on the admin's Main site.
                Assert.Equal(db.Sites.First(s => s.Name == "Main site").ID, kc.SiteID);
            }
            Assert.Contains(name, FormPage.Get(client, "KeyConductors.aspx").Set("txtSearch", name).Post("btnSearch").Html);
        }

        [Fact]
        public void WithoutLicenceTheNumberOfKeyConductorsIsNotCapped()
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                Assert.False(new DBSettings(db).License.LimitMaxKeyConductors);
            // The add button being rendered shows the page offers adding with no licence cap.
            Assert.Contains("EntityControl$btnAdd", FormPage.Get(Web.Admin(), "KeyConductors.aspx").Html);
        }

        [Fact]
        public void KeyConductorIsEditedAndItsChainsBoundAndUnbound()
        {
            string name = "KC5 " + Tag();
            KeyChain[] chains;
            KeyConductor kc = NewCabinet(name, out chains, null, 1, 5);
            FormPage page = Open(Web.Admin(), name).ClickImage("btnEdit");
            // Unsetting the first chain's box posts nothing for it, which must unbind it, while
            // the second chain stays checked.
            page.Set("txtKCName", name + "b").Set("ddlEditkcLogin", "17").Unset(Item(page, "chkInsKeyChains", chains[0].ID));
            page.ClickImage("btnEntityControlSave");
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                Assert.Equal((byte)17, db.KeyConductors.Single(k => k.ID == kc.ID).LoginMethod);
                Assert.Equal(name + "b", db.KeyConductors.Single(k => k.ID == kc.ID).Name);
                Assert.Equal(new[] { chains[1].ID }, db.Bound_KeyConductor_KeyChains.Where(b => b.KeyConductor_ID == kc.ID).Select(b => b.KeyChain_ID).ToArray());
            }
        }

        [Fact]
        public void KeyConductorIsDeletedAndTheListComesBack()
        {
            string name = "KC5 " + Tag();
            KeyChain[] chains;
            KeyConductor kc = NewCabinet(name, out chains, null, 1);
            FormPage page = Open(Web.Admin(), name).ClickImage("btnEntityControlDelete");
            Assert.Contains("txtSearch", page.Html);
            // After a delete the page shows the search list again instead of the form view, and
            // the cabinet's bindings go with it.
            Assert.DoesNotContain("fvwKeyConductor", page.Html);
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                Assert.False(db.KeyConductors.Any(k => k.ID == kc.ID));
                Assert.False(db.Bound_KeyConductor_KeyChains.Any(b => b.KeyConductor_ID == kc.ID));
            }
        }

        [Fact]
        public void KeyConductorsAreSearchedFilteredBySiteAndPaged()
        {
            string tag = Tag();
            Site site = Rows.Insert(new Site { Name = "KC5 site " + tag });
            KeyChain[] none;
            NewCabinet("KC5 " + tag + " main", out none);
            NewCabinet("KC5 " + tag + " other", out none, site.ID);
            // The test keeps the cookie container so it can read the GridPageSize cookie the page
            // sets.
            CookieContainer cookies = new CookieContainer();
            FormPage page = FormPage.Get(Web.Admin(cookies), "KeyConductors.aspx").Set("txtSearch", tag).Post("btnSearch");
            Assert.Contains(tag + " main", page.Html);
            Assert.Contains(tag + " other", page.Html);
            // The site filter is applied by postback and must hide the cabinet on Main site.
            page = page.Set("ddlSiteFilter", site.ID.ToString()).PostBack("ddlSiteFilter");
            Assert.DoesNotContain(tag + " main", page.Html);
            Assert.Contains(tag + " other", page.Html);
            page.Set("ddlGridPageSize", "30").PostBack("ddlGridPageSize");
            Assert.Equal("30", cookies.GetCookies(Web.Address)["GridPageSize"].Value);
        }

        [Fact]
        public void KeyChainIsAddedAndBoundToTheFirstFreeSlot()
        {
            string name = "KC5 " + Tag(), number = KeyNumber();
            KeyChain[] chains;
            KeyConductor kc = NewCabinet(name, out chains, null, 1);
            FormPage page = FormPage.Get(Web.Admin(), "KeyCops.aspx").ClickImage("btnAdd");
            // A checked box posts its value, so the cabinet's box is set to the cabinet ID.
            page.Set("txtiSolviRioKeyLabel", "501").Set("txtiSolviRioKeyNumber", number).Set("txtiSolviRioDescription", name).Set(Item(page, "chkListKC_BndKCKC", kc.ID), kc.ID.ToString());
            page = page.Set("Download", "ediSKCDownloadDaily").Set("ediSKCDownloadHour", "14").ClickImage("btnEntityControlSave");
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                KeyChain chain = db.KeyChains.Single(k => k.KeyNumber == number);
                // Slot 1 already holds a chain, so the first free slot is 2.
                Assert.Equal(2, db.Bound_KeyConductor_KeyChains.Single(b => b.KeyChain_ID == chain.ID).Slot);
                // The query only finds the row if DownloadHour is 14 as well; DownloadRadio 1
                // stands for the daily choice posted here.
                Assert.Equal(1, db.ExecuteQuery<int>("SELECT DownloadRadio FROM KeyChain WHERE ID = {0} AND DownloadHour = 14", chain.ID).Single());
            }
            Assert.Matches("ediSKCDownloadDaily\"[^>]*checked", page.Html);
            // A fresh add form must not carry over the cabinet ticked in the last save.
            Assert.DoesNotMatch("chkListKC_BndKCKC\\$\\d+\"[^>]*checked", page.ClickImage("btnAdd").Html);
        }

        [Fact]
        public void ChainIsMovedToAFreeSlotThroughThePositionPopup()
        {
            string name = "KC5 " + Tag();
            KeyChain[] chains;
            KeyConductor kc = NewCabinet(name, out chains, null, 1, 2);
            Bound_KeyConductor_KeyChain bound;
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                bound = db.Bound_KeyConductor_KeyChains.Single(b => b.KeyChain_ID == chains[0].ID);
            FormPage page = Open(Web.Admin(), name);
            // The grid renders each binding's ID in a KCKC_ID attribute, the value the popup
            // needs.
            Assert.Contains("KCKC_ID=\"" + bound.ID + "\"", page.Html);
            // The hidden field and hidden button are posted as the page's script would, to open
            // the position popup.
            page = page.Set("hdnPositionBoundKCKC", bound.ID.ToString()).Post("btnPositionHidden2");
            // The popup offers free slots as "position:N" options: 7 is free, while 2 holds the
            // second chain.
            Assert.Contains("= position:7<", page.Html);
            Assert.DoesNotContain("= position:2<", page.Html);
            page.Set("ddlPosition", "7").Post("btnPosOK");
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                Assert.Equal(7, db.Bound_KeyConductor_KeyChains.Single(b => b.ID == bound.ID).Slot);
        }

        [Fact]
        public void PositionPopupOffersTwelveSlotsWhenTheConductorHasNoCount()
        {
            string name = "KC5 " + Tag();
            KeyChain[] chains;
            KeyConductor kc = NewCabinet(name, out chains, null, 1);
            int bound;
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                db.KeyConductors.Single(k => k.ID == kc.ID).Slots = null;
                db.SubmitChanges();
                bound = db.Bound_KeyConductor_KeyChains.Single(b => b.KeyChain_ID == chains[0].ID).ID;
            }
            FormPage page = Open(Web.Admin(), name).Set("hdnPositionBoundKCKC", bound.ToString()).Post("btnPositionHidden2");
            // With Slots null the popup falls back to 12 positions, so 12 is offered and 13 is
            // not.
            Assert.Contains("= position:12<", page.Html);
            Assert.DoesNotContain("= position:13<", page.Html);
        }

        [Fact]
        public void KeyNumberWithABadCheckDigitOrADuplicateIsRefused()
        {
            string name = "KC5 " + Tag(), number = KeyNumber();
            KeyChain[] chains;
            NewCabinet(name, out chains, null, 1);
            // The last digit is raised by one, with 9 wrapping to 0. Any change below 10 is not a
            // multiple of 11, so the check digit can no longer match.
            string bad = number.Substring(0, 11) + (number[11] == '9' ? '0' : (char)(number[11] + 1));
            FormPage page = FormPage.Get(Web.Admin(), "KeyCops.aspx").ClickImage("btnAdd").Set("txtiSolviRioKeyLabel", "502").Set("txtiSolviRioDescription", name);
            // Both attempts post from the same add form, because the refused page is not reused
            // for the second one.
            Assert.Contains(NumberRefused, page.Set("txtiSolviRioKeyNumber", bad).ClickImage("btnEntityControlSave").Html);
            // This is the number of a chain already stored, so the refusal here comes from the
            // duplicate and not from the check digit.
            Assert.Contains(NumberRefused, page.Set("txtiSolviRioKeyNumber", chains[0].KeyNumber).ClickImage("btnEntityControlSave").Html);
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
                Assert.False(db.KeyChains.Any(k => k.Description == name));
        }
    }
}
