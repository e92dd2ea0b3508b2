/*
 * Carries a request to invalidate something by name for a given environment and platform type,
 * along with a token and a secret.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Utilities
{
    public class ModelInvalidate : ModelBase
    {
        public ModelInvalidate()
        {
        }

        public string EnvironmentName { get; set; }

        public CoreEnums.TalsaTixPlatformType PlatformType { get; set; }

        public string InvalidateName { get; set; }

        public string Token { get; set; }

        public string Secret { get; set; }
    }
}
