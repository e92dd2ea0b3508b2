/*
 * Lists inspection kinds, each carrying a Description attribute whose readable text can be fetched
 * by reflection. Its thirteen members match the first thirteen TemplateType members in both name
 * and order, so casting between the two enums keeps the meaning for values 0 to 12.
 */
using System.ComponentModel;

namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum InspectionType
{
    [Description("Pre-trip inspection")]
    PreTripInspection,

    [Description("Post-trip inspection")]
    PostTripInspection,

    [Description("First user check")]
    FirstUserCheck,

    [Description("Second user check")]
    SecondUserCheck,

    [Description("Last user check")]
    LastUserCheck,

    [Description("Daily inspection")]
    DailyInspection,

    /// <summary>
    /// The member name is spelled the same as in TemplateType, which keeps the two enums in step by
    /// name.
    /// </summary>
    [Description("Weekly inspection")]
    WeeklyInspecion,

    [Description("Monthly inspection")]
    MonthlyInspection,

    [Description("Quarterly inspection")]
    QuarterlyInspection,

    [Description("Annual inspection")]
    AnnualInspection,

    [Description("General")]
    General,

    /// <summary>
    /// Adding members anywhere but after the last one would shift the numbers and break the match
    /// with TemplateType.
    /// </summary>
    [Description("Breakdown report")]
    BreakdownReport,
    
    [Description("Accident report")]
    AccidentReport,
};
