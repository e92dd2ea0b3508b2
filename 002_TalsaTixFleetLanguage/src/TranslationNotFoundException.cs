/*
 * Exception type that adds no fields to Exception, giving only the usual empty, message,
 * message-plus-inner and serialization constructors.
 */
using System;

namespace TalsaTix.Fleet.Language
{
    [Serializable]
    public class TranslationNotFoundException : Exception
    {
        public TranslationNotFoundException()
        {
        }

        public TranslationNotFoundException(string message) : base(message)
        {
        }

        public TranslationNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used when deserializing; since this type stores nothing extra, the base class restores
        /// all of its state.
        /// </summary>
        protected TranslationNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
