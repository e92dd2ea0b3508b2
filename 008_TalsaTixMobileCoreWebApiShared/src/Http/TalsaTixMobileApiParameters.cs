/*
 * Carries per-user and per-environment values for API calls, such as platform, account, session
 * token, organisation and unit preferences. It can also stamp the organisation id onto an outgoing
 * request.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public sealed class TalsaTixMobileApiParameters : ITalsaTixMobileWebApiParameters
    {
        /// <summary>
        /// Without arguments, the platform is Unknown and no environment name is set.
        /// </summary>
        public TalsaTixMobileApiParameters()
        {
            PlatformType = CoreEnums.TalsaTixPlatformType.Unknown;
            EnvironmentName = null;
        }

        public TalsaTixMobileApiParameters(CoreEnums.TalsaTixPlatformType platformType, string environmentName)
        {
            PlatformType = platformType;
            EnvironmentName = environmentName;
        }
        
        public string ServerInstanceUrl { get; set; }
        public CoreEnums.TalsaTixPlatformType PlatformType { get; set; }
        public string EnvironmentName { get; set; }

        public long CorrelationId { get; set; }
        public long AccountId { get; set; }
        public string UserName { get; set; }
        public CoreEnums.SystemUserType SystemUserType { get; set; }
        public string SessionToken { get; set; }
        public long OrgId { get; set; }

        public CoreEnums.MeasurementType MeasurementType { get; set; }
        public CoreEnums.ConsumptionType ConsumptionType { get; set; }
        
        /// <summary>
        /// A null request is ignored. OrgId is copied only when it is non-zero, so an OrgId of 0
        /// leaves the request's own value in place. The ref reference itself is never reassigned.
        /// </summary>
        public void UpdateRequestParameters(ref DtoRequestBase request)
        {
            if (request == null)
            {
                return;
            }
            
            if (OrgId != 0)
            {
                request.OrgId = OrgId;
            }
        }
    }
}
