/*
 * Pairs an int Id and a display Name with a CoreEnums.ConsumptionType value. The three-argument
 * constructor calls Initialise first and then overwrites Id and Name. Initialise never touches
 * EnumName, so the parameterless constructor leaves it at the enum's zero value.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoConsumptionUnitType : DtoBase
    {
        public DtoConsumptionUnitType()
        {
            Initialise();
        }
        void Initialise()
        {
            Id = 0;
            Name = null;
        }

        public DtoConsumptionUnitType(int id, CoreEnums.ConsumptionType enumName, string name)
        {
            Initialise();
            Id = id;
            Name = name;
            EnumName = enumName;
        }
        public int Id { get; set; }
        public CoreEnums.ConsumptionType EnumName { get; set; }
        public string Name { get; set; }
    }
}
