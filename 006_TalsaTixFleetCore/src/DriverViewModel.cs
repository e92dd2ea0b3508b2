/*
 * Backs one selectable driver entry in a list, exposing bindable properties that raise change
 * notifications when set. Setting a nonzero SiteId starts a background lookup through the driver
 * manager, which later fills Site and BreadCrumb and re-raises the dependent flags. Selected swaps
 * the check-box drawable name. The visibility flags combine the shared light-mode setting with
 * whether an ID or employee number is present.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Language;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core
{
    public class DriverViewModel : BaseViewModel, ISelection
    {
        public List<long> SiteIdCollection { get; set; }
        public bool AllOption { get; set; }

        DriverViewModel _driver;
        long _driverId;
        long _siteId;
        string _site, _name, _imageUrl, _employeeNumber, _fmDriverId;
        bool _selected;
        string _drawable, _breadCrumb;
        bool _hasDriverId, _hasEmpNo;
        readonly IDriverManager _driverManager;
        OrganisationEntity _driverOrganisation;

        public DriverViewModel(IDriverManager driverManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService) => _driverManager = driverManager;

        public string BreadCrumb { get => _breadCrumb; set { _breadCrumb = value; RaisePropertyChanged(() => BreadCrumb); } }
        public bool HasBreadCrumb { get; set; }

        public DriverViewModel Driver { get => _driver; set { _driver = value; RaisePropertyChanged(() => Driver); } }

        public long DriverId { get => _driverId; set { _driverId = value; RaisePropertyChanged(() => DriverId); } }

        public OrganisationEntity DriverOrganisation { get => _driverOrganisation; set { _driverOrganisation = value; RaisePropertyChanged(() => DriverOrganisation); } }

        /// <summary>
        /// Every nonzero assignment starts a new lookup, even when the ID is unchanged. Assigning 0
        /// starts none, so Site and BreadCrumb keep whatever an earlier lookup set.
        /// </summary>
        public long SiteId { get => _siteId; set { _siteId = value; RaisePropertyChanged(() => SiteId); if (SiteId != 0) { GetSiteName(); } } }

        public string Site { get => _site; set { _site = value; RaisePropertyChanged(() => Site); } }

        public string Name { get => _name; set { _name = value; RaisePropertyChanged(() => Name); } }

        public string ImageUrl { get => _imageUrl; set { _imageUrl = value; RaisePropertyChanged(() => ImageUrl); } }

        public string EmployeeNumber { get => _employeeNumber; set { _employeeNumber = value; RaisePropertyChanged(() => EmployeeNumber); } }

        public string FmDriverId { get => _fmDriverId; set { _fmDriverId = value; RaisePropertyChanged(() => FmDriverId); } }

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                // Drawable is updated before Selected is announced, so a view that reacts to
                // Selected already reads the matching drawable.
                Drawable = _selected ? "talsatix_btn_check_on_holo_light" : "talsatix_btn_check_off_holo_light";
                RaisePropertyChanged(() => Selected);
            }
        }

        public string Drawable { get => _drawable; set { _drawable = value; RaisePropertyChanged(() => Drawable); } }

        /// <summary>
        /// The getter is computed from FmDriverId, not from the backing flag, so the setter's value
        /// only triggers a notification. For example, FmDriverId "" or null gives false.
        /// </summary>
        public bool HasFmDriverId
        {
            get => !string.IsNullOrEmpty(_fmDriverId);
            set { _hasDriverId = value; RaisePropertyChanged(() => HasFmDriverId); }
        }

        /// <summary>
        /// In light mode this is false even when an FM driver ID is present.
        /// </summary>
        public bool ShouldShowDriverId => !SharedContext.IsLight && HasFmDriverId;

        public bool ShouldShowEmployeeNumber => !SharedContext.IsLight && HasEmpNo;

        public bool HasEmpNo
        {
            // Like HasFmDriverId, the value follows the employee number text, and the setter only
            // raises the notification.
            get => !string.IsNullOrEmpty(_employeeNumber);
            set { _hasEmpNo = value; RaisePropertyChanged(() => HasEmpNo); }
        }

        public string FmDriverIdText => LanguageResolver.FmDriverIdText;

        public string EmpNoText => LanguageResolver.EmpNoText;

        /// <summary>
        /// Reads DriverOrganisation.Name directly, so DriverOrganisation must be assigned before
        /// this is bound.
        /// </summary>
        public bool ShouldShowOrgName => !string.IsNullOrEmpty(DriverOrganisation.Name);

        public void GetSiteName()
        {
            // The task is not awaited. The method returns at once and the properties change later
            // on a thread-pool thread. An exception from GetSite stays inside the discarded task.
            var siteTask = Task.Run(async () =>
            {
                var site = await _driverManager.GetSite(_siteId);

                // A null site leaves Site, BreadCrumb and HasBreadCrumb as they were.
                if (site != null)
                {
                    // Null names become empty strings, so HasBreadCrumb below comes out false for
                    // a site without a breadcrumb.
                    Site = site.Name ?? string.Empty;
                    BreadCrumb = site.BreadCrumb ?? string.Empty;
                    HasBreadCrumb = !string.IsNullOrEmpty(BreadCrumb);
                    // HasBreadCrumb is a plain auto property, so the view only learns of its new
                    // value through this explicit notification.
                    RaisePropertyChanged(() => HasBreadCrumb);
                    // Re-announces both flags so views re-evaluate the ID and employee-number rows
                    // once the site has arrived.
                    RaisePropertyChanged(() => HasEmpNo);
                    RaisePropertyChanged(() => HasFmDriverId);
                }
            });
        }
    }
}
