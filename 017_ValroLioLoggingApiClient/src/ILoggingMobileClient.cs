/*
 * Exposes one repository per area of the logging API: Zendesk, security tokens, SalesForce and app
 * logs.
 */
using ValroLio.Logging.Api.Client.Interfaces;

namespace ValroLio.Logging.Api.Client
{
    public interface ILoggingMobileClient
    {
        IZendeskRepository Zendesk { get; }

        ISecurityTokenRepository SecurityToken { get; }

        ISalesForceRepository SalesForce { get; }

        IAppLogsRepository AppLogsRepository { get; }
    }
}
