using MvvmCross.Navigation;
using MvvmCross.Logging;
using TalsaTix.Fleet.Core.ViewModels;

namespace TalsaTix.Fleet.Core
{
	public class SiteViewModel : BaseViewModel, ISelection
	{
		private string _siteHierarchy;
		private long _id;
		private long _orgId;
		private string _name;
		private bool _selected;
		private string _drawable;
		private bool _allOption;
        private bool _isDefaultSite;
        public string BreadCrumb {
			get { return _siteHierarchy; }
			set {
				_siteHierarchy = value;
				RaisePropertyChanged(() => BreadCrumb);
			}
		}
		/// <summary>
		/// The ID of the Site. Used to uniquely identify Sites.
		/// </summary>
		/// <value>The identifier.</value>
		public long SiteId {
			get { return _id; }
			set {
				_id = value;
				RaisePropertyChanged(() => SiteId);
			}
		}
		/// <value>The organization identifier.</value>
		public long OrgId {
			get { return _orgId; }
			set {
				_orgId = value;
				RaisePropertyChanged(() => OrgId);
			}
		}

		/// <summary>
		/// The name of the Site.
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get { return _name; }
			set {
				_name = value;
				RaisePropertyChanged(() => Name);
			}
		}

		/// <summary>
		/// Indicates whether the Site drawable is checked or not.
		/// </summary>
		/// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
		public bool Selected {
			get { return _selected; }
			set {
				_selected = value;
				// Setting Selected also swaps the checkbox drawable, so the drawable follows the
				// selection state and never needs setting on its own.
				Drawable = _selected ? "talsatix_btn_check_on_holo_light" : "talsatix_btn_check_off_holo_light";
				RaisePropertyChanged(() => Selected);
			}
		}

		/// <summary>
		/// The Drawable resource ID of the Site.
		/// </summary>
		/// <value>The drawable.</value>
		public string Drawable {
			get { return _drawable; }
			set {
				_drawable = value;
                RaisePropertyChanged(() => Drawable);
			}
		}

		public bool AllOption {
			get {
				return _allOption;
			}
			set {
				_allOption = value;
				RaisePropertyChanged(() => AllOption);
			}
		}

        public SiteViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
		}

		public bool IsDefaultSite {
			get { return _isDefaultSite; }
			set {
				_isDefaultSite = value;
				RaisePropertyChanged(() => IsDefaultSite);
			}
		}

		/// <summary>
		/// Computed from BreadCrumb with no notification of its own; bindings update only when
		/// something else re-reads it.
		/// </summary>
		public bool HasBreadCrumb { get { return !string.IsNullOrEmpty(BreadCrumb); } }

        public void GetSiteName()
        {
        }
	}
}
