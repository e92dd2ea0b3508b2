/*
 * Loads an organisation's startup data: maintenance settings, whether the organisation is enabled,
 * step libraries, template asset links, templates, trailers and vehicles. Each list fetch builds a
 * NetworkRequest holding delegates for the API call, the database query, both converters, the save
 * and sometimes a refresh. It hands that request to a new NetworkBoundRequest with ForceOnline
 * set, then starts FetchData without keeping the result. Exceptions and log messages raised by
 * each bound request go to the injected logger through two shared handlers. Vehicle and trailer
 * fetches announce completion through WeakReferenceMessenger, and the vehicle fetch also flags the
 * vehicle service.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using ValroLio.Core.Events;
using ValroLio.Mobile.Data.Events;
using ValroLio.Mobile.Data.Network;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services.Network
{
    /// <summary>
    /// With no access modifier the class is internal to its assembly, and its public methods are
    /// the IStartupRequests members.
    /// </summary>
    class StartupRequests : IStartupRequests
    {
        #region Fields

        private readonly ILogger logger;

        /// <summary>
        /// Supplies per-type stores (StepLibrary, Templates, Trailers, Vehicles) that both read by
        /// organisation and save converted data.
        /// </summary>
        private readonly IApplicationStore database;

        /// <summary>
        /// Supplies the API repositories (StepLibraryRepo, TemplateRepo, AssetRepo) queried by
        /// organisation id.
        /// </summary>
        private readonly IVehicleInspectionMobileClient client;

        private readonly IMaintenanceSettingsService maintenanceService;

        private readonly IOrganisationFeaturesService orgFeaturesService;

        /// <summary>
        /// Used only to set VehiclesRetrievedFromApi once a vehicle fetch has refreshed.
        /// </summary>
        private readonly IVehicleService vehicleService;

        #endregion Fields

        #region ctor

        /// <summary>
        /// The generic logger makes StartupRequests the log category for every message written
        /// here, including the ones forwarded from network requests.
        /// </summary>
        public StartupRequests(ILogger<StartupRequests> logger, IApplicationStore database, IVehicleInspectionMobileClient client, IMaintenanceSettingsService maintenanceService, IOrganisationFeaturesService orgFeaturesService, IVehicleService vehicleService)
        {
            this.logger = logger;
            this.database = database;
            this.client = client;
            this.maintenanceService = maintenanceService;
            this.orgFeaturesService = orgFeaturesService;
            this.vehicleService = vehicleService;
        }

        #endregion ctor

        #region Methods

        /// <summary>
        /// Passes true as the second argument, the same as GetOrganisationEnabled does, and does
        /// not use the call's result.
        /// </summary>
        public void GetMaintenanceSettings(long orgId)
        {
            try
            {
                // The catch logs anything thrown by this call, so a settings failure does not stop
                // the other startup requests.
                maintenanceService.GetMaintenanceSettingsOnline(orgId, true);
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{exc.Message}");
            }
        }

        public async Task<bool> GetOrganisationEnabled(long orgId)
        {
            try
            {
                // The second argument is true here as in GetMaintenanceSettings.
                return await orgFeaturesService.GetOrganisationEnabledOnline(orgId, true);
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{exc.Message}");
            }
            // Reached only after a logged exception, so a failed lookup returns the same false as
            // a disabled organisation.
            return false;
        }

        /// <summary>
        /// Retrieves organisational step library(ies) from API/database
        /// Forces network call
        /// </summary>
        public void GetStepLibrariesOnline(long orgId)
        {
            logger.LogDebug("Retrieving StepLibraries for organization {orgId}", orgId);

            // The type arguments are, in order, the UI model list, the API DTO list and the stored
            // data list; the converters turn DTOs into stored data and stored data into UI models.
            var request = new NetworkRequest<List<StepLibraryModel>, List<StepLibraryDto>, List<StepLibraryData>>()
            {
                ApiEndPoint = async () =>
                {
                    return await client.StepLibraryRepo.GetStepLibraryByOrgIdAsync(orgId);
                },

                DatabaseQuery = async () =>
                {
                    return await database.StepLibrary.GetStepLibraryByOrgIdAsync(orgId);
                },

                FromApiConverter = (converter) =>
                {
                    return StepLibraryConverter.ToDataStoreModelCollection(converter);
                },

                FromDatabaseConverter = (converter) =>
                {
                    return StepLibraryConverter.ToUIModelCollection(converter);
                },

                SaveToDatabase = async (data) =>
                {
                    return await database.StepLibrary.SaveAsync(data);
                }
            };

            var networkBoundRequest = new NetworkBoundRequest<List<StepLibraryModel>, List<StepLibraryDto>, List<StepLibraryData>>();
            // The null-forgiving operator only silences a nullability warning about the handler
            // signature and has no effect at run time.
            networkBoundRequest.ExceptionRaised += Request_ExceptionRaised!;
            networkBoundRequest.LoggingRaised += Request_LoggingRaised!;

            // Set before FetchData so the flag is already in place when the fetch starts; every
            // fetch method in this class sets it the same way.
            networkBoundRequest.ForceOnline = true;

            // Whatever FetchData returns is discarded and the method returns void, so callers
            // cannot wait for this fetch; outcomes show up only through the two event handlers.
            networkBoundRequest.FetchData(request);
        }

        /// <summary>
        /// Retrieves organisational templateAssetLink(s) from API/database
        /// Forces network call
        /// </summary>
        public void GetTemplateAssetLinksOnline(long orgId)
        {
            logger.LogDebug("Retrieving templateAssetLinks(s) for organization {orgId}", orgId);

            var request = new NetworkRequest<List<TemplateAssetModel>, List<TemplateAssetDto>, List<TemplateAssetData>>()
            {
                ApiEndPoint = async () =>
                {
                    return await client.TemplateRepo.GetTemplatesAssetLinksByOrgIdAsync(orgId);
                },

                DatabaseQuery = async () =>
                {
                    return await database.Templates.GetTemplateAssetLinksByOrgIdAsync(orgId);
                },

                FromApiConverter = (converter) =>
                {
                    return TemplateConverter.ToDataStoreModelCollection(converter);
                },

                FromDatabaseConverter = (converter) =>
                {
                    return TemplateConverter.ToUIModelCollection(converter);
                },

                SaveToDatabase = async (data) =>
                {
                    // Unlike the template and asset fetches below, this save passes only the data,
                    // with no flag.
                    return await database.Templates.SaveAsync(data);
                }
            };

            var networkBoundRequest = new NetworkBoundRequest<List<TemplateAssetModel>, List<TemplateAssetDto>, List<TemplateAssetData>>();
            networkBoundRequest.ExceptionRaised += Request_ExceptionRaised!;
            networkBoundRequest.LoggingRaised += Request_LoggingRaised!;

            networkBoundRequest.ForceOnline = true;

            // Template asset links and templates are started by separate methods, each with its
            // own bound request, so neither waits for the other.
            networkBoundRequest.FetchData(request);
        }

        /// <summary>
        /// Retrieves organisational template(s) from API/database
        /// Forces network call
        /// </summary>
        public void GetTemplatesOnline(long orgId)
        {
            logger.LogDebug("Retrieving template(s) for organization {orgId}", orgId);

            var request = new NetworkRequest<List<TemplateModel>, List<TemplateDto>, List<TemplateData>>()
            {
                ApiEndPoint = async () =>
                {
                    return await client.TemplateRepo.GetTemplatesByOrgIdAsync(orgId);
                },

                DatabaseQuery = async () =>
                {
                    return await database.Templates.GetTemplatesByOrgIdAsync(orgId);
                },

                FromApiConverter = (converter) =>
                {
                   return TemplateConverter.ToDataStoreModelCollection(converter);
                },

                FromDatabaseConverter = (converter) =>
                {
                    return TemplateConverter.ToUIModelCollection(converter);
                },

                SaveToDatabase = async (data) =>
                {
                    // Same Templates store as the asset links, but this save passes an extra true
                    // argument.
                    return await database.Templates.SaveAsync(data, true);
                }
            };

            var networkBoundRequest = new NetworkBoundRequest<List<TemplateModel>, List<TemplateDto>, List<TemplateData>>();
            networkBoundRequest.ExceptionRaised += Request_ExceptionRaised!;
            networkBoundRequest.LoggingRaised += Request_LoggingRaised!;

            networkBoundRequest.ForceOnline = true;

            networkBoundRequest.FetchData(request);
        }

        /// <summary>
        ///  Retrieves organisational trailers(s) from API/database
        ///  Should only be runnning when network is avaiable
        /// </summary>
        public void GetTrailersOnline(long orgId)
        {
            logger.LogDebug("Retrieving trailer(s) for organization {orgId}", orgId);

            var request = new NetworkRequest<List<TrailerModel>, List<TrailerDto>, List<TrailerData>>()
            {
                ApiEndPoint = async () =>
                {
                    // Asks the API for trailers together with their inspection templates.
                    return await client.AssetRepo.GetTrailersWithInspectionTemplatesAsync(orgId);
                },

                DatabaseQuery = async () =>
                {
                    return await database.Trailers.SelectByOrganisationAsync(orgId);
                },

                FromApiConverter = (converter) =>
                {
                    return TrailerConverter.ToDataStoreModelCollection(converter);
                },

                FromDatabaseConverter = (converter) =>
                {
                    return TrailerConverter.ToUIModelCollection(converter);
                },

                SaveToDatabase = async (data) =>
                {
                    // Passes true as the second argument, matching the vehicle save below.
                    return await database.Trailers.SaveAsync(data, true);
                },

                RefreshData = (data) =>
                {
                    // The refreshed list is ignored; the message carries no data, so recipients
                    // must reload whatever selected assets they hold.
                    WeakReferenceMessenger.Default.Send(new RefreshSelectedAssetsMessage());
                }
            };

            var networkBoundRequest = new NetworkBoundRequest<List<TrailerModel>, List<TrailerDto>, List<TrailerData>>();
            networkBoundRequest.ExceptionRaised += Request_ExceptionRaised!;
            networkBoundRequest.LoggingRaised += Request_LoggingRaised!;

            networkBoundRequest.ForceOnline = true;

            networkBoundRequest.FetchData(request);
        }

        /// <summary>
        ///  Retrieves organisational vehicle(s) from API/database
        ///  Should only be running when network is available
        /// </summary>
        public void GetVehiclesOnline(long orgId)
        {
            logger.LogDebug("Retrieving vehicle(s) for organization {orgId}", orgId);

            var request = new NetworkRequest<List<VehicleModel>, List<VehicleDto>, List<VehicleData>>()
            {
                ApiEndPoint = async () =>
                {
                    // Asks the API for vehicles together with their inspection templates.
                    return await client.AssetRepo.GetVehiclesWithInspectionTemplatesAsync(orgId);
                },

                DatabaseQuery = async () =>
                {
                    return await database.Vehicles.SelectByOrganisationAsync(orgId);
                },

                FromApiConverter = (converter) =>
                {
                    return VehicleConverter.ToDataStoreModelCollection(converter);
                },

                FromDatabaseConverter = (converter) =>
                {
                    return VehicleConverter.ToUIModelCollection(converter);
                },

                SaveToDatabase = async (data) =>
                {
                    // The only save that passes two flags, true then false.
                    return await database.Vehicles.SaveAsync(data, true, false);
                },

                RefreshData = (data) =>
                {
                    // Unlike the trailer refresh, this goes through a helper that also updates the
                    // vehicle service before notifying.
                    VehicleRefreshComplete(data);
                }
            };

            var networkBoundRequest = new NetworkBoundRequest<List<VehicleModel>, List<VehicleDto>, List<VehicleData>>();
            networkBoundRequest.ExceptionRaised += Request_ExceptionRaised!;
            networkBoundRequest.LoggingRaised += Request_LoggingRaised!;

            networkBoundRequest.ForceOnline = true;

            networkBoundRequest.FetchData(request);
        }

        /// <summary>
        /// The vehicles argument is not used. The flag is set before the message is sent because
        /// WeakReferenceMessenger delivers to registered recipients during Send, so a handler that
        /// reads VehiclesRetrievedFromApi already sees true.
        /// </summary>
        private void VehicleRefreshComplete(List<VehicleModel> vehicles)
        {
            vehicleService.VehiclesRetrievedFromApi = true;

            WeakReferenceMessenger.Default.Send(new VehicleRefreshCompleteMessage());
        }
        /// <summary>
        /// Logs errors to logger
        /// </summary>
        private void Request_ExceptionRaised(object sender, ExceptionEventArgs e)
        {
            // The exception is passed first so the logger records its stack trace, and its text
            // fills the {message} placeholder as a structured value, not as the format string.
            logger.LogError(e.ExceptionThrown, "{message}", e.ExceptionThrown.Message);
        }

        /// <summary>
        /// Logs messages to logger
        /// </summary>
        private void Request_LoggingRaised(object sender, LoggingEventArgs e)
        {
            // The cast keeps the numeric value, so the event's level must use the same numbering
            // as LogLevel: Trace 0, Debug 1, Information 2, Warning 3, Error 4, Critical 5, None
            // 6. For example, a level of 3 is logged as Warning.
            logger.Log((LogLevel)e.LogLevel, "{message}", e.Message);
        }

        #endregion Methods
    }
}
