/*
 * Gives one entry point to the local stores. All of them are built in the constructor over the
 * same IDataStore, so they share one database. Each store gets its own typed logger from the
 * factory, and only the vehicle, trailer, inspection and template stores also receive the
 * preferences. ClearAllData empties eight of these stores one after another; the sync store is not
 * one of them.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.LiteDB.Synchronization;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage;

// ReSharper disable once InconsistentNaming
class ApplicationStore : IApplicationStore
{
    private readonly IInspectionStore _inspectionStore;
    private readonly ISyncStore<ValroLio.Mobile.Data.LiteDB.Synchronization.SyncCache> _syncStore;
    private readonly IStepLibraryStore _stepLibraryStore;
    private readonly IDataStore _store;
    private readonly ITemplateStore _templateStore;
    private readonly ITrailerStore _trailerStore;
    private readonly IVehicleStore _vehicleStore;
    private readonly IMediaStore _mediaStore;
    private readonly IOpenIssueStore _openIssueStore;
    private readonly ICommentStore _commentStore;

    /// <summary>
    /// The stores are created here, not injected, so every store in this instance works over the
    /// store and preferences passed to this constructor.
    /// </summary>
    public ApplicationStore(ILoggerFactory logger, IDataStore store, IPreferences preferences)
    {
        _store = store;
        _vehicleStore = new VehicleStore(logger.CreateLogger<VehicleStore>(), store, preferences);
        _trailerStore = new TrailerStore(logger.CreateLogger<TrailerStore>(), store, preferences);
        _inspectionStore = new InspectionStore(logger.CreateLogger<InspectionStore>(), store, preferences);
        _templateStore = new TemplateStore(logger.CreateLogger<TemplateStore>(), store, preferences);
        _stepLibraryStore = new StepLibraryStore(logger.CreateLogger<StepLibraryStore>(), store);
        _syncStore = new LiteSyncStore(logger.CreateLogger<LiteSyncStore>(), store);
        _mediaStore = new MediaStore(logger.CreateLogger<MediaStore>(), store);
        _openIssueStore = new OpenIssueStore(logger.CreateLogger<OpenIssueStore>(), store);
        _commentStore = new CommentStore(logger.CreateLogger<CommentStore>(), store);
    }

    /// <summary>
    /// Each property returns the single instance made in the constructor, so repeated reads give
    /// the same object.
    /// </summary>
    public IInspectionStore Inspections => _inspectionStore;
    public ISyncStore<ValroLio.Mobile.Data.LiteDB.Synchronization.SyncCache> SyncCache => _syncStore;

    public IStepLibraryStore StepLibrary => _stepLibraryStore;

    public ITemplateStore Templates => _templateStore;

    public ITrailerStore Trailers => _trailerStore;

    public IVehicleStore Vehicles => _vehicleStore;
    public IMediaStore Media => _mediaStore;

    public IOpenIssueStore OpenIssue => _openIssueStore;
    
    public ICommentStore CommentStore => _commentStore;

    /// <summary>
    /// Clears the stores in a fixed order, from comments through to vehicles, and awaits each one
    /// before starting the next. If one ClearData throws, the stores after it are not cleared,
    /// while the stores before it stay empty. The sync cache is kept.
    /// </summary>
    public async Task ClearAllData()
    {
        await CommentStore.ClearData();
        await OpenIssue.ClearData();
        await Media.ClearData();
        await StepLibrary.ClearData();
        await Inspections.ClearData();
        await Templates.ClearData();
        await Trailers.ClearData();
        await Vehicles.ClearData();
    }
}
