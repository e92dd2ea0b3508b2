/*
 * Pairs a numeric value with the name of the unit it is expressed in.
 */
namespace ValroLio.Mobile.Core._API.Carriers
{
    public interface IUnitCarrier
    {
        public double Value { get; set; }
        public string FromUnitName { get; set; }
    }
}
