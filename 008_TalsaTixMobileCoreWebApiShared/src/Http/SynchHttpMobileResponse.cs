/*
 * Carries the result of one mobile web API call: the HTTP status, a TalsaTix status code and
 * message, timing, error text, a session token and a typed payload. The parameterless constructor
 * starts from a successful 200 with status code 0. Response<TT> copies every field except
 * ResponseData into a new response with another payload type, and marks a null payload as a
 * failure first.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    [Serializable]
    public sealed class SynchHttpMobileResponse<T> : ISynchHttpMobileResponse<T>
        where T : class
    {
        public SynchHttpMobileResponse()
        {
            HttpStatusCode = 200;
            HttpPathName = null;

            TalsaTixStatusCode = 0;
            TalsaTixStatusMessage = null;
            ExecutionTime = "0ms";
            ExceptionMessage = null;
            TraceMessage = null;

            ResponseData = default(T);
        }

        public SynchHttpMobileResponse(T responseData, int httpStatusCode) : this()
        {
            HttpStatusCode = httpStatusCode;
            ResponseData = responseData;
        }

        public int HttpStatusCode { get; set; }

        public string HttpPathName { get; set; }

        public int TalsaTixStatusCode { get; set; }

        public string TalsaTixStatusMessage { get; set; }

        /// <summary>
        /// Only 0 and 200 count as success, so a 201 or 204 status reports false.
        /// </summary>
        public bool IsSuccessful => HttpStatusCode == 0 || HttpStatusCode == 200;

        public string ExecutionTime { get; set; }

        public bool IsCached { get; set; }

        public T ResponseData { get; set; }

        public string ExceptionMessage { get; set; }

        public string TraceMessage { get; set; }

        public string SessionToken { get; set; }

        /// <summary>
        /// This changes this instance before copying it, so the caller's object also receives the
        /// failure code, the message and the execution time.
        /// </summary>
        public ISynchHttpMobileResponse<TT> Response<TT>(TT responseData, string executionTime)
             where TT : class
        {
            // For a null payload, a status code of 0 becomes 1 and a blank message gets the
            // default text. A nonzero code or an existing message is kept. For example, a code of
            // 7 with a null payload stays 7.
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

            // A blank executionTime keeps the current value, which is "0ms" unless it was set
            // earlier.
            if (!string.IsNullOrWhiteSpace(executionTime))
            {
                ExecutionTime = executionTime;
            }

            return new SynchHttpMobileResponse<TT>
            {
                HttpStatusCode = HttpStatusCode,
                HttpPathName = HttpPathName,
                TalsaTixStatusCode = TalsaTixStatusCode,
                TalsaTixStatusMessage = TalsaTixStatusMessage,
                ExecutionTime = ExecutionTime,
                ExceptionMessage = ExceptionMessage,
                TraceMessage = TraceMessage,
                IsCached = IsCached,
                ResponseData = responseData,
                SessionToken = SessionToken
            };
        }
    }
}
