/*
 * Runs the inspection screens against a real local store held by AppStoreHost, with the network,
 * navigation, geolocation and media services replaced by fakes. Each test builds InspectionService
 * and StepLibraryService through the two helpers, then a view model, and calls InitializeAsync or
 * its commands. It then checks what the view model exposes, the calls the navigation fake recorded
 * and what was written to the preferences under keys such as CurrentInspection. The checklist test
 * also builds the step editor from the query the checklist navigated with, so both view models
 * work on one step row.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Enums;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Services;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.VehicleInspection.Mobile.ViewModels;
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;
using ValroLio.VehicleInspection.Mobile.ViewModels.Step;
using Xunit;

namespace Tests.App;

/// <summary>
/// Tests in one xUnit collection never run in parallel. This matters here because ServiceLocator
/// and WeakReferenceMessenger.Default are process-wide, and the store tests use the same collection
/// name.
/// </summary>
[Collection("MobileData")]
public class InspectionTests
{
    /// <summary>
    /// Translate returns its first argument unchanged, so every text a view model translates comes
    /// out as its key. The strings asserted below, such as "Next" or "Input required", are those
    /// keys.
    /// </summary>
    private static readonly ILanguageService Language = Fake<ILanguageService>.Create(("Translate", a => a[0])).Object;
    /// <summary>
    /// Runs the action given to InvokeOnMainThread at once on the calling thread and returns
    /// nothing. Work a view model posts to the main thread has therefore finished before the test's
    /// next line.
    /// </summary>
    private static IMainThreadService MainThread() => Fake<IMainThreadService>.Create(("InvokeOnMainThread", a => { ((Action)a[0])(); return null; })).Object;

    private static InspectionService Inspections(AppStoreHost host, IUserAccountInfo account, AssetModel asset)
    {
        // Builds the service over the host's store and preferences, with fakes for the requests
        // and geolocation. The current asset is then set straight on the service, always typed as
        // a vehicle.
        var inspections = new InspectionService(NullLogger<InspectionService>.Instance, host.Store, Fake<IInspectionRequests>.Create().Object, account, Language,
            host.Preferences, null, Fake<IMobileGeolocationService>.Create().Object);
        (inspections.CurrentInspectionAsset, inspections.CurrentInspectionAssetType) = (asset, AssetType.Vehicle);
        return inspections;
    }

    /// <summary>
    /// Reads from the same store as the other services, so steps saved in a test are found by the
    /// view models.
    /// </summary>
    private static StepLibraryService Steps(AppStoreHost host, IUserAccountInfo account) => new(NullLogger<StepLibraryService>.Instance,
        Fake<IStepLibraryRequests>.Create().Object, account, host.Store, Fake<ICoreContext>.Create().Object);

    [Fact]
    public async Task InspectionTypeFallsBackToTheDefaultTemplateAndStartsIt()
    {
        using var host = new AppStoreHost();
        // Template 21 is the trailer default and template 22 the vehicle default of organisation
        // 5.
        await host.Store.Templates.SaveAsync([new TemplateData { TemplateId = 21, OrganisationId = 5, Description = "Trailer check", IsDefaultTrailer = true, Steps = [] },
            new TemplateData { TemplateId = 22, OrganisationId = 5, Description = "Vehicle check", IsDefaultVehicle = true, Steps = [new() { StepLibraryId = 1, TemplateId = 22 }] }]);
        var account = new DriverAccount(5);
        // Nothing for this asset in the store or on the server: the organisation's vehicle default is offered.
        var requests = Fake<ITemplateRequests>.Create(("GetTemplates", a => { ((Action<List<TemplateModel>>)a[2])([]); ((Action)a[3])(); return null; })).Object;
        // The requests fake above answers GetTemplates by calling its third argument with an empty
        // list and then its fourth, so the template service sees a finished server call that found
        // nothing.
        var inspections = Inspections(host, account, new VehicleModel { AssetId = 4, OrganisationId = 5, Description = "Truck" });
        // An unsubmitted inspection for template 99 of the same asset, with an odometer reading,
        // is left in the preferences so the test can see it replaced.
        host.Preferences.SetLocalStorage("CurrentInspection", new InspectionResultModel { TemplateId = 99, AssetId = 4, OdoReadingKm = 10 });
        var (navigation, navigated) = Fake<INavigationService>.Create();
        var viewModel = new InspectionTypeViewModel(NullLogger<InspectionTypeViewModel>.Instance, navigation, Language,
            new TemplateService(NullLogger<TemplateService>.Instance, requests, account, host.Store), inspections, Steps(host, account), MainThread(), host.Preferences);

        await viewModel.InitializeAsync();
        // Waits until the view model's IsBusy turns false before reading the list.
        await Tests.MobileLogging.MobileLoggingHost.WaitFor(() => viewModel.IsBusy, busy => !busy);
        // Only template 22 is listed: 21 is a trailer default and the asset is a vehicle.
        Assert.Equal(["Vehicle check"], viewModel.InspectionTypeList.Select(x => x.Title));

        // Choosing it drops the unsubmitted inspection of another template and opens the checklist.
        await ((IAsyncRelayCommand)viewModel.InspectionTypeList[0].ActionTappedCommand).ExecuteAsync(viewModel.InspectionTypeList[0]);
        // The first argument of the last navigation call is the route.
        Assert.Equal("InspectionPage", navigated.Calls.Last().Args[0]);
        Assert.Equal(22, host.Preferences.TryGetLocalStorage<TemplateModel>("CurrentInspectionType").TemplateId);
        Assert.Equal(4, host.Preferences.TryGetLocalStorage<VehicleModel>("CurrentInspectionAsset").AssetId);
        // The stored current inspection is now a new one for template 22, so the odometer reading
        // of the template-99 one is gone.
        Assert.Null(host.Preferences.TryGetLocalStorage<InspectionResultModel>("CurrentInspection").OdoReadingKm);
    }

    [Fact]
    public async Task RequestedTemplateIsTheOrganisationDefaultForTheAssetType()
    {
        using var host = new AppStoreHost();
        await host.Store.Templates.SaveAsync([
            new TemplateData { TemplateId = 21, OrganisationId = 5, Description = "Trailer check", IsDefaultTrailer = true, TemplateType = InspectionType.PostTripInspection, Steps = [] },
            new TemplateData { TemplateId = 22, OrganisationId = 5, Description = "Vehicle check", IsDefaultVehicle = true, TemplateType = InspectionType.PostTripInspection, Steps = [] }]);
        // RequestedInspectionType asks for a post-trip inspection. Both templates are of that
        // type, so the choice between 21 and 22 rests on the vehicle default flag.
        var vehicle = new VehicleModel { AssetId = 4, OrganisationId = 5, RequestedInspectionType = (int)InspectionType.PostTripInspection };
        var templates = new TemplateService(NullLogger<TemplateService>.Instance, Fake<ITemplateRequests>.Create().Object, new DriverAccount(5), host.Store);

        Assert.Equal(22, (await templates.GetRequestedInspectionTemplateForAssetAsync(vehicle, AssetType.Vehicle)).TemplateId);
    }

    [Fact]
    public async Task ChecklistRecordsEachStepAndGoesOnOnceComplete()
    {
        using var host = new AppStoreHost();
        // Steps 1 and 2 are mandatory and step 3 is not. Step 2 takes a numeric answer, and the
        // other two take pass or fail.
        await host.Store.StepLibrary.SaveAsync([
            new StepLibraryData { StepLibraryId = 1, Name = "Tyres", Description = "", StepType = (int)StepType.PassFail, Mandatory = true, Criticality = (int)Criticality.Critical, PhotoRequirement = (int)PhotoRequirement.Optional },
            new StepLibraryData { StepLibraryId = 2, Name = "Fuel level", Description = "", StepType = (int)StepType.QuestionNumeric, Mandatory = true, CommentRequirement = (int)CommentRequirement.Optional, PhotoRequirement = (int)PhotoRequirement.Optional },
            new StepLibraryData { StepLibraryId = 3, Name = "Lights", Description = "", StepType = (int)StepType.PassFail, CommentRequirement = (int)CommentRequirement.Optional, PhotoRequirement = (int)PhotoRequirement.Optional }]);
        var account = new DriverAccount(5);
        var inspections = Inspections(host, account, new VehicleModel { AssetId = 4, Description = "Truck", RegistrationNumber = "TR1" });
        // The template puts step 1 in the Outside section and steps 2 and 3 in General. Within
        // General, step 3 has the lower SortOrder.
        inspections.SetCurrentInspectionForSelectedTemplate(new TemplateModel { TemplateId = 22, Description = "Vehicle check", Steps = [
            new() { StepLibraryId = 1, StepLibraryType = InspectionSection.Outside, SortOrder = 1 },
            new() { StepLibraryId = 2, StepLibraryType = InspectionSection.General, SortOrder = 2 },
            new() { StepLibraryId = 3, StepLibraryType = InspectionSection.General, SortOrder = 1 }] });
        var (navigation, navigated) = Fake<INavigationService>.Create();
        // A local function, so the same services can later back a second, fresh checklist for the
        // resume check.
        InspectionViewModel Checklist() => new(NullLogger<InspectionViewModel>.Instance, null, Language, inspections, navigation, host.Preferences, Steps(host, account), account, MainThread(),
            new MaintenanceSettingsService(NullLogger<MaintenanceSettingsService>.Instance, null, host.Preferences));
        var checklist = Checklist();

        await checklist.InitializeAsync();
        // The header joins the asset's description and registration number with " - ".
        Assert.Equal(("Truck - TR1", "Next"), (checklist.HeaderText, checklist.NextButtonText));
        // General is the first tab, although the template lists its steps after the Outside one.
        Assert.Equal(["General|1", "Outside|1"], checklist.TabSectionList.Select(x => x.TabHeaderText));
        var general = checklist.TabSectionList[0].ChecklistDisplay;
        // Lights comes before Fuel level because its SortOrder is 1 against 2.
        Assert.Equal(["Lights", "Fuel level"], general.Select(x => x.Title));

        // Next checks the tab shown: the fuel level is still missing; answered, the last tab follows.
        await checklist.NextCommand.ExecuteAsync(null);
        // Lights, also unanswered, gets no banner because it is not mandatory.
        Assert.Equal((0, "Input required"), (checklist.SelectedTabIndex, general[1].ValidationBannerText));
        general[1].TextResponse = "75";
        await checklist.NextCommand.ExecuteAsync(null);
        // Tab 1 is the last tab, so the button text changes to Complete.
        Assert.Equal((1, "Complete"), (checklist.SelectedTabIndex, checklist.NextButtonText));

        // A failed tyre needs a comment, so the step editor opens on its row; without it the check cannot end.
        var tyres = checklist.TabSectionList[1].ChecklistDisplay[0];
        // Failing the tyre row navigates to the step editor. The second argument of that call is
        // the query dictionary handed to the editor below.
        await ((IAsyncRelayCommand)tyres.CheckFailClickCommand).ExecuteAsync(tyres);
        Assert.Equal("InspectionStepSelectPage", navigated.Calls.Last().Args[0]);
        var editor = new InspectionStepSelectViewModel(NullLogger<InspectionStepSelectViewModel>.Instance, null, Language, inspections, navigation, host.Preferences,
            Fake<IMobileMediaService>.Create().Object);
        editor.ApplyQueryAttributes((Dictionary<string, object>)navigated.Calls.Last().Args[1]);
        // Assert.Same shows the editor holds the checklist's own row object, so the comment set on
        // it below is seen by the checklist.
        Assert.Same(tyres, editor.Step);
        await checklist.NextCommand.ExecuteAsync(null);
        // Next stays put: the Outside tab shows one problem on its badge, and the failed tyre asks
        // for a comment.
        Assert.Equal((1, "Comment required"), (checklist.TabSectionList[1].BadgeNumber, tyres.ValidationBannerText));

        editor.Step.Comment = "Flat";
        editor.BackButtonCommand.Execute(null);
        WeakReferenceMessenger.Default.Send(new EvaluateChecklistStateMessage(true)); // as the editor page does when it closes
        // The message makes the checklist evaluate its rows again, which clears the badge now that
        // the comment is set.
        Assert.Equal(0, checklist.TabSectionList[1].BadgeNumber);
        await checklist.NextCommand.ExecuteAsync(null);
        // With every tab valid, Next leads to the summary.
        Assert.Equal("SummaryInspectionPage", navigated.Calls.Last().Args[0]);

        var saved = host.Preferences.TryGetLocalStorage<InspectionResultModel>("CurrentInspection");
        // Steps are saved in tab order, General before Outside. The unanswered optional step is
        // kept as NoAnswer.
        Assert.Equal([("Lights", StepResultType.NoAnswer), ("Fuel level", StepResultType.Answer), ("Tyres", StepResultType.Fail)], saved.Steps.Select(x => (x.Name, x.ResultType)));
        // The tyre's comment is stored as its single comment result.
        Assert.Equal((22L, 4L, 7L, "Flat"), (saved.TemplateId, saved.AssetId, saved.DriverId, saved.Steps[2].CommentResults.Single().CommentText));
        Assert.Equal("SummaryInspectionPage", host.Preferences.TryGetLocalStorage<string>("CurrentInspectionPageRoute"));

        // Resumed later, the checklist comes back with its answers.
        inspections.CurrentInspection = null;
        // The current inspection was cleared on the service, yet this fresh checklist still gets
        // the answers that the preferences hold.
        var resumed = Checklist();
        await resumed.InitializeAsync();
        // An answered numeric step reads as Passed. An empty TextResponse is mapped to null, so
        // rows without text compare equal whether empty or null.
        Assert.Equal([(CheckStatus.NotActioned, null), (CheckStatus.Passed, "75"), (CheckStatus.Failed, null)],
            resumed.TabSectionList.SelectMany(x => x.ChecklistDisplay).Select(x => (x.Status, x.TextResponse == "" ? null : x.TextResponse)));
    }

    [Fact]
    public async Task ADeniedLocationKeepsTheStartLocationOfAReloadedInspection()
    {
        using var host = new AppStoreHost();
        var inspections = Inspections(host, new DriverAccount(5), new VehicleModel { AssetId = 4, OrganisationId = 5 });
        // The stored inspection already holds a start location, and LoadCurrentInspection below
        // reads it from the preferences into the service.
        host.Preferences.SetLocalStorage("CurrentInspection", new InspectionResultModel { AssetId = 4, StartCoordinates = new CoordinateModel { Latitude = 51.5, Longitude = -0.1 } });
        inspections.LoadCurrentInspection();

        await inspections.CaptureStartLocation(); // the geolocation stand-in refuses permission
        // The stored coordinates survive the failed capture unchanged.
        Assert.Equal((51.5, -0.1), (inspections.CurrentInspection.StartCoordinates.Latitude, inspections.CurrentInspection.StartCoordinates.Longitude));
    }

    [Fact]
    public async Task DistanceReadingsStoredInKilometresAreShownInTheDriversMiles()
    {
        using var host = new AppStoreHost();
        // Registers a units service whose SelectedUoM property returns Imperial (UK), so code that
        // resolves the unit through ServiceLocator works in miles. The setup names the property's
        // getter, get_SelectedUoM.
        ServiceLocator.Initialize(new ServiceCollection().AddLogging().AddSingleton(Fake<IUnitsOfMeasureService>.Create(("get_SelectedUoM", _ => "Imperial (UK)")).Object).BuildServiceProvider());
        var account = new DriverAccount(5);
        var inspections = Inspections(host, account, new VehicleModel { AssetId = 4, OrganisationId = 5 });
        inspections.CurrentInspection = new InspectionResultModel { AssetId = 4, OdoReadingKm = 160.93, HuboReadingKm = 80.47 };

        // The readings page, reopened: each stored reading is shown in miles, and an edited one is stored in km again.
        var readings = new CompleteInspectionViewModel(null, Language, inspections, null, host.Preferences);
        // 160.93 km / 1.609344 = 99.996, shown as 100.00. 80.47 km gives 50.001, shown as 50.00.
        // Both are shown with two decimals.
        Assert.Equal(("100.00", "50.00"), (readings.OdoMeter.Value, readings.HubodoMeter.Value));
        readings.OdoMeter.Value = "110";
        // 110 mi × 1.609344 = 177.02784, stored as 177.03 km. The hubometer reading keeps its
        // value.
        Assert.Equal((177.03, 80.47), (inspections.CurrentInspection.OdoReadingKm, inspections.CurrentInspection.HuboReadingKm));

        // The record of a finished inspection shows both in miles too.
        await host.Store.Vehicles.SaveAsync(new VehicleData { AssetId = 4, OrganisationId = 5, Description = "Truck" });
        // InsertSingleAsync returns the new row's id, which the query below passes on as text.
        var id = await host.Store.Inspections.InsertSingleAsync(new InspectionResultData { AssetId = 4, OrganisationId = 5, OdoReadingKm = 160.93, HuboReadingKm = 80.47, Steps = [new StepResultData { StepLibraryId = 1, Name = "Tyres" }] });
        var record = new InspectionRecordViewModel(NullLogger<InspectionRecordViewModel>.Instance, Language, Fake<INavigationService>.Create().Object, account, null, inspections, host.Preferences);
        record.ApplyQueryAttributes(new Dictionary<string, object> { { "InspectionId", id.ToString() }, { "AssetId", "4" } });
        await record.InitializeAsync();
        // The record adds the unit, mi, after the two-decimal value.
        Assert.Equal(("100.00 mi", "50.00 mi"), (record.RecordedOdometer.Value, record.RecordedHubometer.Value));
    }

    [Fact]
    public async Task InspectionRecordStepOpensWithItsAnswerAndPhotos()
    {
        using var host = new AppStoreHost();
        await host.Store.Vehicles.SaveAsync(new VehicleData { AssetId = 4, OrganisationId = 5, Description = "Truck" });
        // One failed step with two photos. The details page lists the names taken from
        // ImageFilenames.
        var id = await host.Store.Inspections.InsertSingleAsync(new InspectionResultData { AssetId = 4, OrganisationId = 5, TemplateDescription = "Vehicle check", Steps = [
            new StepResultData { StepLibraryId = 1, Name = "Tyres", Description = "Tread depth", ResultType = (int)StepResultType.Fail, ResultText = "Worn",
                MediaPaths = ["/photos/a.jpg", "/photos/b.jpg"], ImageFilenames = ["a.jpg", "b.jpg"] }] });
        var account = new DriverAccount(5);
        var (navigation, navigated) = Fake<INavigationService>.Create();
        var record = new InspectionRecordViewModel(NullLogger<InspectionRecordViewModel>.Instance, Language, navigation, account, null,
            Inspections(host, account, null), host.Preferences);
        record.ApplyQueryAttributes(new Dictionary<string, object> { { "InspectionId", id.ToString() }, { "AssetId", "4" } });
        await record.InitializeAsync();

        // The tapped item carries only the step library id and the section. The details page still
        // gets the full stored step, with its description and result text.
        await record.ListItemClickedCommand.ExecuteAsync(new() { StepLibraryId = 1, InspectionSection = InspectionSection.General });
        Assert.Equal("StepRecordDetailsPage", navigated.Calls.Last().Args[0]);
        var details = new StepRecordDetailsViewModel(navigation);
        // The details view model is fed the query the record navigated with.
        details.ApplyQueryAttributes((Dictionary<string, object>)navigated.Calls.Last().Args[1]);
        Assert.Equal(("Tyres", "Tread depth", "Worn"), (details.HeaderText, details.DescriptionText, details.Step.ResultText));
        Assert.Equal(["a.jpg", "b.jpg"], details.ImageCollection.Select(x => x.ImageName));

        // Opening the lightbox on the second image shows it, and closing it hides the lightbox
        // again.
        details.OpenImageLightboxCommand.Execute(details.ImageCollection[1]);
        Assert.True(details.IsLightboxVisible);
        details.CloseImageLightboxCommand.Execute(null);
        Assert.False(details.IsLightboxVisible);
        await details.BackButtonCommand.ExecuteAsync(null);
        // The recorded call's Name is the navigation method that was called, so Back pops the
        // page.
        Assert.Equal("PopAsync", navigated.Calls.Last().Name);
    }
}
