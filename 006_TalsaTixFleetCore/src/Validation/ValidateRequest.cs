/*
 * Runs a FluentValidation validator against a request object and wraps the outcome as a
 * ValidateResult. The validator is created fresh on each call through its parameterless
 * constructor. The whole-object overloads and the property-limited overloads (sync and async)
 * differ only in how the validator is invoked. All of them pass the FluentValidation result
 * through AsObservableDictionary, so each failing property becomes one MValidationError stamped
 * with forceValidate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentValidation;

namespace TalsaTix.Fleet.Core.Validation
{
    public class ValidateRequest : IValidateRequest
    {
        public ValidateResult Validate<TRequest, TValidator>(TRequest request, bool forceValidate = false) where TRequest : class where TValidator : class, IValidator, new()
        {
            // Each call gets its own validator instance, so nothing set on one instance carries
            // over to the next call.
            var validator = Activator.CreateInstance<TValidator>();
            var result = validator.Validate(new ValidationContext<TRequest>(request));

            var model = new ValidateResult
            {
                IsValid = result.IsValid,
                Errors = result.AsObservableDictionary(forceValidate)
            };
            return model;
        }

        /// <summary>
        /// Same as Validate, but error keys are translated through mappings; a failing property
        /// with no mapping keeps its own name.
        /// </summary>
        public ValidateResult Validate<TRequest, TValidator>(TRequest request, Dictionary<string, string> mappings, bool forceValidate = false) where TRequest : class where TValidator : class, IValidator, new()
        {
            var validator = Activator.CreateInstance<TValidator>();
            var result = validator.Validate(new ValidationContext<TRequest>(request));

            var model = new ValidateResult
            {
                IsValid = result.IsValid,
                Errors = result.AsObservableDictionary(forceValidate, mappings)
            };
            return model;
        }

        public ValidateResult ValidateProperty<TRequest, TValidator>(TRequest request, bool forceValidate = false, params string[] properties) where TRequest : class where TValidator : class, IValidator<TRequest>, new()
        {
            var validator = Activator.CreateInstance<TValidator>();
             // Only rules for the listed property names run, so IsValid reflects just those fields
             // and not the whole request.
             var result = validator.Validate(request, properties);

            var model = new ValidateResult
            {
                IsValid = result.IsValid,
                Errors = result.AsObservableDictionary(forceValidate)
            };
            return model;
        }

        public async Task<ValidateResult> ValidatePropertyAsync<TRequest, TValidator>(TRequest request, bool forceValidate = false, params string[] properties) where TRequest : class where TValidator : class, IValidator<TRequest>, new()
        {
            var validator = Activator.CreateInstance<TValidator>();
            // ConfigureAwait(false) lets the rest run off the caller's context; the result
            // building after it touches no UI state.
            var result = await validator.ValidateAsync(request, default, properties).ConfigureAwait(false);

            var model = new ValidateResult
            {
                IsValid = result.IsValid,
                Errors = result.AsObservableDictionary(forceValidate)
            };
            return model;
        }
    }
}
