/*
 * Exception that carries a StatusCode, two optional text fields and an ExceptionType property that
 * turns StatusCode into a CoreEnums.MobileExeceptionType category. Constructors without a status
 * keep the base default of 500, which ExceptionType reports as GeneralException.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Status
{
    public class TalsaTixMobileUIException : TalsaTixMobileBaseException
    {

        /// <summary>
        /// StatusCode stays 500 here, so ExceptionType is GeneralException.
        /// </summary>
        public TalsaTixMobileUIException()
        {
        }
        public TalsaTixMobileUIException(string message) : base(message)
        {
        }
        public TalsaTixMobileUIException(int statusCode, string message) : base(statusCode, message)
        {
        }

        public TalsaTixMobileUIException(string message, Exception inner) : base(message, inner)
        {
        }
        public TalsaTixMobileUIException(int statusCode, string message, Exception inner) : base(statusCode, message, inner)
        {
        }

        /// <summary>
        /// A non-null exception string becomes the message of a new inner Exception; null leaves no
        /// inner exception.
        /// </summary>
        public TalsaTixMobileUIException(int statusCode, string message, string exception)
            : base(statusCode, message, exception != null ? new Exception(exception) : null)
        {
        }

        /// <summary>
        /// Chains through the three-argument constructor to set status, message and inner
        /// exception, then stores the two text fields.
        /// </summary>
        public TalsaTixMobileUIException(int statusCode, string message, Exception inner, string restMessage,
            string restPhrase) : this(statusCode, message, inner)
        {
            RestMessage = restMessage;
            RestPhrase = restPhrase;
        }

        /// <summary>
        /// Same as the constructor above, but without an inner exception.
        /// </summary>
        public TalsaTixMobileUIException(int statusCode, string message, string restMessage, string restPhrase)
            : this(statusCode, message)
        {
            RestMessage = restMessage;
            RestPhrase = restPhrase;
        }
        /// <summary>
        /// RestMessage and RestPhrase stay null unless one of the two constructors above or a
        /// caller sets them.
        /// </summary>
        public string RestMessage { get; set; }
        public string RestPhrase { get; set; }

        /// <summary>
        /// Computed on each read from the current StatusCode, so changing StatusCode later changes
        /// the category. For example, 422 falls through every test to GeneralException.
        /// </summary>
        public CoreEnums.MobileExeceptionType ExceptionType
        {
            get
            {
                // 401 maps to FailedAuthentication, the code TalsaTixMobileUnauthorizedException
                // sets.
                if (StatusCode == 401)
                {
                    return CoreEnums.MobileExeceptionType.FailedAuthentication;
                }
                if (StatusCode == 403)
                {
                    return CoreEnums.MobileExeceptionType.ActionNotAuthorised;
                }
                // 400 maps to ValidationException, matching TalsaTixMobileValidationException.
                if (StatusCode == 400)
                {
                    return CoreEnums.MobileExeceptionType.ValidationException;
                }
                if (StatusCode == 404)
                {
                    return CoreEnums.MobileExeceptionType.MethodNotFound;
                }
                if (StatusCode == 501)
                {
                    return CoreEnums.MobileExeceptionType.NotImplemented;
                }
                return CoreEnums.MobileExeceptionType.GeneralException;
            }
        }

    }

}
