/*
 * Builds position lists for favourite assets and drivers and for trips, with the in-memory cache
 * in front of the API service. Favourite positions are first read per id from the cache. Ids that
 * are missing, or all ids when mustFetch is set, are requested in a single API call. Each returned
 * position is mapped against the organisation's cached driver and asset lists and cached for one
 * minute. Trip positions are cached for one day under a key built from trip, sub-trip and view
 * mode.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Data.Cache;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Data
{
  public partial class DataController : IDataController
  {

    public async Task<List<ExtendedPositionEntity>> GetLatestFavouritePositions(List<long> assetIds, List<long> driverIds, bool fetchFromCache, bool mustFetch = false)
    {
      var selectedOrg = await this.GetSelectedOrganisationAsync();
      List<ExtendedPositionEntity> latestPositions = new List<ExtendedPositionEntity>();
      // Without a selected organisation an empty list is returned.
      if (selectedOrg != null)
      {
        List<long> assetIdsToGet = null;
        List<long> driverIdsToGet = null;

        if (assetIds != null && assetIds.Count > 0)
        {
          assetIdsToGet = new List<long>();
          foreach (var id in assetIds)
          {
            // The key is the id, an underscore and the integer value of the position type, so an
            // asset and a driver with the same id get different keys.
            var key = $"{id.ToString()}_{(int)AssetDriverPositionType.Asset}";
            // With mustFetch set, the cached entry is dropped and the id is always requested from
            // the API.
            if (mustFetch)
            {
              await this.cacheManager.Invalidate(key);
              assetIdsToGet.Add(id);
            }
            else
            {
              var position = await this.cacheManager.GetObjectInMemory<ExtendedPositionEntity>(key);
              if (position == null)
              {
                assetIdsToGet.Add(id);
              }
              else
              {
                latestPositions.Add(position);
              }
            }
          }
        }

        if (driverIds != null && driverIds.Count > 0)
        {
          driverIdsToGet = new List<long>();
          foreach (var id in driverIds)
          {
            var key = $"{id.ToString()}_{(int)AssetDriverPositionType.Driver}";
            if (mustFetch)
            {
              await this.cacheManager.Invalidate(key);
              driverIdsToGet.Add(id);
            }
            else
            {
              var position = await this.cacheManager.GetObjectInMemory<ExtendedPositionEntity>(key);
              if (position == null)
              {
                driverIdsToGet.Add(id);
              }
              else
              {
                latestPositions.Add(position);
              }
            }
          }
        }

        // Null id lists are sent as empty lists. The call is still made when every position was
        // found in the cache.
        var positionsFromApi = await this.apiDataService.GetLatestPositionCollectionByAssetAndDriverIdsAsync(assetIdsToGet ?? new List<long>(), driverIdsToGet ?? new List<long>(), fetchFromCache);
        if (positionsFromApi != null)
        {
          if (assetIds != null && assetIds.Count > 0)
          {
            var cachedDriversList = await this.GetDriversForOrg(false, -1, false);
            var cachedAssetList = await this.GetAssetsForOrg(false, -1);

            // This loop covers every requested asset id, not only those queued for fetching; ids
            // the API did not return are left out.
            foreach (var id in assetIds)
            {
              var positionApi = positionsFromApi.FirstOrDefault(x => x.AssetId == id.ToString());
              if (positionApi != null)
              {
                var position = positionApi.Map<ExtendedPositionEntity>(cachedDriversList, cachedAssetList);
                // Writes go to the key from Utils.GetPositionId, with a one-minute expiry.
                await this.cacheManager.InsertObjectInMemory(Utils.GetPositionId(position, true), position, CacheExpiry.OneMinute);
                latestPositions.Add(position);
              }
            }
          }
          // Unlike the asset branch there is no count check, but an empty list simply runs no
          // iterations.
          if (driverIds != null)
          {

            foreach (var id in driverIds)
            {
              var positionApi = positionsFromApi.FirstOrDefault(x => x.DriverId == id.ToString());
              if (positionApi != null)
              {
                // The driver and asset lists are loaded again for each driver position found.
                var cachedDriversList = await this.GetDriversForOrg(false, -1, false);
                var cachedAssetList = await this.GetAssetsForOrg(false, -1);
                var position = positionApi.Map<ExtendedPositionEntity>(cachedDriversList, cachedAssetList);
                await this.cacheManager.InsertObjectInMemory(Utils.GetPositionId(position, false), position, CacheExpiry.OneMinute);
                latestPositions.Add(position);
              }
            }
          }
        }
      }
      return latestPositions;
    }


    public async Task<List<PositionEntity>> GetPositionsForTrip(long tripId, int viewMode, long? subTripId = null)
    {
      List<PositionEntity> positions = null;
      // For example, trip 42 in view mode 1 gives "42_1", and sub-trip 7 of the same trip gives
      // "42_7_1".
      var key = subTripId == null ? $"{tripId}_{viewMode}" : $"{tripId}_{subTripId}_{viewMode}";
      var selectedOrg = await this.GetSelectedOrganisationAsync();
      if (selectedOrg != null)
      {
        // Check that we haven't already got the data in the cache
        var positionsFromCache = await this.cacheManager.GetObjectInMemory<List<PositionEntity>>(key);
        if (positionsFromCache == null)
        {
          // We don't have this data locally, so fetch from our API and add to cache
          var positionsFromApi = await this.apiDataService.GetPositionCollectionByTripIdAsync(tripId, viewMode, subTripId);
          // On a miss the mapped API result is cached for one day under the trip key.
          positions = positionsFromApi.Map<List<PositionEntity>>();
          await this.cacheManager.InsertObjectInMemory(key, positions, CacheExpiry.OneDay);
        }
        else
        {
          positions = positionsFromCache;
        }
      }
      // Returns null, not an empty list, when no organisation is selected.
      return positions;
    }
  }
}
