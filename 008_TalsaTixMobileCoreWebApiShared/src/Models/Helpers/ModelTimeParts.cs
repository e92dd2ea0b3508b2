/*
 * Holds a time as separate integer hours and minutes, with no range checks.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    public class ModelTimeParts : ModelBase
    {
        public ModelTimeParts()
        {
        }

        public int Hours { get; set; }
        public int Minutes { get; set; }
    }
}
