/*
 * Converts a FluentValidation result into an ObservableDictionary keyed by property name, or by a
 * mapped name, with one MValidationError per failing property.
 */
using System.Collections.Generic;
using System.Linq;
using FluentValidation.Results;
using TalsaTix.Fleet.Core.Helpers.Dictionary;

namespace TalsaTix.Fleet.Core.Validation
{
    public static class ValidationResultExtension
    {
        public static ObservableDictionary<string, MValidationError> AsObservableDictionary(this ValidationResult result, bool forceValidate)
        {
            // Grouping by PropertyName keeps only the first message of a property with several
            // failures; two failing rules on TransactionAmount yield one entry holding the first
            // rule's message.
            return result.Errors.GroupBy(validationResult => validationResult.PropertyName).ToObservableDictionary(e => e.Key, e => new MValidationError
            {
                Message = e.FirstOrDefault()?.ErrorMessage,
                ForceValidate = forceValidate
            });
        }

        /// <summary>
        /// For example, mappings {"AssetId": "Vehicle"} turn a failure on AssetId into the key
        /// Vehicle.
        /// </summary>
        public static ObservableDictionary<string, MValidationError> AsObservableDictionary(this ValidationResult result, bool forceValidate, Dictionary<string, string> mappings)
        {
            // A failing property that has no mapping keeps its own property name as the key.
            return result.Errors.GroupBy(validationResult => validationResult.PropertyName).ToObservableDictionary(e => mappings.ContainsKey(e.Key) ? mappings[e.Key] : e.Key, e => new MValidationError
            {
                Message = e.FirstOrDefault()?.ErrorMessage,
                ForceValidate = forceValidate
            });
        }
    }
}
