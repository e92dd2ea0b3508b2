/*
 * Session state sent with web requests: url, platform, environment, ids, user, token and types.
 * MobileWebApiClientBase keeps one live instance and copies it per request;
 * UpdateRequestParameters takes the request by ref, so it may replace it.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public interface ITalsaTixMobileWebApiParameters
    {   
        string ServerInstanceUrl { get; set; }
        TalsaTixPlatformType PlatformType { get; set; }
        string EnvironmentName { get; set; }
        long CorrelationId { get; set; }
        long AccountId { get; set; }
        string UserName { get; set; }
        string SessionToken { get; set; }
        SystemUserType SystemUserType { get; set; }
        MeasurementType MeasurementType { get; set; }
        ConsumptionType ConsumptionType { get; set; }
        long OrgId { get; set; }

        void UpdateRequestParameters(ref DtoRequestBase request);
    }
}
