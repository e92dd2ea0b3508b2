/*
 * Checks how the summary screen derives an inspection's status from its step results. Each case
 * lists steps as criticality:result pairs and stores them on a current inspection whose status
 * starts as FailCritical. It then expects the recomputed status together with its alert and badge
 * types.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Tests.Languaging;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Controls.Labels.Enums;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services;
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;
using Xunit;

namespace Tests.App;

public class SummaryOutcomeTests
{
    /// <summary>
    /// Only failed steps count, and the worst criticality wins. A lone Minor fail gives PassMinor,
    /// a Major fail gives PendingMajor, and a Critical fail gives FailCritical. A NotApplicable
    /// fail leaves Pass.
    /// </summary>
    [Theory]
    [InlineData("", InspectionStatus.Pass, AlertType.Info, StatusBadgeType.Success)]
    [InlineData("Critical:Pass,Major:Answer", InspectionStatus.Pass, AlertType.Info, StatusBadgeType.Success)]
    [InlineData("Minor:Fail", InspectionStatus.PassMinor, AlertType.Info, StatusBadgeType.Success)]
    [InlineData("NotApplicable:Fail,Minor:Pass", InspectionStatus.Pass, AlertType.Info, StatusBadgeType.Success)]
    [InlineData("Minor:Fail,Major:Fail,Critical:Pass", InspectionStatus.PendingMajor, AlertType.Warning, StatusBadgeType.Warning)]
    [InlineData("Minor:Fail,NotApplicable:Fail,Critical:Fail,Major:Fail", InspectionStatus.FailCritical, AlertType.Error, StatusBadgeType.Critical)]
    public async Task TheWorstFailedCriticalityGivesTheInspectionStatus(string steps, InspectionStatus expected, AlertType alert, StatusBadgeType badge)
    {
        var preferences = new MemoryPreferences();
        // Starting at FailCritical shows the status is recomputed, because the passing cases must
        // overwrite it.
        preferences.SetLocalStorage("CurrentInspection", new InspectionResultModel
        {
            InspectionStatus = InspectionStatus.FailCritical,
            Steps = steps.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split(':'))
                .Select(s => new StepResultModel { Criticality = Enum.Parse<Criticality>(s[0]), ResultType = Enum.Parse<StepResultType>(s[1]) }).ToList(),
        });
        var language = Fake<ILanguageService>.Create(("Translate", a => a[0])).Object;
        var inspectionService = new InspectionService(NullLogger<InspectionService>.Instance, null, null, new DriverAccount(5), language, preferences, null, null);
        var summary = new SummaryInspectionViewModel(NullLogger<SummaryInspectionViewModel>.Instance, null, language, inspectionService, null, null, preferences, null, null);

        // Initialising the summary is what recomputes the status and fills the alert and badge.
        await summary.InitializeAsync();

        Assert.Equal(expected, inspectionService.CurrentInspection.InspectionStatus);
        Assert.Equal(alert, summary.SummaryInspectionAlert.AlertType);
        Assert.Equal(badge, summary.SummaryInspectionStatus.StatusBadgeType);
    }
}
