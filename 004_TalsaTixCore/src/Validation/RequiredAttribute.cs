/*
 * Decides whether a property holds a meaningful value. Null always fails, strings need a
 * non-whitespace character, and value types must differ from their default. propertyType is the
 * declared type, so Nullable<T> properties are unwrapped to T before the default check.
 */
using System;
using System.Reflection;

namespace TalsaTix.Core.Validation
{
    /// <summary>
    /// Marks a property as required.
    /// </summary>
    public class RequiredAttribute : ValidatorAttribute
    {
        public override bool IsValid(Type propertyType, object value)
        {
            if (value == null)
                return false;

            // A boxed Nullable<T> that has a value arrives as a boxed T. ChangeType to the
            // underlying type lets NotDefault compare it as T, so an int? holding 0 fails.
            if (propertyType.GetTypeInfo().IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
                Type type = Nullable.GetUnderlyingType(propertyType);
                value = Convert.ChangeType(value, type, null);
                return NotDefault(type, value);
            }

            var s = value as string;
            if (s != null)
                return !string.IsNullOrWhiteSpace(s);

            return NotDefault(propertyType, value);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should contain a non-null, non-default value.";
            }
        }

        private static bool NotDefault(Type type, object value)
        {
            // Reference types other than string pass whenever they are non-null, so an empty list
            // passes.
            if (!type.GetTypeInfo().IsValueType) {
                return (value != null);
            } else {
                if (type == typeof(Guid)) {
                    return !((Guid)value).Equals(default(Guid));
                } else if (type == typeof(DateTime)) {
                    return !((DateTime)value).Equals(default(DateTime));
                } else if (type == typeof(short)) {
                    return !((short)value).Equals((short)0);
                } else if (type == typeof(int)) {
                    return !((int)value).Equals(0);
                } else if (type == typeof(long)) {
                    return !((long)value).Equals(0);
                }

                // Other value types are compared with a freshly created default instance. A double
                // 0.0, a false bool or an enum's zero value fails.
                return !value.Equals(Activator.CreateInstance(type));
            }
        }
    }
}
