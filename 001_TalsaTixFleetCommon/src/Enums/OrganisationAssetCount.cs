/*
 * Describes what is known of an organisation's asset count, with Unknown as default.
 */
namespace TalsaTix.Fleet.Common.Enums
{
    public enum OrganisationAssetCount
    {
        Unknown = 0,
        ZeroAssets = 1,
        MoreThanZeroAssets = 2,
        NoAssets = 3,
        HasAssets = 4,
        NoOrgSelected = 5
    }
}
