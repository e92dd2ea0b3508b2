/*
 * Base for dashboard containers that each hold a summary widget and a details widget over the same
 * entity type. Subclasses must assign both widgets in their constructors, because every method
 * here dereferences them.
 */
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard._Base
{
    public abstract class DashboardContainerBaseViewModel<T> :
        BaseViewModel,
        IDashboardContainerBaseViewModel
    {
        protected DashboardContainerBaseViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
        }

        public DashboardWidgetBaseViewModel<T> MainWidget { get; protected set; }
        public DashboardWidgetBaseViewModel<T> DetailsWidget { get; protected set; }

        public virtual async Task RefreshGraphs()
        {
            // The widgets refresh in turn, each with its own selected entity type.
            // ConfigureAwait(false) lets the details refresh continue off the caller's context.
            await MainWidget.RefreshWidgetDataAsync(MainWidget.SelectedEntityType).ConfigureAwait(false);
            await DetailsWidget.RefreshWidgetDataAsync(DetailsWidget.SelectedEntityType).ConfigureAwait(false);
        }

        public virtual async Task RefreshDetailGraphs()
        {
            await DetailsWidget.RefreshWidgetDataAsync(DetailsWidget.SelectedEntityType);
        }

        public virtual void ResetDetailGraphWhenDateRangeNotSupported()
        {
            // Copies the details widget's error flag into IsSelectedDateNotSupported, so any
            // failed refresh is shown as an unsupported date range.
            DetailsWidget.IsSelectedDateNotSupported = DetailsWidget.HasError;
        }
    }
}
