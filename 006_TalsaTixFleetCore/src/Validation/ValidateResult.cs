/*
 * Pairs the overall validity flag with the per-property error map built by ValidateRequest.
 */
using TalsaTix.Fleet.Core.Helpers.Dictionary;

namespace TalsaTix.Fleet.Core.Validation
{
    public class ValidateResult
    {
        public bool IsValid { get; set; }
        public ObservableDictionary<string, MValidationError> Errors { get; set; }
    }
}
