namespace ValroLio.Mobile.Core.Validation.Interfaces
{
    /// <summary>
    /// One check for a value; ValidationMessage is the text shown when Check fails.
    /// </summary>
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        //Checks if the validation rule is valid
        bool Check(T value);
    }
}
