/*
 * Holds medical and roadside contact numbers as text. The constructor gives both the same default
 * string, and callers may overwrite either.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups
{
    public class ModelMedicalAndRoadsideAssist
    {
        public ModelMedicalAndRoadsideAssist()
        {
            MedicalNumber = "0800 555 0100";
            RoadsideNumber = "0800 555 0100";
        }

        public string MedicalNumber { get; set; }
        public string RoadsideNumber { get; set; }
    }
}
