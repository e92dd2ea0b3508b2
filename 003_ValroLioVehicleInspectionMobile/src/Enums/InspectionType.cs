/*
 * Inspection kinds, each with display text in a Description attribute. Numbers follow declaration
 * order, from PreTripInspection at 0 to AccidentReport at 12. Inserting a member would shift every
 * later number that is cast to or from the API enum.
 */
using System.ComponentModel;

namespace ValroLio.VehicleInspection.Mobile.Enums;

/// <summary>
/// Same members, numbers and descriptions as the API enum (cast by number).
/// </summary>
public enum InspectionType
{
    [Description("Pre-trip inspection")] PreTripInspection,
    [Description("Post-trip inspection")] PostTripInspection,
    [Description("First user check")] FirstUserCheck,
    [Description("Second user check")] SecondUserCheck,
    [Description("Last user check")] LastUserCheck,
    [Description("Daily inspection")] DailyInspection,
    [Description("Weekly inspection")] WeeklyInspecion,
    [Description("Monthly inspection")] MonthlyInspection,
    [Description("Quarterly inspection")] QuarterlyInspection,
    [Description("Annual inspection")] AnnualInspection,
    [Description("General")] General,
    [Description("Breakdown report")] BreakdownReport,
    /// <summary>
    /// As the last member, AccidentReport is 12; adding a member after it leaves existing numbers
    /// unchanged.
    /// </summary>
    [Description("Accident report")] AccidentReport
}
