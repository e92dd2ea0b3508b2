/*
 * Plain Exception subclass with no extra data; it has the usual three constructors plus the
 * protected serialization constructor that a [Serializable] exception needs to be deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace TalsaTix.Fleet.Core.Exceptions
{
    [Serializable]
	public class JailBreakException : Exception
    {
        public JailBreakException() {
        }

        public JailBreakException(string message) : base(message) {
        }

        public JailBreakException(string message, Exception innerException)
            : base(message, innerException) {
        }

        protected JailBreakException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
