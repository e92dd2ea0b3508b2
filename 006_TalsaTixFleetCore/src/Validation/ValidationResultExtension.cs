using System.Collections.Generic;
using System.Linq;
using FluentValidation.Results;
using TalsaTix.Fleet.Core.Helpers.Dictionary;

namespace TalsaTix.Fleet.Core.Validation
{
    public static class ValidationResultExtension
    {
        /// <summary>
        /// One entry per property; when a property fails several rules, only the first message is
        /// kept.
        /// </summary>
        public static ObservableDictionary<string, MValidationError> AsObservableDictionary(this ValidationResult result, bool forceValidate)
        {
            return result.Errors.GroupBy(validationResult => validationResult.PropertyName).ToObservableDictionary(e => e.Key, e => new MValidationError
            {
                Message = e.FirstOrDefault()?.ErrorMessage,
                ForceValidate = forceValidate
            });
        }

        public static ObservableDictionary<string, MValidationError> AsObservableDictionary(this ValidationResult result, bool forceValidate, Dictionary<string, string> mappings)
        {
            // The indexer throws KeyNotFoundException when a failing property has no mapping.
            return result.Errors.GroupBy(validationResult => validationResult.PropertyName).ToObservableDictionary(e => mappings[e.Key], e => new MValidationError
            {
                Message = e.FirstOrDefault()?.ErrorMessage,
                ForceValidate = forceValidate
            });
        }
    }
}
