// Small replacement for System.Web.Optimization, which the package registry does not serve.
// Only what the site calls: bundles are kept in BundleTable.Bundles, and BundleModule (registered in
// Web.config) serves a request for a bundle's virtual path as the concatenation of its files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    public class Bundle
    {
        private readonly List<string> files = new List<string>();
        private readonly string contentType;

        protected Bundle(string virtualPath, string contentType)
        {
            Path = virtualPath;
            this.contentType = contentType;
        }

        public string Path { get; private set; }

        public Bundle Include(params string[] virtualPaths)
        {
            files.AddRange(virtualPaths);
            return this;
        }

        /// <summary>
        /// Unlike System.Web.Optimization, which minifies and caches a bundle's response when
        /// optimizations are enabled, this stub writes each existing file's raw text followed by a
        /// newline on every request, with no minification or caching.
        /// </summary>
        internal void Write(HttpResponse response)
        {
            response.ContentType = contentType;
            foreach (string file in files.Where(f => f.Length > 0 && File.Exists(HostingEnvironment.MapPath(f))))
                response.Write(File.ReadAllText(HostingEnvironment.MapPath(file)) + "\n");
        }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath, "text/css") { }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath, "text/javascript") { }
    }

    public class BundleCollection : List<Bundle> { }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();
    }

    public class BundleModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.BeginRequest += (sender, e) =>
            {
                HttpContext context = ((HttpApplication)sender).Context;
                Bundle bundle = BundleTable.Bundles.FirstOrDefault(b => b.Path.Length > 0 &&
                    string.Equals(b.Path, context.Request.AppRelativeCurrentExecutionFilePath, StringComparison.OrdinalIgnoreCase));
                if (bundle == null) return;
                bundle.Write(context.Response);
                application.CompleteRequest();
            };
        }

        public void Dispose() { }
    }
}
