/*
 * Saves a user profile and fetches the reference lists that settings screens choose from:
 * countries, languages, measurement units, consumption units and display formats. Every method
 * hands its work to the injected IDataController and runs that call inside the base class's
 * CheckForErrorsAsync, paired with a LanguageResolver error text for that operation. No state is
 * kept beyond the data controller reference, so the methods can be called in any order.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core.Managers
{
    public class SettingsManager : BaseManager, ISettingsManager
    {
        /// <summary>
        /// Set once in the constructor and shared by every method, since all data access goes
        /// through it.
        /// </summary>
        readonly IDataController _dataContext;

        public SettingsManager(IDataController dataContext, IAuthenticationManager authManager) : base(authManager)
        {
            _dataContext = dataContext;
        }

        public async Task<bool> SaveSettings(ModelSystemUser userProfile)
        {
            return await CheckForErrorsAsync(async () =>
            {
                await _dataContext.SaveSettings(userProfile);
                // True is produced only after the awaited save has finished without throwing
                // inside the delegate.
                return true;
            }, LanguageResolver.SaveSettingsError);
        }

        public async Task<List<CountryEntity>> GetCountryList()
        {
            return await CheckForErrorsAsync(async () =>
            {
                // The list is returned as the data layer gives it, with no filtering or sorting
                // here.
                return await _dataContext.GetCountryList();
            }, LanguageResolver.GetCountryListError);
        }

        public async Task<List<LanguageEntity>> GetLanguageList()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetLanguageList();
            }, LanguageResolver.GetLanguageListError);
        }

        public async Task<List<MeasurementUnitTypeEntity>> GetMeasurementUnitTypeList()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetMeasurementUnitTypeList();
            }, LanguageResolver.GetMeasurementUnitTypeListError);
        }

        public async Task<List<ConsumptionUnitTypeEntity>> GetConsumptionUnitTypeList()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetConsumptionUnitTypeList();
            }, LanguageResolver.GetConsumptionUnitTypeListError);
        }

        public async Task<List<DisplayFormatEntity>> GetDisplayFormatList()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetDisplayFormatList();
            }, LanguageResolver.GetDisplayFormatListError);
        }
    }
}
