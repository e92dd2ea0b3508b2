/*
 * Contract that gets reference lists for settings choices as entity lists and saves a user
 * profile. Saving reports success as a bool.
 */
namespace TalsaTix.Fleet.Core.Managers
{
    using TalsaTix.Fleet.Common;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface ISettingsManager
    {
        Task<List<CountryEntity>> GetCountryList();
        Task<List<LanguageEntity>> GetLanguageList();
        Task<List<MeasurementUnitTypeEntity>> GetMeasurementUnitTypeList();
        Task<List<ConsumptionUnitTypeEntity>> GetConsumptionUnitTypeList();
        Task<List<DisplayFormatEntity>> GetDisplayFormatList();
        /// <summary>
        /// Takes the whole ModelSystemUser, so a caller passes the full profile, not single fields.
        /// </summary>
        Task<bool> SaveSettings(ModelSystemUser userProfile);
    }
}
