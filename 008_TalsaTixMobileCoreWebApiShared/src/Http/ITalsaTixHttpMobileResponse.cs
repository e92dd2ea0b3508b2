/*
 * Result contract of SubmitWebRequestAsync: server data in ResponseData beside HTTP and TalsaTix
 * status codes and messages, timing, cache flag, exception and trace text and a session token;
 * Response<TT> yields a response carrying other data.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public interface ITalsaTixHttpMobileResponse<T> where T : class
    {
        long CorrelationId { get; set; }
        int HttpStatusCode { get; set; }
        string HttpPathName { get; set; }
        int TalsaTixStatusCode { get; set; }
        string TalsaTixStatusMessage { get; set; }
        bool IsSuccessful { get; }
        string ExecutionTime { get; set; }
        bool IsCached { get; set; }
        T ResponseData { get; set; }
        string ExceptionMessage { get; set; }
        string TraceMessage { get; set; }
        string SessionToken { get; set; }
        ITalsaTixHttpMobileResponse<TT> Response<TT>(TT responseData, string executionTime) where TT : class;
    }
}
