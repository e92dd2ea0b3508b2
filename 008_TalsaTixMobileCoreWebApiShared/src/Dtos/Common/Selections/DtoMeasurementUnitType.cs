/*
 * Names one measurement unit type by numeric id, display name, and an enum value stored as a byte.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoMeasurementUnitType : DtoBase
    {
        public DtoMeasurementUnitType()
        {
            Initialise();
        }

        public DtoMeasurementUnitType(Int32 id, CoreEnums.MeasurementType enumName, String name)
        {
            Initialise();

            Id = id;
            Name = name;
            // The enum is cast to Byte. In the default unchecked context, any value above 255
            // keeps only its low eight bits.
            EnumName = (Byte)enumName;
        }

        private void Initialise()
        {
            Id = 0;
            Name = null;
        }

        #region Properties

        public Int32 Id { get; set; }
        public Byte EnumName { get; set; }
        public String Name { get; set; }

        #endregion
    }
}
