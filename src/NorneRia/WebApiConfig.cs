namespace NorneRia
{
	using System.Web.Http;

	public static class WebApiConfig
	{
		/// <summary>
		/// Attribute routes are registered before the default route, so they are matched first.
		/// </summary>
		public static void Register(HttpConfiguration config)
		{
			// Web API configuration and services

			// Web API attribute routes
			// Be aware that this might make your routing information less controlled and obvious
			config.MapHttpAttributeRoutes();

			// Web API default route
			config.Routes.MapHttpRoute(
				name: EncodedStringTable.GetEntry(24781),
				routeTemplate: EncodedStringTable.GetEntry(24760),
				defaults: new
				{
					id = RouteParameter.Optional
				});
		}
	}
}
