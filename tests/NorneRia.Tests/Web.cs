using System;
using System.Net;
using System.Net.Http;

namespace NorneRia.Tests
{
    /// <summary>The started site, as a browser reaches it.</summary>
    internal static class Web
    {
        internal static readonly Uri Address = new Uri("http://127.0.0.1:8080/");

        internal static HttpClient Client(CookieContainer cookies = null)
        {
            HttpClientHandler handler = new HttpClientHandler { CookieContainer = cookies ?? new CookieContainer(), AllowAutoRedirect = true };
            return new HttpClient(handler) { BaseAddress = Address, Timeout = TimeSpan.FromSeconds(60) };
        }
    }
}
