/*
 * Base class for property validation attributes. Every subclass supplies IsValid and a message
 * suffix. The base builds the default message as "<property_name> " plus that suffix, unless a
 * non-empty Message was set.
 */
using System;

namespace TalsaTix.Core.Validation
{
    /// <summary>
    /// Base validator attribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class ValidatorAttribute : Attribute, IValidationRule
    {
        protected string _message;

        public virtual string Message
        {
            get
            {
                if (!string.IsNullOrEmpty(_message))
                    return _message;
                return "<property_name> " + DefaultMessageSuffix;
            }
            set
            {
                _message = value;
            }
        }

        public virtual bool IsValid<T>(T value)
        {
            // typeof(T) is the static type at the call site. A value passed as object therefore
            // reaches IsValid with propertyType object, which affects RequiredAttribute's Nullable
            // and default checks.
            return IsValid(typeof(T), value);
        }

        /// <summary>
        /// Gets the default message suffix.
        /// </summary>
        /// <value>The default message suffix.</value>
        protected abstract string DefaultMessageSuffix { get; }

        public abstract bool IsValid(Type propertyType, object value);
    }
}
