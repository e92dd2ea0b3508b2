/*
 * Holds one selectable location for a selection list and keeps its checkbox drawable in step with
 * its selection state. Changing Selected updates Drawable, and both changes also announce a
 * property named IsDirty to bindings.
 */
using System.Linq.Expressions;
using TalsaTix.Fleet.Language;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.NotificationRules
{
    public class LocationViewModel : BaseViewModel, ISelection
    {
        /// <summary>
        /// Always false for a location. AllOption and BreadCrumb are plain auto-properties that
        /// raise no change notification.
        /// </summary>
        public bool HasBreadCrumb => false;
        public bool AllOption { get; set; }
        public string BreadCrumb { get; set; }

        private string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        public void GetSiteName()
        {
        }

        public long Id { get; set; }

        private bool _selected;

        /// <summary>
        /// The setter stores the value and announces it even when it is unchanged, unlike Name,
        /// which goes through SetProperty. It also swaps the checkbox drawable between on and off.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                Drawable = _selected ? "talsatix_btn_check_on_holo_light" : "talsatix_btn_check_off_holo_light";
                RaisePropertyChanged(() => Selected);
                RaisePropertyChanged("IsDirty");
            }
        }
        private string _drawable = string.Empty;

        public LocationViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
        }
        /// <summary>
        /// The Selected setter normally writes this property. Because both setters raise IsDirty,
        /// one selection change raises IsDirty twice.
        /// </summary>
        public string Drawable
        {
            get => _drawable;
            set
            {
                _drawable = value;
                RaisePropertyChanged(() => Drawable);
                RaisePropertyChanged("IsDirty");
            }
        }
    }
}
