/*
 * Holds two contact numbers. A new instance gets the same fixed number in both, and either can be
 * overwritten after construction.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups
{
    [Serializable]
    public class DtoMedicalAndRoadsideAssist
    {
        public DtoMedicalAndRoadsideAssist()
        {
            MedicalNumber = "0800 555 0100";
            RoadsideNumber = "0800 555 0100";
        }

        public String MedicalNumber { get; set; }
        public String RoadsideNumber { get; set; }
    }
}
