/*
 * Holds module name strings; HttpClientModule reports the HttpClient entry as its IModuleMarker
 * name.
 */
namespace ValroLio.Modules
{
    public static class ModuleNames
    {
        public const string Config = "Sollazo.Config";

        public const string ConfigApiClient = "Sollazo.Config.Api.IConfigApiClient";

        public const string HttpClient = "System.Net.Http.HttpClient";

        public const string MobileAuthentication = "Sollazo.Mobile.Authentication";

        public const string Reactive = "Sollazo.Reactive";
    }
}
