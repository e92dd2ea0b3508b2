/*
 * Lets the user pick a map refresh rate from the helper's list and returns the tapped rate as the
 * navigation result. Initialize clears every IsSelected flag, then flags the rate whose Name
 * equals the passed rate's Name, or the user's stored RefreshMap setting when no rate is passed.
 * SaveMapRefreshRateCommand vibrates and closes with the chosen item.
 */
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TalsaTix.Fleet.Core.ViewModels.RegionalSettings
{
    public class MapRefreshRatesViewModel : BaseViewModel<MapRefreshRate, MapRefreshRate>
    {
        readonly IUserSettings _userSettings;
        List<MapRefreshRate> _mapRefreshRates;
        MvxAsyncCommand<MapRefreshRate> _saveMapRefreshRate;

        public MapRefreshRatesViewModel(IUserSettings userSettings, IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _userSettings = userSettings;
            NavbarTitle = LanguageResolver.SelectMapRefreshRate;
        }

        // Build app bar buttons
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons() =>
            this.CreateBackButtonOnlyList();

        public override Task Initialize()
        {
            MapRefreshRates = MapRefreshRatesHelper.MapRefreshRateList;
            // Flags are cleared first so that exactly one entry carries IsSelected after the next
            // line.
            MapRefreshRates.ForEach(x => x.IsSelected = false);

            // First throws if no Name matches; a stored setting of 30 is looked up as Name "30",
            // formatted with the invariant culture so locale does not change the text.
            MapRefreshRates.First(s => s.Name == (NavigationParameter != null ? NavigationParameter.Name : _userSettings.RefreshMap.ToString(CultureInfo.InvariantCulture))).IsSelected = true;
            return base.Initialize();
        }

        /// <summary>
        /// Name of the first flagged rate, or null when none is flagged.
        /// </summary>
        public string SelectedMapRefreshRate => MapRefreshRates.Where(s => s.IsSelected).Select(s => s.Name).FirstOrDefault();

        public List<MapRefreshRate> MapRefreshRates
        {
            // Lazily creates an empty list so readers such as SelectedMapRefreshRate never see
            // null before Initialize.
            get => _mapRefreshRates ?? (_mapRefreshRates = new List<MapRefreshRate>());
            set
            {
                _mapRefreshRates = value;
                RaisePropertyChanged(() => MapRefreshRates);
            }
        }

        public ICommand SaveMapRefreshRateCommand
        {
            get
            {
                // Created once and cached, so bindings reading the property repeatedly get the
                // same command.
                _saveMapRefreshRate = _saveMapRefreshRate ?? new MvxAsyncCommand<MapRefreshRate>(DoSaveMapRefreshRateAsync);
                return _saveMapRefreshRate;
            }
        }

        private Task DoSaveMapRefreshRateAsync(MapRefreshRate item)
        {
            UserInteraction.Vibrate();
            return NavigationService.Close(this, item);
        }
    }
}
