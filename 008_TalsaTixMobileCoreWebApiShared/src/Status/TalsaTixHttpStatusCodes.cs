namespace TalsaTix.Mobile.Core.WebApi.Shared.Status
{
    /// <summary>
    /// These are mutable static fields, not constants, so any caller can reassign them for the
    /// whole process.
    /// </summary>
    public static class TalsaTixHttpStatusCodes
    {
        /// <summary>
        /// Each value is the first code of its HTTP class, except the specific 4xx and 5xx codes
        /// listed below.
        /// </summary>
        public static int Informational = 100;

        /// <summary>
        /// The action was successfully received, understood, and accepted.
        /// </summary>
        public static int Success = 200;

        /// <summary>
        /// Further action must be taken in order to complete the request.
        /// </summary>
        public static int Redirection = 300;

        /// <summary>
        /// The request could not be understood by the server due to malformed syntax.
        /// </summary>
        public static int BadRequest = 400;

        /// <summary>
        /// Unexpected error on the server
        /// </summary>
        public static int InternalServerError = 500;

        /// <summary>
        /// Server is incapable of supporting the functionality required to complete the request
        /// </summary>
        public static int NotImplemented = 501;

        /// <summary>
        /// Gateway is not working correctly
        /// </summary>
        public static int BadGateway = 502;

        /// <summary>
        /// Server is temporarily overloaded
        /// </summary>
        public static int ServiceUnavailable = 503;

        /// <summary>
        /// Gateway has timed out
        /// </summary>
        public static int GatewayTimeout = 504;

        /// <summary>
        /// The Format of the data is incorrect
        /// </summary>
        public static int IncorrectDataFormat = 800;
    }

}
