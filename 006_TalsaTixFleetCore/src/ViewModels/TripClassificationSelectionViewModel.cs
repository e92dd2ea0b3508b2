/*
 * Lets the user pick one of the organisation's trip classifications from a list. Initialize loads
 * and maps the classifications, marks the one whose Id matches the navigation parameter and puts
 * it first. Setting SelectedItem to a non-null entry publishes a TripClassificationSelectedMessage
 * and closes this view model, so subscribers get the choice through the messenger rather than a
 * return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Messages;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels
{
    public class TripClassificationSelectionViewModel : BaseViewModel<TripClassificationEntity>
    {
        private readonly IOrganisationManager _orgManager;
        private MvxObservableCollection<TripClassificationEntity> _tripClassificationList;
        private TripClassificationEntity _selectedItem;

        public TripClassificationSelectionViewModel(IOrganisationManager orgManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _orgManager = orgManager;

            NavbarTitle = LanguageResolver.TripClassification;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return
                this.CreateBackButtonOnlyList();
        }

        public string Title
        {
            get => LanguageResolver.TripClassification.ToUpper();
        }

        public MvxObservableCollection<TripClassificationEntity> TripClassificationList
        {
            get => _tripClassificationList;
            set
            {
                _tripClassificationList = value;
                RaisePropertyChanged(() => TripClassificationList);
            }
        }

        public TripClassificationEntity SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Null is ignored, so clearing the selection in the view neither publishes nor
                // closes; there is no equality check, so each non-null assignment does both.
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    SelectTripClassification(_selectedItem);
                }
            }
        }

        public override async Task Initialize()
        {
            IsLoading = true;
            try
            {
                var orgClassifications = await _orgManager.GetOrgClassifications();

                if (orgClassifications != null)
                {
                    //Get List of Items
                    var results = orgClassifications.TripTypeCollection.Map<List<TripClassificationEntity>>();

                    // If no entry has the passed Id, nothing is marked and the list is just sorted
                    // by name.
                    if (NavigationParameter != null)
                    {
                        var entity = results.FirstOrDefault(x => x.Id == NavigationParameter.Id);

                        if (entity != null)
                            entity.Selected = true;
                    }

                    // Sorting descending on the bool puts the selected entry first, then the rest
                    // by name; for example, with C selected, entries B, C and A become C, A, B.
                    TripClassificationList = new MvxObservableCollection<TripClassificationEntity>(results.OrderByDescending(x => x.Selected).ThenBy(x => x.Name));
                }

                // When no classifications come back, the list stays unset but loading still ends.
                IsLoading = false;
            }
            catch (Exception ex)
            {
                ex.HandleError(true);
                IsLoading = false;
            }
        }

        private void SelectTripClassification(TripClassificationEntity selected)
        {
            // The message is published before the close call.
            Messenger.Publish(new TripClassificationSelectedMessage(this, selected));

            NavigationService.Close(this);
        }
    }
}
