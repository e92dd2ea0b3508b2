/*
 * A bindable list entry for one event option, holding its event and organisation ids, name and
 * selection state. Setting Selected also picks the check-box image name in Drawable, so a view
 * bound to Drawable tracks selection without its own logic. Every setter raises its change
 * notification each time it is called, even when the new value equals the old one, so bound views
 * refresh on repeated assignments too.
 */
using TalsaTix.Fleet.Core.ViewModels;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core
{
    public class EventViewModel : BaseViewModel, ISelection
    {
        private long _eventId;
        private long _orgId;
        private string _name;
        private bool _selected;
        private bool _allOption;
        private string _drawable;

        public EventViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService
        ) : base(logProvider, navigationService)
        {
        }

        public bool HasBreadCrumb { get; }

        public long EventId
        {
            get => _eventId;
            set
            {
                _eventId = value;
                RaisePropertyChanged(() => EventId);
            }
        }

        public long OrgId
        {
            get => _orgId;
            set
            {
                _orgId = value;
                RaisePropertyChanged(() => OrgId);
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                // Drawable is assigned before Selected is announced, so a handler reacting to the
                // Selected change already finds the matching on or off image name in Drawable.
                Drawable = _selected ? Constants.CHECK_DRAWABLE_ON : Constants.CHECK_DRAWABLE_OFF;
                RaisePropertyChanged(() => Selected);
            }
        }

        public string Drawable
        {
            get => _drawable;
            set
            {
                _drawable = value;
                RaisePropertyChanged(() => Drawable);
            }
        }

        public bool AllOption
        {
            get => _allOption;
            set
            {
                _allOption = value;
                RaisePropertyChanged(() => AllOption);
            }
        }

        /// <summary>
        /// BreadCrumb and IsDeviceEvent are plain auto-properties without change notification, so
        /// bindings only see the values present when they first read them.
        /// </summary>
        public string BreadCrumb { get; set; }

        public void GetSiteName()
        {
        }

        public bool IsDeviceEvent { get; set; }
    }
}
