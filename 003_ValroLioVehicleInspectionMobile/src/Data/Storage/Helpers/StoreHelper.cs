/*
 * Prunes the local store of vehicles and trailers whose asset IDs are absent from an incoming
 * list, then cascades the removal to their inspection results, step media, open issues and issue
 * media. Each public method selects candidates that are not locally created and passes them
 * through GetAssetsToDelete, which holds back assets with unsynced local inspections. It then
 * deletes the assets and calls RemoveData. Only the deletion phase is wrapped in try/catch, so
 * failures there are logged and swallowed, while failures in the selects or the sync lookup reach
 * the caller.
 */
using System.Linq.Expressions;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage.Helpers;

public static class StoreHelper
{
    public static async Task RemoveUnlinkedVehicles(IDataStore store, ILogger logger, List<VehicleData> data)
    {
        // An empty data list makes every stored vehicle that is not locally created a candidate
        // for removal.
        var assetIdsInData = data.Select(v => v.AssetId).ToList();
        logger.LogDebug("Assets count: {count}", assetIdsInData.Count);
		// Like the trailer query, this select excludes locally created vehicles, so they are never
		// candidates.
		var unlinkedAssets = await store.SelectAsync<VehicleData>(x => !assetIdsInData.Contains(x.AssetId) && x.IsLocallyCreated == false);
		var assetsToDelete = unlinkedAssets.Select(v => v.AssetId).ToList();
		logger.LogDebug("Assets to be removed count: {count}", assetsToDelete.Count);

		// Returning here skips the sync lookup and all deletes when every stored vehicle is still
		// linked.
		if (!assetsToDelete.Any())
        {
            return;
        }

        // The reduced list may be empty when every candidate has unsynced work; the later Contains
        // predicates then match nothing.
        assetsToDelete = await GetAssetsToDelete(store, logger, assetsToDelete);

        try
        {
            // Locally created vehicles are kept; they are not in the delete list, so RemoveData
            // leaves their inspections and issues.
            var removeCount = await store.DeleteAsync<VehicleData>(x => assetsToDelete.Contains(x.AssetId) && x.IsLocallyCreated == false);
            logger.LogDebug("Remove vehicles count: {count}", removeCount);

            await RemoveData(store, logger, assetsToDelete);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to remove vehicles.");
        }
    }

    public static async Task RemoveUnlinkedTrailers(IDataStore store, ILogger logger, List<TrailerData> data)
    {
        var assetIdsInData = data.Select(v => v.AssetId).ToList();
        logger.LogDebug("Assets count: {count}", assetIdsInData.Count);
        var unlinkedAssets = await store.SelectAsync<TrailerData>(x => !assetIdsInData.Contains(x.AssetId) && x.IsLocallyCreated == false);
        var assetsToDelete = unlinkedAssets.Select(v => v.AssetId).ToList();
        logger.LogDebug("Assets to be removed count: {count}", assetsToDelete.Count);

        if (!assetsToDelete.Any())
        {
            return;
        }


        assetsToDelete = await GetAssetsToDelete(store, logger, assetsToDelete);

        try
        {
            var removeCount = await store.DeleteAsync<TrailerData>(v => assetsToDelete.Contains(v.AssetId));
            logger.LogDebug("Remove count: {count}", removeCount);

            await RemoveData(store, logger, assetsToDelete);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to remove trailers.");
        }
    }

    private static async Task<List<long>> GetAssetsToDelete(IDataStore store, ILogger logger, List<long> assetsToDelete)
    {
        // Only locally created inspections on the candidate assets are looked up; assets with none
        // of them pass through unchanged.
        var inspections = await store.SelectAsync<InspectionResultData>(x => assetsToDelete.Contains(x.AssetId) && x.IsLocallyCreated == true);
        logger.LogDebug("Linked inspection count: {count}", inspections.Count);

        if (inspections.Count > 0)
        {
            // if any inspection is in offline state, the asset should not be deleted
            var syncHelper = ServiceLocator.Get<ISyncHelper>();
            var inspectionsIds = inspections.Select(x => x.Id).ToList();
            // HasSynced returns pairs keyed by inspection Id; a false value marks that inspection
            // unsynced, and its asset is dropped from the list. Example: candidates [7, 9] with
            // unsynced inspection 42 on asset 9 give [7].
            var resultsIdsWithSyncedState = await syncHelper.HasSynced(nameof(InspectionResultData), inspectionsIds);
            var unsyncedKeys = resultsIdsWithSyncedState.Where(x => x.Value == false).Select(x => x.Key);
            var assetsToIgnore = inspections.Where(x => unsyncedKeys.Contains(x.Id))
                .Distinct()
                .Select(x => x.AssetId)
                .ToList();
            assetsToDelete = assetsToDelete.Where(x => !assetsToIgnore.Contains(x))
                .ToList();
        }

        return assetsToDelete;
    }

    private static async Task RemoveData(IDataStore store, ILogger logger, List<long> assetsToDelete)
    {
        // Step record IDs are read before the inspections are deleted below, because afterwards
        // the steps are no longer reachable to find their media.
        var results = await store.SelectAsync<InspectionResultData>(x => assetsToDelete.Contains(x.AssetId) && x.Steps != null && x.Steps.Count > 0);

        if(results != null && results.Count > 0)
        {
            var stepsToRemoveIds = results.SelectMany(x => x.Steps).Select(x => x.StepRecordId).ToList();
            var removeInspectionMediaCount = await store.DeleteAsync<MediaData>(x => x.Entity == Enums.MediaEntityType.StepRecord && stepsToRemoveIds.Contains(x.EntityId));
            logger.LogDebug("Remove inspections media count: {count}", removeInspectionMediaCount);
        }

        var removeInspectionsCount = await store.DeleteAsync<InspectionResultData>(x => assetsToDelete.Contains(x.AssetId));
        logger.LogDebug("Remove inspections count: {count}", removeInspectionsCount);

        // Open issues are likewise selected before their delete so their IDs can still be used to
        // remove issue media.
        var openIssues = await store.SelectAsync<OpenIssueData>(x => assetsToDelete.Contains(x.AssetId));

		if (openIssues != null && openIssues.Count > 0)
		{
            var openIssuesIds = openIssues.Select(x => x.OpenIssueId).ToList();
            var removeIssuesMediaCount = await store.DeleteAsync<MediaData>(x => x.Entity == Enums.MediaEntityType.OpenIssue && openIssuesIds.Contains(x.EntityId));
            logger.LogDebug("Remove issues media count: {count}", removeIssuesMediaCount);
        }

        var removeIssuesCount = await store.DeleteAsync<OpenIssueData>(x => assetsToDelete.Contains(x.AssetId));
        logger.LogDebug("Remove issues count: {count}", removeIssuesCount);
    }
}
