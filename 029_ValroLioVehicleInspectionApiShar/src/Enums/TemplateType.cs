/*
 * Inspection template kinds. The first thirteen match InspectionType in name and order, so values
 * 0 to 12 convert between the two enums. FitForWork, Atex and HazardousMaterials (13 to 15) have
 * no InspectionType counterpart.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums
{
    public enum TemplateType
    {
        PreTripInspection,
        PostTripInspection,
        FirstUserCheck,
        SecondUserCheck,
        LastUserCheck,
        DailyInspection,
        WeeklyInspecion,
        MonthlyInspection,
        QuarterlyInspection,
        AnnualInspection,
        General,
        BreakdownReport,
        AccidentReport,
        FitForWork,
        Atex,
        HazardousMaterials
    }
}
