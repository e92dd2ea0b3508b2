/*
 * Holds a numeric value with the name of its source unit.
 */
namespace ValroLio.Mobile.Core._API.Carriers;

public class UnitCarrier : IUnitCarrier
{
    public double Value { get; set; }
    public string? FromUnitName { get; set; }
}
