/*
 * Lets a pull-to-refresh view model toggle showing its loading indicator.
 */
namespace TalsaTix.Fleet.Core.Interfaces
{
    public interface IPullToRefreshViewModel
    {
        bool ShouldShowIsLoadingIcon { get; set; }
    }
}
