/*
 * Wraps the fleet subscription endpoints for one client instance. Each method builds a generic
 * request object, sends it through the inherited SubmitWebRequestAsync with a subscription route,
 * the shared Parameters, a true flag and a new instance of the expected response type, then wraps
 * the result with ToResponseModel. DTO payloads are first mapped to client models by
 * SubscriptionConverters. The first four methods let any exception reach the caller. The remaining
 * methods catch every exception and return a fallback response instead: "true" for the yes/no
 * string checks, and an empty collection or empty model for the rest.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using TalsaTix.Mobile.Fleet.WebApi.Client.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    /// <summary>
    /// Holds no state of its own; the instance URL and parameters go to the base class, and every
    /// method reads Parameters from there.
    /// </summary>
    internal class TalsaTixFleetApiSubscriptionClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiSubscriptionClient
    {
        //CTORS
        public TalsaTixFleetApiSubscriptionClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl, parameters) { }

        //METHODS
        public async Task<ITalsaTixHttpResponseModel<ModelSubscriptionSummary>> GetSubscriptionSummaryByOrgIdAsync()
        {
            // No field is set on this request, so nothing in it names an organization or an id;
            // the route and Parameters are all that vary.
            var reqDto = new DtoReqGenericGetById();
            var response = await SubmitWebRequestAsync<DtoSubscriptionSummary>(FleetWebApiRoutes.SubscriptionRoutes.GetSubscriptionSummaryByOrgIdRoute, reqDto, Parameters, true, new DtoSubscriptionSummary());
            // There is no try/catch here, so a failed request or conversion throws to the caller
            // rather than producing a fallback.
            return response.ToResponseModel(SubscriptionConverters.ToModel(response.ResponseData));
        }
        public async Task<ITalsaTixHttpResponseModel<ModelSubscriptionStatementDetail>> GetSubscriptionStatementDetailByIdAsync(long statementId)
        {
            // The statement id is the only value carried in the request, placed in the generic Id
            // field.
            var reqDto = new DtoReqGenericGetById { Id = statementId };
            var response = await SubmitWebRequestAsync<DtoSubscriptionStatementDetail>(FleetWebApiRoutes.SubscriptionRoutes.GetSubscriptionStatementDetailByIdRoute, reqDto, Parameters, true, new DtoSubscriptionStatementDetail());
            return response.ToResponseModel(SubscriptionConverters.ToModel(response.ResponseData));
        }
        public async Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionDetail>>> GetSubscriptionDetailCollectionByOrgIdAsync()
        {
            var reqDto = new DtoReqGenericGetCollectionById();
            // The collection request is sent empty, and an empty DTO list is passed as the last
            // argument to match the expected list type.
            var response = await SubmitWebRequestAsync<List<DtoSubscriptionDetail>>(FleetWebApiRoutes.SubscriptionRoutes.GetSubscriptionDetailCollectionByOrgIdRoute, reqDto, Parameters, true, new List<DtoSubscriptionDetail>());
            return response.ToResponseModel(SubscriptionConverters.ToModelCollection(response.ResponseData));
        }
        public async Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionStatement>>> GetSubscriptionStatementCollectionByOrgIdAsync()
        {
            var reqDto = new DtoReqGenericGetCollectionById();
            var response = await SubmitWebRequestAsync<List<DtoSubscriptionStatement>>(FleetWebApiRoutes.SubscriptionRoutes.GetSubscriptionStatementCollectionByOrgIdRoute, reqDto, Parameters, true, new List<DtoSubscriptionStatement>());
            // This method and GetSubscriptionDetailCollectionByOrgIdAsync both call an overload
            // named ToModelCollection, chosen by the element type of the DTO list.
            return response.ToResponseModel(SubscriptionConverters.ToModelCollection(response.ResponseData));
        }
        public async Task<ITalsaTixHttpResponseModel<string>> HasSubscriptionsForAnyStateByOrgIdAsync()
        {
            // From here on, methods swallow every exception, so callers cannot tell a failed call
            // from a real answer except by the fallback value.
            try
            {
                var reqDto = new DtoReqGenericGetById();
                // The answer is a string rather than a bool, and "false" is the value handed to
                // the call as its default.
                var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.SubscriptionRoutes.HasSubscriptionsForAnyStateByOrgIdRoute, reqDto, Parameters, true, "false");
                return response.ToResponseModel(response.ResponseData);
            }
            catch
            {
                // Any failure reports "true", meaning a failed check looks like a positive answer;
                // only Data is set, and the other response properties keep their defaults.
                return new TalsaTixHttpResponseModel<string> { Data = "true" };
            }
        }
        public async Task<ITalsaTixHttpResponseModel<string>> HasAnySubscriptionByOrgIdAndStateAsync(SubscriptionState subscriptionState)
        {
            try
            {
                // The enum is narrowed to a byte in ExtraEnum, so the server receives the numeric
                // value of the state, not its name.
                var reqDto = new DtoReqGenericGetById { ExtraEnum = (byte)subscriptionState };
                var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.SubscriptionRoutes.HasAnySubscriptionByOrgIdAndStateRoute, reqDto, Parameters, true, "false");
                return response.ToResponseModel(response.ResponseData);
            }
            catch
            {
                return new TalsaTixHttpResponseModel<string> { Data = "true" };
            }
        }
        public async Task<ITalsaTixHttpResponseModel<Dictionary<long, SubscriptionState>>> GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync()
        {
            try
            {
                var reqDto = new DtoReqGenericGetCollectionById();
                // The server returns states as raw bytes keyed by a long id; they are turned into
                // SubscriptionState values below.
                var response = await SubmitWebRequestAsync<Dictionary<long, byte>>(FleetWebApiRoutes.SubscriptionRoutes.GetSubscriptionEntityStateSummaryCollectionByOrgIdRoute, reqDto, Parameters, true, new Dictionary<long, byte>());
                var dictionary = new Dictionary<long, SubscriptionState>();
                // If ResponseData is null, the loop is skipped and an empty dictionary is returned
                // with the response's other fields.
                if (response.ResponseData != null)
                {
                    // Keys come from a dictionary, so they are unique and Add cannot hit a
                    // duplicate; a byte that ByteToEnum fails on throws and leads to the
                    // empty-dictionary fallback.
                    foreach (var x in response.ResponseData)
                        dictionary.Add(x.Key, x.Value.ByteToEnum<SubscriptionState>());
                }
                return response.ToResponseModel(dictionary);
            }
            catch
            {
                // On failure the result is an empty dictionary, not null, so callers can enumerate
                // it without a null check.
                return new TalsaTixHttpResponseModel<Dictionary<long, SubscriptionState>> { Data = new Dictionary<long, SubscriptionState>() };
            }
        }
        public async Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionEntityStatus>>> GetSubscriptionEntityStatusCollectionByOrgIdAsync()
        {
            try
            {
                var reqDto = new DtoReqGenericGetCollectionById();
                var response = await SubmitWebRequestAsync<List<DtoSubscriptionEntityStatus>>(FleetWebApiRoutes.SubscriptionRoutes.GetSubscriptionEntityStatusCollectionByOrgIdRoute, reqDto, Parameters, true, new List<DtoSubscriptionEntityStatus>());
                return response.ToResponseModel(SubscriptionConverters.ToModelCollection(response.ResponseData));
            }
            catch
            {
                // A failure yields an empty list, which reads the same as an organization with no
                // entity statuses.
                return new TalsaTixHttpResponseModel<List<ModelSubscriptionEntityStatus>> { Data = new List<ModelSubscriptionEntityStatus>() };
            }
        }
        public async Task<ITalsaTixHttpResponseModel<List<long>>> GetCommissionedSubscriptionEntityCollectionByDateAsync(DateTime commissionDate)
        {
            try
            {
                // The local DateTime is converted with ToZonedDateTime before sending; only the
                // Date field is filled on this request.
                var reqDto = new DtoReqGenericGetCollectionById { Date = commissionDate.ToZonedDateTime() };
                var response = await SubmitWebRequestAsync<List<long>>(FleetWebApiRoutes.SubscriptionRoutes.GetCommissionedSubscriptionEntityCollectionByDateRoute, reqDto, Parameters, true, new List<long>());
                return response.ToResponseModel(response.ResponseData);
            }
            catch
            {
                // On any exception the list of ids is empty rather than null.
                return new TalsaTixHttpResponseModel<List<long>> { Data = new List<long>() };
            }
        }
        public async Task<ITalsaTixHttpResponseModel<Dictionary<long, List<ModelSubscriptionImei>>>> GetSubscriptionImeiCollectionByIdListAsync(IEnumerable<long> subscriptionIds)
        {
            try
            {
                // ToList materializes the ids once. A null subscriptionIds throws inside the try
                // and so returns the empty fallback instead of an exception.
                var reqDto = new DtoReqGenericGetCollectionById { IdList = subscriptionIds.ToList() };
                var response = await SubmitWebRequestAsync<Dictionary<long, List<DtoSubscriptionImei>>>(FleetWebApiRoutes.SubscriptionRoutes.GetSubscriptionImeiCollectionByIdListRoute, reqDto, Parameters, true, new Dictionary<long, List<DtoSubscriptionImei>>());
                // The converter keeps the outer dictionary keys and maps each DTO list to a model
                // list.
                return response.ToResponseModel(SubscriptionConverters.ToModelCollection(response.ResponseData));
            }
            catch
            {
                // The fallback is an empty dictionary, so an id missing from the result may mean
                // either no IMEIs or a failed call.
                return new TalsaTixHttpResponseModel<Dictionary<long, List<ModelSubscriptionImei>>> { Data = new Dictionary<long, List<ModelSubscriptionImei>>() };
            }
        }
        public async Task<ITalsaTixHttpResponseModel<Dictionary<long, List<ModelSubscriptionImeiAssetDetail>>>> GetSubscriptionImeiAssetDetailCollectionByIdListAsync(IEnumerable<long> subscriptionIds)
        {
            try
            {
                var reqDto = new DtoReqGenericGetCollectionById { IdList = subscriptionIds.ToList() };
                var response = await SubmitWebRequestAsync<Dictionary<long, List<DtoSubscriptionImeiAssetDetail>>>(FleetWebApiRoutes.SubscriptionRoutes.GetSubscriptionImeiAssetDetailCollectionByIdListRoute, reqDto, Parameters, true, new Dictionary<long, List<DtoSubscriptionImeiAssetDetail>>());
                // Same shape as the IMEI lookup above, but the lists hold asset detail DTOs and
                // use the matching converter overload.
                return response.ToResponseModel(SubscriptionConverters.ToModelCollection(response.ResponseData));
            }
            catch
            {
                return new TalsaTixHttpResponseModel<Dictionary<long, List<ModelSubscriptionImeiAssetDetail>>> { Data = new Dictionary<long, List<ModelSubscriptionImeiAssetDetail>>() };
            }
        }
        public async Task<ITalsaTixHttpResponseModel<ModelSubscriptionPaymentProfile>> GetPaymentProfileByOrgIdAsync()
        {
            try
            {
                var reqDto = new DtoReqGenericGetById();
                var response = await SubmitWebRequestAsync<DtoSubscriptionPaymentProfile>(FleetWebApiRoutes.SubscriptionRoutes.GetPaymentProfileByOrgIdRoute, reqDto, Parameters, true, new DtoSubscriptionPaymentProfile());
                return response.ToResponseModel(SubscriptionConverters.ToModel(response.ResponseData));
            }
            catch
            {
                // The fallback is a new, default-valued profile instead of null, so callers see an
                // empty profile whenever the call fails.
                return new TalsaTixHttpResponseModel<ModelSubscriptionPaymentProfile> { Data = new ModelSubscriptionPaymentProfile() };
            }
        }
        public async Task<ITalsaTixHttpResponseModel<string>> HasValidSubscriptionByOrgIdAsync()
        {
            try
            {
                var reqDto = new DtoReqGenericGetById();
                // As with the other checks, the answer is a string, with "false" passed as the
                // call's default.
                var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.SubscriptionRoutes.HasValidSubscriptionByOrgIdRoute, reqDto, Parameters, true, "false");
                return response.ToResponseModel(response.ResponseData);
            }
            catch
            {
                // A failed validity check reports "true", so errors are treated as a valid
                // subscription.
                return new TalsaTixHttpResponseModel<string> { Data = "true" };
            }
        }
    }
}
