/*
 * Keeps organisation feature keys as string constants, each spelled like its name.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Constants
{
    public static class OrgConstants
    {
        public static class OrgFeatures
        {
            public const string HasUSARulesetInUse = "HasUSARulesetInUse";
        }
    }
}
