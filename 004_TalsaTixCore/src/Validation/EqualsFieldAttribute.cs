/*
 * Checks that one property's value equals the value of another named property. A caller fetches
 * both values and calls the four-argument IsValid. The constructor stores the other property's
 * name and the display text used in the default message. A null on either side passes unless
 * AllowNullOrEmpty is cleared.
 */
using System;

namespace TalsaTix.Core.Validation
{
    public sealed class EqualsFieldAttribute : ValidatorAttribute, IDependentValidatorAttribute
    {
        private readonly string _friendlyMessage;

        public EqualsFieldAttribute(string dependentPropertyName, string friendlyMessage = null)
        {
            // An empty name is rejected with the same exception type as a null name.
            if (string.IsNullOrEmpty(dependentPropertyName))
                throw new ArgumentNullException(nameof(dependentPropertyName));
            
            AllowNullOrEmpty = true;
            DependentPropertyName = dependentPropertyName;
            // When no display text is given, the property name is used, so the message ends with
            // that name.
            if (!string.IsNullOrEmpty(friendlyMessage))
                _friendlyMessage = friendlyMessage;
            else
                _friendlyMessage = DependentPropertyName;
        }

        public bool AllowNullOrEmpty { get; set; }

        #region IDependentValidatorAttribute

        public string DependentPropertyName { get; private set; }

        #endregion

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "contain a value that is equal to " +
                        _friendlyMessage;
            }
        }

        public override bool IsValid(Type propertyType, object value)
        {
            throw new NotSupportedException("This validator compares two values.");
        }

        public bool IsValid(Type propertyTypeLeft, object left, Type propertyTypeRight, object right)
        {
            // Only null counts here. Empty strings are compared like any other value, so ""
            // against "" passes.
            if (left == null || right == null)
                return AllowNullOrEmpty;

            // The left value must implement IComparable and accept the right value's runtime type.
            // A boxed int compared with a boxed long throws ArgumentException instead of returning
            // false. For 5 against 5, CompareTo gives 0, so the check passes.
            return ((IComparable)left).CompareTo((IComparable)right) == 0;
        }
    }
}
