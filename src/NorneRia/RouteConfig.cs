/*
 * Enables FriendlyUrls extension-less routing with automatic redirect off, ignores one URL
 * pattern, and maps one MVC route with controller and action defaults from EncodedStringTable and
 * an optional id.
 */
namespace NorneRia
{
	using System.Web;
	using System.Web.Mvc;
	using System.Web.Routing;
	using Microsoft.AspNet.FriendlyUrls;

	public static class RouteConfig
	{
		public static void RegisterRoutes(RouteCollection routes)
		{
			// Routing rules for FriendlyUrls
			FriendlyUrlSettings settings = new FriendlyUrlSettings();
			// With redirect off, URLs that still carry the .aspx extension are served directly
			// instead of being redirected.
			settings.AutoRedirectMode = RedirectMode.Off;
			routes.EnableFriendlyUrls(settings);

			routes.IgnoreRoute(EncodedStringTable.GetEntry(24580));

			routes.MapRoute(
				name: EncodedStringTable.GetEntry(24803),
				url: EncodedStringTable.GetEntry(24811),
				defaults: new
				{
					controller = EncodedStringTable.GetEntry(24774),
					action = EncodedStringTable.GetEntry(24779),
					id = UrlParameter.Optional,
				});
		}
	}
}
