/*
 * Defines the shared mobile context, which holds the data centre, environment, user token and the
 * connectivity and authentication state, and is updated from a CoreContextUpdateMessage.
 */
using ValroLio.Mobile.Core.Messages;
using System.Threading;
using System.Threading.Tasks;

namespace ValroLio.Mobile.Core.Interfaces
{
    public interface ICoreContext
    {
        string DataCentre { get; set; }

        string Environment { get; set; }

        bool IsConnected { get; }

        bool IsAuthenticated { get; }

        string UserToken { get; set; }

        Task UpdateCoreContext(CoreContextUpdateMessage e, CancellationToken cancellationToken);
    }
}
