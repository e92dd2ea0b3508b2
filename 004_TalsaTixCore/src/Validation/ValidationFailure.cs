/*
 * Records one failed check: the rule's name, the property or method it targeted, and the message
 * text.
 */
namespace TalsaTix.Core.Validation
{
    public class ValidationFailure
    {
        public ValidationFailure(string validationName, string propertyOrMethodName, string message)
        {
            ValidationName = validationName;
            PropertyOrMethodName = propertyOrMethodName;
            Message = message;
        }

        public string ValidationName { get; set; }
        public string PropertyOrMethodName { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            // Returns only the message, so the two names do not appear in string output.
            return Message;
        }
    }
}
