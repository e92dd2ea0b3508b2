namespace TalsaTix.Fleet.Core.Managers
{
    using TalsaTix.Fleet.Common.Models;
    using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
    using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Dashboard manager.
    /// </summary>
    public interface IDashboardManager
    {
        /// <summary>
        /// Gets the dashboard date selection.
        /// </summary>
        /// <returns>The dashboard date selection.</returns>
        Task<CoreEnums.SelectedDateType> GetDashboardDateSelection();

        /// <summary>
        /// Saves the dashboard date selection.
        /// </summary>
        /// <returns>The dashboard date selection.</returns>
        /// <param name="dateSelection">Date selection.</param>
        Task SaveDashboardDateSelection(CoreEnums.SelectedDateType dateSelection);

        /// <summary>
        /// Gets the dashboard site selections.
        /// </summary>
        /// <returns>The dashboard site selections.</returns>
        Task<List<long>> GetDashboardSiteSelections();

        /// <summary>
        /// Saves the dashboard site selections.
        /// </summary>
        /// <returns>The dashboard site selections.</returns>
        /// <param name="siteIds">Site identifiers.</param>
        Task SaveDashboardSiteSelections(List<long> siteIds);

        /// <summary>
        /// Gets the dashboard date selections.
        /// </summary>
        /// <returns>The dashboard date selections.</returns>
        List<DashboardDateSelectionEntity> GetDashboardDateSelections();

        /// <summary>
        /// Gets the driving events.
        /// </summary>
        /// <returns>The driving events.</returns>
        Task<ModelDashboardDrivingEventTypeCollection> GetDrivingEventsAsync(CoreEnums.EntityType entityType);

        /// <summary>
        /// Gets the driving event details coolection by identifier.
        /// </summary>
        /// <returns>The driving event details coolection by identifier.</returns>
        Task<ModelDashboardDrivingEventTypeDetailCollection> GetDrivingEventDetailsCollectionByIdAsync(long eventTypeId, CoreEnums.EntityType entityType);

        /// <summary>
        /// Gets the average trip duration collection.
        /// </summary>
        /// <returns>The average trip duration collection async.</returns>
        Task<ModelDashboardTripDurationCollection> GetAverageTripDurationCollectionAsync(CoreEnums.EntityType entityType);

        /// <summary>
        /// Gets the average trip duration details collection async.
        /// </summary>
        /// <returns>The average trip duration details collection async.</returns>
        /// <param name="dayStart">Day start.</param>
        /// <param name="dayEnd">Day end.</param>
        Task<ModelDashboardTripDurationDetailCollection> GetAverageTripDurationDetailsCollectionAsync(CoreEnums.EntityType entityType, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd);

        /// <summary>
        /// Gets the average trip distance collection async.
        /// </summary>
        /// <returns>The average trip distance collection async.</returns>
        Task<ModelDashboardTripDistanceCollection> GetAverageTripDistanceCollectionAsync(CoreEnums.EntityType entityType);

        /// <summary>
        /// Gets the average trip distance details collection async.
        /// </summary>
        /// <returns>The average trip distance details collection async.</returns>
        /// <param name="dayStart">Day start.</param>
        /// <param name="dayEnd">Day end.</param>
        Task<ModelDashboardTripDistanceDetailCollection> GetAverageTripDistanceDetailsCollectionAsync(CoreEnums.EntityType entityType, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd);
    }
}
