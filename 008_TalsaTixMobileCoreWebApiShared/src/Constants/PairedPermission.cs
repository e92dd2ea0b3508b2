/*
 * Settable record with no behaviour: an int id, light and premium permission ids as long, and an
 * allowed platform type.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Constants
{
    public class PairedPermission
    {
        public int Id { get; set; }
        public long LightPermissionId { get; set; }
        public long PremiumPermissionId { get; set; }
        public TalsaTixPlatformType AllowedPlatform { get; set; }
    }
}
