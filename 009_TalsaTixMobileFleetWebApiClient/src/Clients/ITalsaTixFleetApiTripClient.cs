/*
 * Declares the internal trip contract over ITalsaTixMobileHttpClient. Most reads come in asset and
 * driver pairs whose parameter lists match apart from the leading id: trips, trips with
 * out-of-trip events, and combined trip information. Each paired read takes a sequence of event
 * ids and nullable beforeTripId and afterTripId values. The combined reads add nullable last cost
 * and fuel entry ids and a ModelZonedDateTime. Sub-trips are read per trip with an int view mode,
 * and two writes change a trip's classification or parameters, each returning a string payload.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients {
    internal interface ITalsaTixFleetApiTripClient :
        ITalsaTixMobileHttpClient {
        /// <summary>
        /// The asset and driver versions of each read share the same trailing parameters, so a
        /// change to one signature should be mirrored in its partner to keep implementations
        /// aligned. beforeTripId and afterTripId are both nullable, so a caller may supply either,
        /// both or neither; nothing in the signature stops both being set at once.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelTrip>>> GetTripCollectionByAssetIdAsync(long assetId,
                                                                                     IEnumerable<long> eventIds,
                                                                                     long? beforeTripId,
                                                                                     long? afterTripId);

        Task<ITalsaTixHttpResponseModel<List<ModelTrip>>> GetTripCollectionByDriverIdAsync(long driverId,
                                                                                      IEnumerable<long> eventIds,
                                                                                      long? beforeTripId,
                                                                                      long? afterTripId);

        /// <summary>
        /// viewMode is a plain int rather than an enum, so the interface does not restrict which
        /// values a caller passes.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelSubTrip>>> GetSubTripCollectionByTripIdAsync(long tripId,
                                                                                          int viewMode,
                                                                                          IEnumerable<long> eventIds);

        /// <summary>
        /// Returns one ModelTripAndEventItemCollection object rather than a List, unlike the two
        /// trip reads above.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelTripAndEventItemCollection>> GetTripAndOutOfTripEventCollectionByAssetIdAsync(long assetId,
                                                                                                                     IEnumerable<long> eventIds,
                                                                                                                     long? beforeTripId,
                                                                                                                     long? afterTripId);

        Task<ITalsaTixHttpResponseModel<ModelTripAndEventItemCollection>> GetTripAndOutOfTripEventCollectionByDriverIdAsync(long driverId,
                                                                                                                      IEnumerable<long> eventIds,
                                                                                                                      long? beforeTripId,
                                                                                                                      long? afterTripId);

        /// <summary>
        /// Extends the trip paging arguments with nullable lastCostEntryId and lastFuelEntryId,
        /// plus lastEntryDate typed as ModelZonedDateTime rather than DateTime.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelCombinedTripInfoCollection>> GetCombinedTripInformationCollectionByAssetIdAsync(long assetId,
                                                                                                                        IEnumerable<long> eventIds,
                                                                                                                        long? beforeTripId,
                                                                                                                        long? afterTripId,
                                                                                                                        long? lastCostEntryId,
                                                                                                                        long? lastFuelEntryId,
                                                                                                                        ModelZonedDateTime lastEntryDate);

        Task<ITalsaTixHttpResponseModel<ModelCombinedTripInfoCollection>> GetCombinedTripInformationCollectionByDriverIdAsync(long driverId,
                                                                                                                         IEnumerable<long> eventIds,
                                                                                                                         long? beforeTripId,
                                                                                                                         long? afterTripId,
                                                                                                                         long? lastCostEntryId,
                                                                                                                         long? lastFuelEntryId,
                                                                                                                         ModelZonedDateTime lastEntryDate);

        /// <summary>
        /// Classification is passed as a ModelTripClassificationType model together with the trip
        /// id. UpdateTripParametersAsync carries everything in one ModelTripUpdate. Both return a
        /// string, not the updated trip.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> UpdateTripClassificationAsync(long tripId,
                                                                          ModelTripClassificationType classification);

        Task<ITalsaTixHttpResponseModel<string>> UpdateTripParametersAsync(ModelTripUpdate model);
    }
}
