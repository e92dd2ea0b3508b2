/*
 * Holds a minimum and a maximum length, both 0 on a new instance. The class itself applies no rule
 * relating the two.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups
{
    public class ModelValidation : ModelBase
    {
        public ModelValidation()
        {
            MinimumLength = 0;
            MaximumLength = 0;
        }

        public int MinimumLength { get; set; }

        public int MaximumLength { get; set; }
    }
}
