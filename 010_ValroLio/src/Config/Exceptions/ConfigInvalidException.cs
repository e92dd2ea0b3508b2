/*
 * Exception for an invalid configuration that records which environment it concerns.
 */
using System;

namespace ValroLio.Config.Exceptions
{
    public class ConfigInvalidException : Exception
    {
	    const string InvalidMessage = "Current configuration invalid";

        public ConfigInvalidException(string environment)
        {
            Environment = environment;
        }

        public ConfigInvalidException(string environment, string message) : base(message)
        {
            Environment = environment;
        }

        public ConfigInvalidException(string environment, string message, Exception ex) : base(message, ex)
        {
            Environment = environment;
        }

        /// <summary>
        /// Set only by the constructors, so it keeps the value given at creation.
        /// </summary>
        public string Environment { get; private set; }

        /// <summary>
        /// Throws unconditionally, with a fixed message and the passed exception kept as the inner
        /// exception. ConfigExceptionManager calls it for an InvalidDataException.
        /// </summary>
        public static void ThrowIfInvalid(string environment, Exception ex)
        {
            throw new ConfigInvalidException(environment, InvalidMessage, ex);
        }
    }
}
