/*
 * Explicit values run from None (0) to Quarterly (4); None is the unset value.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums
{
    public enum InspectionHistoryPeriod
    {
        None = 0,
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        Quarterly = 4
    }
}
