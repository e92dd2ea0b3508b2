/*
 * Sync service contract: started, optionally flagged as startup, and resumed asynchronously from a
 * core context update message.
 */
using ValroLio.Mobile.Core.Messages;
using Microsoft.Extensions.Options;

namespace ValroLio.Mobile.Data.Interfaces
{
    public interface ISyncDataService
    {
        Task ResumeServiceAsync(CoreContextUpdateMessage e, CancellationToken cancellationToken);
        void StartService(bool startup = false);
    }
}
