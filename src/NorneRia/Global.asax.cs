using System;
using System.Web;
using System.Web.Http;
using System.Web.Optimization;
using System.Web.Routing;
using NLog;

namespace NorneRia
{
    public class Global : HttpApplication
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        void Application_Start(object sender, EventArgs e)
        {
            // Page routes first: the friendly URLs and the ignore rule come before the API routes.
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            GlobalConfiguration.Configure(WebApiConfig.Register);
            try
            {
                BundleConfig.RegisterBundles(BundleTable.Bundles);
            }
            catch (TypeLoadException ex)
            {
                // Mono's System.Web.Extensions has no ScriptManager.ScriptResourceMapping, so the method
                // can't be compiled there and no bundle is registered.
                logger.Warn(ex, "BundleConfig.RegisterBundles");
            }
            logger.Info("Application_Start");
        }
    }
}
