/*
 * Selectable list entry with a breadcrumb, an all-items option and a site-name lookup.
 */
namespace TalsaTix.Fleet.Core
{
    public interface ISelection
    {
        void GetSiteName();
        bool HasBreadCrumb { get; }
        bool AllOption { get; set; }
        string BreadCrumb { get; set; }
    }
}
