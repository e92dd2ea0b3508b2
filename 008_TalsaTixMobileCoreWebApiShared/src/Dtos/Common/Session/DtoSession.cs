using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Session
{
    /// <summary>
    /// This is a DTO that controls a users session. Please see the properties for definition.
    /// </summary>
    [Serializable]
    public class DtoSession : DtoBase
    {
        /// <summary>
        /// A new session starts Unauthorised with no token, so a default instance never reads as
        /// logged in.
        /// </summary>
        public DtoSession()
        {
            Status = CoreEnums.AuthenticateResultStatus.Unauthorised;
            AccountId = 0;
            SessionToken = null;
            // A value of 0 means no refresh interval has been set yet. Clients should not poll on
            // it.
            SessionTimoutMinutes = 0;
            UserName = null;
        }

        /// <summary>
        /// After authentication, use this property to determine the outcome before taking
        /// any appropriate action.
        /// </summary>
        public CoreEnums.AuthenticateResultStatus Status { get; set; }
        /// <summary>
        /// This property will be set after successfull authentication. It provide the data 
        /// that is used to determine who is logged in.
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// This property is paramount to the application session definition. Whenever a client makes a call
        /// to the back end server, this token is validated. Please access it off the response envelope and not 
        /// the CombinedResponseList DTO.
        /// </summary>
        public string SessionToken { get; set; }
        /// <summary>
        /// This property drives the Reactive trigger that clients can use to determine the polling interval in minutes for
        /// session token refresh.
        /// </summary>
        public int SessionTimoutMinutes { get; set; }
        /// <summary>
        /// This property represents the account that the DtoSession's User is attached to.
        /// </summary>
        public long AccountId { get; set; }
    }
}
