/*
 * Checks that one property's value is strictly greater than another named property's value. The
 * caller supplies both values to the four-argument IsValid. AllowNullOrEmpty starts true, so a
 * null on either side passes unless the flag is cleared.
 */
using System;

namespace TalsaTix.Core.Validation
{
    public sealed class GreaterThanFieldAttribute : ValidatorAttribute, IDependentValidatorAttribute
    {
        private readonly string _friendlyMessage;

        public GreaterThanFieldAttribute(string dependentPropertyName, string friendlyMessage = null)
        {
            // An empty name throws just as a null name does.
            if (string.IsNullOrEmpty(dependentPropertyName))
                throw new ArgumentNullException(nameof(dependentPropertyName));
            
            AllowNullOrEmpty = true;
            DependentPropertyName = dependentPropertyName;
            // Without a display text, the property name becomes the end of the default message.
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
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "contain a value that is greater than " +
                        _friendlyMessage;
            }
        }

        /// <summary>
        /// The one-value check is refused, so this rule only works through the two-value overload.
        /// </summary>
        public override bool IsValid(Type propertyType, object value)
        {
            throw new NotSupportedException("This validator compares two values.");
        }
        
        public bool IsValid(Type propertyTypeLeft, object left, Type propertyTypeRight, object right)
        {
            if (left == null || right == null)
                return AllowNullOrEmpty;
            
            // CompareTo must return a positive number. For left 5 and right 3 the check passes.
            // Equal values fail because 0 is not greater than 0. Both values need compatible
            // comparable types, or CompareTo throws.
            return ((IComparable)left).CompareTo((IComparable)right) > 0;
        }
    }
}
