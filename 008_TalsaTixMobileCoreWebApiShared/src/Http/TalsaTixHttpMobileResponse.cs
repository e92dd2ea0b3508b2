/*
 * Envelope for a server reply. It carries typed data together with HTTP and TalsaTix status codes,
 * timing, error and trace text, a cache flag and a session token. Response<TT> re-wraps the same
 * metadata around data of another type.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    [Serializable]
    public sealed class TalsaTixHttpMobileResponse<T> : ITalsaTixHttpMobileResponse<T> where T : class
    {
        /// <summary>
        /// A new response starts as HTTP 200 with TalsaTix status 0 and execution time "0ms", so it
        /// counts as successful until changed.
        /// </summary>
        public TalsaTixHttpMobileResponse()
        {
            CorrelationId = 0;
            HttpStatusCode = 200;
            HttpPathName = null;
            TalsaTixStatusCode = 0;
            TalsaTixStatusMessage = null;
            ExecutionTime = "0ms";
            ExceptionMessage = null;
            TraceMessage = null;
            ResponseData = null;            
        }

        public TalsaTixHttpMobileResponse(T responseData, int httpStatusCode) : this()
        {
            HttpStatusCode = httpStatusCode;
            ResponseData = responseData;       
        }
        
        public long CorrelationId { get; set; }        
        public int HttpStatusCode { get; set; }
        public string HttpPathName { get; set; }
        public int TalsaTixStatusCode { get; set; }
        public string TalsaTixStatusMessage { get; set; }
        /// <summary>
        /// Only 0 and 200 count as success; for example, 201 or 204 gives false.
        /// </summary>
        public bool IsSuccessful => HttpStatusCode == 0 || HttpStatusCode == 200;

        public string ExecutionTime { get; set; }
        
        public bool IsCached { get; set; }
        public T ResponseData { get; set; }
        public string ExceptionMessage { get; set; }
        public string TraceMessage { get; set; }
        public string SessionToken { get; set; }

        /// <summary>
        /// Builds a new response of type TT that copies every metadata field from this one and
        /// carries responseData in place of ResponseData. Before copying, it changes this instance.
        /// With null data, a TalsaTix status of 0 becomes 1 and a blank status message gets a
        /// default text. A non-blank executionTime replaces ExecutionTime. Both the source and the
        /// result therefore show these values.
        /// </summary>
        public ITalsaTixHttpMobileResponse<TT> Response<TT>(TT responseData, string executionTime) where TT : class
        {
            if (responseData == null)
            {
                if (TalsaTixStatusCode == 0)
                {
                    TalsaTixStatusCode = 1;
                }

                if (string.IsNullOrWhiteSpace(TalsaTixStatusMessage))
                {
                    TalsaTixStatusMessage = "No data found for this request";
                }
            }
            
            if(!string.IsNullOrWhiteSpace(executionTime))
            {
                ExecutionTime = executionTime;
            }
            
            return new TalsaTixHttpMobileResponse<TT>
            {
                CorrelationId = CorrelationId,
                HttpStatusCode = HttpStatusCode,
                HttpPathName = HttpPathName,
                TalsaTixStatusCode = TalsaTixStatusCode,
                TalsaTixStatusMessage = TalsaTixStatusMessage,
                ExecutionTime = ExecutionTime,
                ExceptionMessage = ExceptionMessage,
                TraceMessage = TraceMessage,
                IsCached = IsCached,
                ResponseData = responseData,
                SessionToken =  SessionToken
            };
        }
    }
}
