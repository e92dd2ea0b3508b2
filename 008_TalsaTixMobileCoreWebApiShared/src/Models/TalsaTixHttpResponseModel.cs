/*
 * Generic response envelope carrying status codes, messages, timing, error text, a session token
 * and a typed Data payload. Both constructors set a success state (HTTP 200, "Ok").
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models
{
    public sealed class TalsaTixHttpResponseModel<T> : ITalsaTixHttpResponseModel<T> where T : class
    {
        /// <summary>
        /// Chains to the parameterless constructor first, then overrides CorrelationId to 1 and
        /// sets Data to the given value.
        /// </summary>
        public TalsaTixHttpResponseModel(T data) : this()
        {
            CorrelationId = 1;
            IsSuccessful = true;
            HttpCode = 200;
            HttpMessage = "Ok";
            Data = data;
        }

        public TalsaTixHttpResponseModel()
        {
            CorrelationId = 0;
            IsSuccessful = true;
            HttpCode = 200;
            HttpMessage = "Ok";
            HttpMethod = null;
            TalsaTixCode = 0;
            TalsaTixMessage = null;
            Time = "0ms";
            Exception = null;
            Trace = null;
            Data = null;
        }

        public long CorrelationId { get; set; }

        public int HttpCode { get; set; }

        public string HttpMessage { get; set; }

        public string HttpMethod { get; set; }

        public int TalsaTixCode { get; set; }

        public string TalsaTixMessage { get; set; }

        public bool IsSuccessful { get; set; }

        public string Time { get; set; }

        public T Data { get; set; }

        public string SessionToken { get; set; }

        public string Exception { get; set; }

        public string Trace { get; set; }

        /// <summary>
        /// Reads Data through ToString, so any payload whose text passes IsTrueString counts as
        /// true; a null Data or blank text gives false.
        /// </summary>
        public bool BooleanData
        {
            get
            {
                string str = Data?.ToString();
                return !string.IsNullOrWhiteSpace(str) && str.IsTrueString();
            }
        }
    }
}
