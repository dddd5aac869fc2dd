// Small replacement for Microsoft.AspNet.FriendlyUrls, which the package registry does not serve.
// Only what the site calls: an extensionless URL is served by the .aspx of the same name when it exists;
// a request for the .aspx itself is left as it is (the site runs with AutoRedirectMode Off).
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.Routing;

namespace Microsoft.AspNet.FriendlyUrls
{
    public enum RedirectMode { Off, Temporary, Permanent }

    public class FriendlyUrlSettings
    {
        public RedirectMode AutoRedirectMode { get; set; }
    }

    public static class RouteCollectionExtensions
    {
        public static void EnableFriendlyUrls(this RouteCollection routes, FriendlyUrlSettings settings)
        {
            routes.Add(new FriendlyUrlRoute());
        }
    }

    internal class FriendlyUrlRoute : RouteBase
    {
        public override RouteData GetRouteData(HttpContextBase httpContext)
        {
            string path = httpContext.Request.AppRelativeCurrentExecutionFilePath.TrimEnd('/');
            if (path.Length < 3 || Path.HasExtension(path) || !HostingEnvironment.VirtualPathProvider.FileExists(path + ".aspx"))
                return null;
            return new RouteData(this, new PageRouteHandler(path + ".aspx", false));
        }

        public override VirtualPathData GetVirtualPath(RequestContext requestContext, RouteValueDictionary values)
        {
            return null;
        }
    }
}
