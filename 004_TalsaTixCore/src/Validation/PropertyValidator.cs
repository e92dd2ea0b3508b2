using System;
using System.Reflection;
using System.Collections.Generic;

namespace TalsaTix.Core.Validation
{
    /// <summary>
    /// Represent a piece of metadata about a Property, such as the Type, the Attributes and a Getter for the Value.
    /// </summary>
    public sealed class PropertyValidator
    {
        public PropertyInfo PropertyInfo;
        /// <summary>
        /// These are all the validator attributes found on the property.
        /// </summary>
        public ValidatorAttribute[] Attribute;
        public Func<object, object> GetPropertyValue;
        public Type Type;
        /// <summary>
        /// EnumerableType is kept next to Type for properties that hold collections.
        /// </summary>
        public Type EnumerableType;
        /// <summary>
        /// Dependent properties are looked up by name for comparisons between two fields.
        /// </summary>
        public Dictionary<string, PropertyInfo> DependentProperties;
    }
}
