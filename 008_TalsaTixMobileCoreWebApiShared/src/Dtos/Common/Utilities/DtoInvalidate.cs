/*
 * Invalidate request carrying an environment name, a platform, a name, a token and a secret;
 * PlatformType is the CoreEnums type here, whereas other DTOs hold the platform as a byte.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities
{
    [Serializable]
    public class DtoInvalidate : DtoBase
    {
        public string EnvironmentName { get; set; }

        public CoreEnums.TalsaTixPlatformType PlatformType { get; set; }

        public string InvalidateName { get; set; }

        public string Token { get; set; }

        public string Secret { get; set; }
    }
}
