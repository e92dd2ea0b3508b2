/*
 * Extension methods that turn a service response into the client-facing response model by copying
 * its status, timing, error and session fields and attaching new payload data. ToResponseModel and
 * ToResponseBoolModel read from a mobile response, using HttpStatusCode for both the numeric code
 * and its text form. ToResponseModelClone reads from an existing response model instead, so the
 * HTTP message is copied as-is rather than rebuilt. Each method returns null when the source is
 * null, so callers must handle a null result.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models
{
    public static class HttpResponseConverters
    {
        /// <summary>
        /// The isNull flag forces Data to null after the copy, so a caller can keep the status
        /// fields while dropping whatever modelData was passed.
        /// </summary>
        public static ITalsaTixHttpResponseModel<TModel> ToResponseModel<TDto, TModel>(this ITalsaTixHttpMobileResponse<TDto> dtoResponse, TModel modelData, bool isNull = false)
            where TDto : class
            where TModel : class
        {
            // A null source gives null rather than an empty model, so callers cannot tell a
            // missing response from a failed one without checking.
            if (dtoResponse == null) return null;

            // HttpMethod is filled from HttpPathName, and HttpMessage is rebuilt from the numeric
            // status code instead of being copied.
            var responseModel = new TalsaTixHttpResponseModel<TModel>
            {
                CorrelationId = dtoResponse.CorrelationId,
                HttpCode = dtoResponse.HttpStatusCode,
                HttpMessage = dtoResponse.HttpStatusCode.ToHttpStatusCodeString(),
                HttpMethod = dtoResponse.HttpPathName,
                IsSuccessful = dtoResponse.IsSuccessful,
                TalsaTixCode = dtoResponse.TalsaTixStatusCode,
                TalsaTixMessage = dtoResponse.TalsaTixStatusMessage,
                Time = dtoResponse.ExecutionTime,
                Exception = dtoResponse.ExceptionMessage,
                Trace = dtoResponse.TraceMessage,
                SessionToken = dtoResponse.SessionToken,
                Data = modelData
            };

            // This runs after the initializer, so it overrides modelData even when modelData is
            // not null.
            if (isNull) responseModel.Data = null;

            return responseModel;
        }

        /// <summary>
        /// Returns a string payload that is always exactly "true" or "false", whatever text came
        /// in.
        /// </summary>
        public static ITalsaTixHttpResponseModel<string> ToResponseBoolModel(this ITalsaTixHttpMobileResponse<string> dtoResponse, string modelData)
        {
            if (dtoResponse == null) return null;

            // Data starts as "false" and is only raised to "true" by the check below, so blank or
            // unrecognised input stays "false".
            var responseModel = new TalsaTixHttpResponseModel<string>
            {
                CorrelationId = dtoResponse.CorrelationId,
                HttpCode = dtoResponse.HttpStatusCode,
                HttpMessage = dtoResponse.HttpStatusCode.ToHttpStatusCodeString(),
                HttpMethod = dtoResponse.HttpPathName,
                IsSuccessful = dtoResponse.IsSuccessful,
                TalsaTixCode = dtoResponse.TalsaTixStatusCode,
                TalsaTixMessage = dtoResponse.TalsaTixStatusMessage,
                Time = dtoResponse.ExecutionTime,
                Exception = dtoResponse.ExceptionMessage,
                Trace = dtoResponse.TraceMessage,
                SessionToken = dtoResponse.SessionToken,
                Data = "false"
            };

            // An explicit modelData takes priority, and the response's own ResponseData is used
            // only when modelData is null, empty or whitespace.
            if (string.IsNullOrWhiteSpace(modelData))
            {
                modelData = dtoResponse.ResponseData;
            }

            // For example, modelData "" with ResponseData passing IsTrueString gives "true", while
            // both blank gives "false".
            if (!string.IsNullOrWhiteSpace(modelData) && modelData.IsTrueString()) responseModel.Data = "true";

            return responseModel;
        }

        /// <summary>
        /// Copies an existing model to a new data type, including IsSuccessful and SessionToken.
        /// </summary>
        public static ITalsaTixHttpResponseModel<TModel> ToResponseModelClone<TDto, TModel>(this ITalsaTixHttpResponseModel<TDto> dtoResponse, TModel modelData, bool isNull = false)
            where TDto : class
            where TModel : class
        {
            // Unlike ToResponseModel, all fields, HttpMessage included, are copied straight from
            // the source model.
            if (dtoResponse == null) return null;

            var responseModel = new TalsaTixHttpResponseModel<TModel>
            {
                CorrelationId = dtoResponse.CorrelationId,
                HttpCode = dtoResponse.HttpCode,
                HttpMessage = dtoResponse.HttpMessage,
                HttpMethod = dtoResponse.HttpMethod,
                IsSuccessful = dtoResponse.IsSuccessful,
                TalsaTixCode = dtoResponse.TalsaTixCode,
                TalsaTixMessage = dtoResponse.TalsaTixMessage,
                Time = dtoResponse.Time,
                Exception = dtoResponse.Exception,
                Trace = dtoResponse.Trace,
                SessionToken = dtoResponse.SessionToken,
                Data = modelData
            };

            // Same override as in ToResponseModel: Data becomes null after the copy when isNull is
            // set.
            if (isNull) responseModel.Data = null;

            return responseModel;
        }
    }
}
