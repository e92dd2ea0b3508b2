/*
 * Splits a date into an integer day and year, with the month held as text.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    public class ModelDateTimeParts : ModelBase
    {
        public int Day { get; set; }
        public string Month { get; set; }
        public int Year { get; set; }

        public ModelDateTimeParts()
        {
        }
    }
}
