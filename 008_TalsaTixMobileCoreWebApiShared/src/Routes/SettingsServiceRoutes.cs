/*
 * Route table for the Settings/lookup controller. Each action string is paired with that
 * controller name and HTTP GET in a static route definition, built once when the nested class is
 * initialised. Both action paths contain a {token} placeholder.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Routes
{
	public class SettingsServiceRoutes
	{
		public SettingsServiceRoutes()
		{
		}

		public class Organisation
		{
			public const string ControllerName = "Settings/lookup";
			public const string GetOrganisation = "GetOrganisation/{token}";
			public const string GetOrganisationByWorkerId = "OrganisationByWorkerId/{token}";

			public static readonly WebRouteDefinition GetOrganisationRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{GetOrganisation}");
			public static readonly WebRouteDefinition GetOrganisationByWorkerIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{GetOrganisationByWorkerId}");
		}
	}
}
