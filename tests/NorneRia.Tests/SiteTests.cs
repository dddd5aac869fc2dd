using System.Net.Http;
using Xunit;

namespace NorneRia.Tests
{
    public class SiteTests
    {
        [Fact]
        public void SiteAnswersThroughAspNetWithRoutesRegistered()
        {
            // An extensionless URL reaches its page only through the routes Application_Start registers.
            HttpResponseMessage response = Web.Client().GetAsync("Default").Result;
            Assert.Equal(200, (int)response.StatusCode);
            Assert.True(response.Headers.Contains("X-AspNet-Version"));
            Assert.Contains("__VIEWSTATE", response.Content.ReadAsStringAsync().Result);
        }
    }
}
