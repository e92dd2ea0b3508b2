/*
 * Shared header name for data-centre routing and the authorization scheme.
 */
namespace ValroLio.Clients.Constants
{
    internal static class ClientConstants
    {
        public const string DataCentreKey = "TargetDataCentre";
        public const string HttpAuthenticationType = "Bearer";
    }
}
