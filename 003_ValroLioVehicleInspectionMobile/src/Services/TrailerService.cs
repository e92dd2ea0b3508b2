/*
 * Reads and saves trailers in the local application store, converting between UI models and store
 * models in both directions. Trailer lists come from ITrailerRequests and are narrowed to a site
 * before reaching the caller's refresh callback. Creating an unmanaged trailer reuses any trailer
 * that already has the same trimmed description. Otherwise it saves a new locally created trailer,
 * then reads it back by description so the caller gets the stored version.
 */
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services;

internal class TrailerService : ITrailerService
{
    private readonly IApplicationStore _store;
    private readonly ITrailerRequests _requests;

    public TrailerService(ITrailerRequests requests, IApplicationStore store)
    {
        _requests = requests;
        _store = store;
    }

    /// <inheritdoc />
    public async Task<TrailerModel> GetTrailerByAssetId(long assetId)
        => TrailerConverter.ToUIModel(await _store.Trailers.SelectTrailerByIdAsync(assetId));

    /// <inheritdoc />
    public async Task<TrailerModel> GetTrailerByDescription(string description)
       => TrailerConverter.ToUIModel(await _store.Trailers.SelectTrailerByDescriptionAsync(description));

    /// <inheritdoc />
    public Task SaveTrailer(TrailerModel trailer)
        => _store.Trailers.SaveAsync(TrailerConverter.ToDataStoreModel(trailer));

    /// <inheritdoc />
    public void GetTrailers(long orgId, long? siteId, Func<List<TrailerModel>, Task> refresh, Action onCompleted = default)
    {
        _requests.GetTrailers(orgId, async (trailers) =>
        {
            // Locally created trailers are kept whatever their site.
            var unmanagedTrailers = trailers.Where(t => t.IsLocallyCreated).ToList();
            // A null siteId keeps every trailer; otherwise only trailers whose SiteId equals it
            // are kept.
            var managedTrailers = siteId == null ? trailers : trailers.Where(t => t.SiteId == siteId.Value).ToList();

            // Locally created trailers come first, so when two entries share an AssetId, the
            // locally created one is kept. For example, with siteId 1, a local trailer (id 5, site
            // 1) appears in both lists and is returned once.
            var dataToReturn = unmanagedTrailers.Concat(managedTrailers)
                .GroupBy(t => t.AssetId)
                .Select(t => t.First())
                .ToList();

            await refresh(dataToReturn);
        }, onCompleted);
    }

    /// <inheritdoc />
    public async Task<(TrailerModel Trailer, bool AlreadyExists)> CreateUnmanagedTrailer(string description, long orgId)
    {
        // Trimming keeps the lookup and the saved description identical.
        string trailerDescription = description.Trim();

        // Check for the existing trailer.
        TrailerModel trailer = await GetTrailerByDescription(trailerDescription);
        // A match returns with AlreadyExists true and nothing is saved.
        if (trailer is not null)
            return (trailer, true);

        // No trailer exists. Create one.
        trailer = new()
        {
            OrganisationId = orgId,
            AssetImageUrl = "asset_trailer.png",
            Description = trailerDescription,
            LastUsed = DateTime.UtcNow,
            IsLocallyCreated = true
        };

        // Save the trailer to the store.
        await SaveTrailer(trailer);

        // Retrieve the trailer we just saved to the store.
        trailer = await GetTrailerByDescription(trailerDescription);

        // Return the trailer.
        return (trailer, false);
    }
}
