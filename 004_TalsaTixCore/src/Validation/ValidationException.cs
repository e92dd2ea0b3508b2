/*
 * Exception type that carries only a caller-supplied message.
 */
using System;

namespace TalsaTix.Core.Validation
{
    public sealed class ValidationException : Exception
    {
        public ValidationException(string message) : base(message)
        {
        }
    }
}
