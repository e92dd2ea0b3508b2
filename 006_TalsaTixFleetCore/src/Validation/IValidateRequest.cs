using FluentValidation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core.Validation
{
    /// <summary>
    /// Validate request contract.
    /// </summary>
    public interface IValidateRequest
    {
        /// <summary>
        /// Validate the specified request and validator.
        /// </summary>
        /// <param name="request">Request.</param>
        /// <param name="forceValidate">Indicates if method has to execute the whole validation.</param>
        /// <typeparam name="TRequest">The 1st type parameter.</typeparam>
        /// <typeparam name="TValidator">The 2nd type parameter.</typeparam>
        ValidateResult Validate<TRequest, TValidator>(TRequest request, bool forceValidate = false)
            where TValidator : class, IValidator, new()
            where TRequest : class;

        /// <summary>
        /// Validate the specified request and validator.
        /// </summary>
        /// <returns>The validate.</returns>
        /// <param name="request">Request.</param>
        /// <param name="forceValidate">Indicates if method has to execute the whole validation.</param>
        /// <param name="mappings">Specifies which properties needs to trim before validate it. The key has to be the name of the property and the value has to the unity to be removed. E.g.: { "Temperature", "°C" }</param>
        /// <typeparam name="TRequest">The 1st type parameter.</typeparam>
        /// <typeparam name="TValidator">The 2nd type parameter.</typeparam>
        ValidateResult Validate<TRequest, TValidator>(TRequest request, Dictionary<string, string> mappings, bool forceValidate = false)
            where TValidator : class, IValidator, new()
            where TRequest : class;

        /// <summary>
        /// Validate only the specified properties of the request and validator.
        /// </summary>
        /// <param name="request">Request.</param>
        /// <param name="forceValidate">Indicates if method has to execute the whole validation.</param>
        /// <param name="properties">Properties.</param>
        /// <typeparam name="TRequest">The 1st type parameter.</typeparam>
        /// <typeparam name="TValidator">The 2nd type parameter.</typeparam>
        ValidateResult ValidateProperty<TRequest, TValidator>(TRequest request, bool forceValidate = false, params string[] properties)
            where TValidator : class, IValidator<TRequest>, new()
            where TRequest : class;

        /// <summary>
        /// Validate only the specified properties of the request and validator.
        /// </summary>
        /// <param name="request">Request.</param>
        /// <param name="forceValidate">Indicates if method has to execute the whole validation.</param>
        /// <param name="properties">Properties.</param>
        /// <typeparam name="TRequest">The 1st type parameter.</typeparam>
        /// <typeparam name="TValidator">The 2nd type parameter.</typeparam>
        Task<ValidateResult> ValidatePropertyAsync<TRequest, TValidator>(TRequest request, bool forceValidate = false, params string[] properties)
            where TValidator : class, IValidator<TRequest>, new()
            where TRequest : class;
    }
}
