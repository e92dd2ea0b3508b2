/*
 * Attribute for methods that supplies a failure message. It returns a non-empty text if one was
 * set, or else a default built from a "<method_name>" placeholder and a fixed suffix.
 */
using System;

namespace TalsaTix.Core.Validation
{
    /// <summary>
    /// Validation function for a return value of true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ValidationFunctionAttribute : Attribute
    {
        protected string _message;

        public virtual string Message
        {
            get
            {
                // An empty string counts as unset, so assigning "" restores the default message.
                if (!string.IsNullOrEmpty(_message))
                    return _message;
                return "<method_name> " + DefaultMessageSuffix;
            }
            set
            {
                _message = value;
            }
        }

        protected string DefaultMessageSuffix
        {
            get
            {
                return "did not return true.";
            }
        }
    }
}
