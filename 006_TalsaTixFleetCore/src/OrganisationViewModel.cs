/*
 * A bindable list entry for an organisation, holding its id, parent id, name and selection state,
 * plus environment and platform details. Most setters go through SetProperty, and setting Selected
 * also chooses a check-box image name for Drawable.
 */
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core
{
    public class OrganisationViewModel : BaseViewModel
    {
        private long _id;
        private long _parentId;
        private string _name;
        private bool _selected;
        private string _drawable;

        public OrganisationViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService
        ) : base(logProvider, navigationService)
        {
        }

        public long OrgId
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public long ParentId
        {
            get => _parentId;
            set => SetProperty(ref _parentId, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public bool Selected
        {
            get => _selected;
            set
            {
                // SetProperty runs first, so _selected already holds the new value when the image
                // name is chosen below. The image names are literals here rather than shared
                // constants.
                SetProperty(ref _selected, value);
                Drawable = _selected ? "talsatix_btn_check_on_holo_light" : "talsatix_btn_check_off_holo_light";
            }
        }

        public string Drawable
        {
            get => _drawable;
            set => SetProperty(ref _drawable, value);
        }

        /// <summary>
        /// EnvironmentName and PlatformType raise no change notification, so they are meant to be
        /// set before the item is bound.
        /// </summary>
        public string EnvironmentName { get; set; }

        public CoreEnums.TalsaTixPlatformType PlatformType { get; set; }
    }
}
