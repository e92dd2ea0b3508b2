/*
 * Collects failures from a validation run. The result is valid exactly when the failure list is
 * empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Core.Validation
{
    /// <summary>
    /// Represent a Validation result along with the Validation Report.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult()
        {
            Failures = new List<ValidationFailure>();
        }

        public bool IsValid
        {
            get
            {
                return Failures.Count == 0;
            }
        }

        public List<ValidationFailure> Failures { get; set; }

        public override string ToString()
        {
            // Failure messages are joined with single spaces, so two failures give "A. B.". A
            // valid result prints "Valid".
            if (!IsValid)
                return string.Join(" ", this.Failures.Select(f => f.Message));
            return "Valid";
        }
    }
}
