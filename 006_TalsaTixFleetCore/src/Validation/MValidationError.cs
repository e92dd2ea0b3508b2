/*
 * Carries the first error message for one failing field along with its display flags.
 */
namespace TalsaTix.Fleet.Core.Validation
{
    public class MValidationError
    {
        public string Message { get; set; }
        public bool ForceValidate { get; set; }
        public bool DoLiveValidation { get; set; }
    }
}
