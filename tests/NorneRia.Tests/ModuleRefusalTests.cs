/*
 * Checks that the seeded admin, whose licence allows neither Inventory nor Reservation, is sent
 * away from both pages while staying logged in and sees neither module's menu.
 */
using System.Net.Http;
using NorneRia.Classes;
using Xunit;

namespace NorneRia.Tests
{
    /// <summary>Inventory and Reservation refused over HTTP to the seeded admin, as no licence is stored.</summary>
    public class ModuleRefusalTests
    {
        private static FormPage Open(string page)
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                DBSettings settings = new DBSettings(db);
                // Precondition: the stored licence allows neither module, or the refusal under
                // test would not apply.
                Assert.False(settings.License.AllowInventoryModule || settings.License.AllowReservationModule);
            }
            HttpClient client = Web.Admin();
            FormPage landed = FormPage.Get(client, page);
            Assert.Contains("btnLogout2", FormPage.Get(client, "Login").Html);
            Assert.DoesNotContain("mnuInventory", landed.Html);
            Assert.DoesNotContain("mnuReservation", landed.Html);
            return landed;
        }

        [Fact]
        public void InventoryLandsOnTheLogInPage()
        {
            // Url is where the request ended: Inventory lands on the log-in page and Reservation
            // on the start page.
            Assert.EndsWith("/Login.aspx", Open("Inventory").Url);
        }

        [Fact]
        public void ReservationLandsOnTheStartPage()
        {
            Assert.EndsWith("/Default.aspx", Open("Reservation.aspx").Url);
        }
    }
}
