/*
 * Start/end date pair; EndDate defaults to UTC time at construction.
 */
namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class InspectionDateRangeFilter
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; } = DateTime.UtcNow;
    }
}
