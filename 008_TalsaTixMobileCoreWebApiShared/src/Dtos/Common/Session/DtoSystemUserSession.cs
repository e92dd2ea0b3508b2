using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Session
{
    /// <summary>
    /// After a successful authentication call using the identityServer or the WebApi authentication ResourceOwner call,
    /// any action footprint performed by the system user should also store this session object. 
    /// This holds the session tokens and user data to allow for changing of organisation (DynaTalsaTix equivalent) and filtering 
    /// in subsequent calls for logical customer data.
    /// </summary>
    [Serializable]
    public class DtoSystemUserSession : DtoBase
    {
        /// <summary>
        /// Session and SystemUser are created empty, so IsSuccessful is false until Session.Status
        /// becomes Success.
        /// </summary>
        public DtoSystemUserSession() => Initialise();

        void Initialise()
        {
            Session = new DtoSession();
            SystemUser = new DtoSystemUser();
            // 0 is not one of the documented values (1 = Administrator, 2 = Standard), so it marks
            // the type as not yet set.
            SystemUserType = 0;
        }
        /// <summary>
        /// This byte type refers to the platform from which the request is made.
        /// </summary>
        public byte PlatformType { get; set; }
        /// <summary>
        /// This string refers to the environment in which to process  the request.
        /// </summary>
        public string EnvironmentName { get; set; }
        /// <summary>
        /// This property returns true when the Session status reports a successful authentication.
        /// </summary>
        public bool IsSuccessful
        {
            // This is computed on every read and is not stored. A null Session counts as not
            // authenticated.
            get
            {
                if (Session == null)
                    return false;
                else
                    return Session.Status == CoreEnums.AuthenticateResultStatus.Success;
            }
        }
        /// <summary>
        /// This property holds the WebApi end to end authentication property.
        /// </summary>
        public DtoSession Session { get; set; }
        /// <summary>
        /// After processing the call into the WebApi, this DTO SystemUser property
        /// will be what communicates who is logged in after authentication.
        /// </summary>
        public DtoSystemUser SystemUser { get; set; }
        /// <summary>
        /// This property returns the current system users SystemUserType as defined in the TalsaTix server.
        /// </summary>
        /// <description>
        /// 1 = Administrator
        /// 2 = Standard
        /// </description>
        /// <returns>byte</returns>
        public byte SystemUserType { get; set; }
        /// <summary>
        /// This property returns the current system users SystemUserType as defined in the TalsaTix server.
        /// </summary>

        public string SystemUserTypeString { get; set; }
        /// <summary>
        /// This property is used to determine if by default the user SOLO login has been assigned
        /// more than one organisation to report from.
        /// </summary>
        public bool MustChooseOrg { get; set; }
    }
}
