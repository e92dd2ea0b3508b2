using System.Collections.Generic;

namespace ValroLio.Mobile.Core.Validation.Interfaces
{
    /// <summary>
    /// Implemented by view models whose input is checked before use.
    /// </summary>
    public interface IValidatable
    {
        bool IsValid { get; }
        List<string> Errors { get; }

        //Validates a viewmodel and updates the list of errors
        bool Validate();
    }
}
