/*
 * Checks that one property's value is strictly less than another named property's value, using the
 * four-argument IsValid. AllowNullOrEmpty starts true, so a null on either side passes by default.
 */
using System;

namespace TalsaTix.Core.Validation
{
    public sealed class LessThanFieldAttribute : ValidatorAttribute, IDependentValidatorAttribute
    {
        private readonly string _friendlyMessage;

        public LessThanFieldAttribute(string dependentPropertyName, string friendlyMessage = null)
        {
            // An empty name is rejected just like a null name.
            if (string.IsNullOrEmpty(dependentPropertyName))
                throw new ArgumentNullException(nameof(dependentPropertyName));
                
            AllowNullOrEmpty = true;
            DependentPropertyName = dependentPropertyName;
            // Without a display text, the property name closes the default message.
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
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "contain a value that is less than " +
                        _friendlyMessage;
            }
        }

        /// <summary>
        /// The one-value overload always throws, so callers must use the two-value check.
        /// </summary>
        public override bool IsValid(Type propertyType, object value)
        {
            throw new NotSupportedException("This validator compares two values.");
        }

        public bool IsValid(Type propertyTypeLeft, object left, Type propertyTypeRight, object right)
        {
            if (left == null || right == null)
                return AllowNullOrEmpty;

            // CompareTo must be negative. For left 3 and right 5 the check passes, and equal
            // values fail. The left value must be IComparable and accept the right value's type.
            return ((IComparable)left).CompareTo((IComparable)right) < 0;
        }
    }
}
