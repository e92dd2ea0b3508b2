using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.LiteDB.Synchronization;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

/// <summary>
/// The app's stores over one database.
/// </summary>
public interface IApplicationStore
{
    IInspectionStore Inspections { get; }
    ISyncStore<SyncCache> SyncCache { get; }
    IStepLibraryStore StepLibrary { get; }
    ITemplateStore Templates { get; }
    ITrailerStore Trailers { get; }
    IVehicleStore Vehicles { get; }
    IMediaStore Media { get; }
    IOpenIssueStore OpenIssue { get; }
    ICommentStore CommentStore { get; }

    /// <summary>
    /// Clears every store except the sync store.
    /// </summary>
    Task ClearAllData();
}
