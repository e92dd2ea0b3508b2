/*
 * Represents one named setting with a key, a text value and a checked state. Every change to
 * IsChecked publishes a SettingChangedMessage through the overridden RaisePropertyChanged, so
 * subscribers learn of the new state without holding a reference to this view model.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.RegionalSettings
{
    public class SettingViewModel : BaseViewModel
    {
        private string _key;
        private string _name;
        private string _settingValue;

        public string Key
        {
            get { return _key; }
            set
            {
                _key = value;
                RaisePropertyChanged(() => Key);
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }
        public string SettingValue
        {
            get { return _settingValue; }
            set
            {
                _settingValue = value;
                RaisePropertyChanged(() => SettingValue);
            }
        }

        public SettingViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
        }

        #region Bindable Properties
        private bool _ischecked;
        public bool IsChecked
        {
            get { return _ischecked; }
            set
            {
                // Assigning the current value returns early, so no notification and no message are
                // sent.
                if (_ischecked == value)
                    return;
                _ischecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }
        #endregion

        /// <summary>
        /// Every property notification of this view model passes through here. Only IsChecked
        /// triggers a message; Key, Name and SettingValue just notify bindings.
        /// </summary>
        public override Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            base.RaisePropertyChanged(changedArgs);

            if (changedArgs.PropertyName == nameof(IsChecked))
            {
                // The update type is always AutoLogin, whatever Key or Name hold, and the message
                // carries this instance and the new IsChecked value.
                Messenger.Publish(new SettingChangedMessage(this, SettingUpdateType.AutoLogin, IsChecked));
            }

            return Task.CompletedTask;
        }
    }
}
