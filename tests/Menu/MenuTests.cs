/*
 * UI-level tests of the main menu, its About, Support and Settings pages, and the support-ticket
 * flow. Each test runs inside UiThread.Run so every await resumes on one thread. It builds a
 * MenuHost, registers the profile reply, loads the config, and then drives pages by finding
 * controls in the visual tree and executing their commands. Results are read from labels, from
 * popups on the Mopups stack, from the URLs the browser and launcher recorded, from stored
 * preferences and from the request lines the server saw. Confirmations must be answered in the
 * order a flow shows them, or the command under test never completes.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Tests.MobileLogging;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Logging.Models;
using ValroLio.Mobile.MainMenu;
using ValroLio.Mobile.MainMenu.Controls;
using ValroLio.Mobile.MainMenu.Pages;
using ValroLio.Mobile.MainMenu.ViewModels;
using Xunit;

namespace Tests.Menu;

/// <summary>
/// Shares the "Menu" collection, so these tests run one at a time.
/// </summary>
[Collection("Menu")]
public class MenuTests
{
    /// <summary>
    /// A profile with three apps. The first app's scheme equals MenuViewModel.AppScheme, which
    /// makes it the current app.
    /// </summary>
    private const string Apps = """
        {"DriverId":42,"OrganisationId":9,"OrganisationName":"Acme","FirstName":"Ann","LastName":"Lee",
         "AvailableApps":[{"Name":"Vehicle Check","Scheme":"vehiclecheck://","Icon":"a"},{"Name":"Trips","Scheme":"trips://","Icon":"b"},{"Name":"Fuel","Scheme":"fuel://","Icon":"c"}]}
        """;

    /// <summary>
    /// Lists the text of every Label under the element, so tests can check what the page shows.
    /// </summary>
    private static IEnumerable<string> Texts(Element page) => page.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text);

    /// <summary>
    /// Single throws when there is no match or more than one, so every lookup also asserts that the
    /// control is unique.
    /// </summary>
    private static T Find<T>(Element page, Func<T, bool> pick) where T : Element => page.GetVisualTreeDescendants().OfType<T>().Single(pick);

    /// <summary>
    /// Waits until Shell's current page is of type T.
    /// </summary>
    private static Task<T> Showing<T>() where T : Page => MobileLoggingHost.WaitFor(() => MenuHost.Current as T, p => p != null);

    /// <summary>
    /// The profile reply is registered before the config is loaded, so the menu's first profile
    /// request gets an answer.
    /// </summary>
    private static async Task<MenuHost> Start()
    {
        var host = new MenuHost();
        host.Server.Reply(MenuHost.Profile, Apps);
        await host.LoadConfigAsync();
        return host;
    }

    /// <summary>Opens the menu and taps one of its side buttons (About, Support, Settings).</summary>
    private static async Task<T> FromMenu<T>(MenuHost host, string button) where T : Page
    {
        var menu = await host.OpenMenuAsync();
        Find<IconButton>(menu, b => b.AutomationId == button).OnClickCommand.Execute(null);
        var page = await Showing<T>();
        // After a side button is tapped, the menu is expected not to remain on the modal stack.
        Assert.Empty(Shell.Current.Navigation.ModalStack.OfType<MenuPage>());
        return page;
    }

    [Fact]
    public Task MenuShowsTheDriverAndTheAppsOfTheDriverProfile() => UiThread.Run(async () =>
    {
        using var host = await Start();

        var page = await host.OpenMenuAsync();

        Assert.Equal(["Vehicle Check", "Trips", "Fuel"], page.MenuCarousel.MenuItems.Select(i => i.DisplayName));
        Assert.Equal(["vehiclecheck://", "trips://", "fuel://"], page.MenuCarousel.MenuItems.Select(i => i.Scheme));
        Assert.Contains("Ann Lee", Texts(page));
        Assert.Contains("Acme", Texts(page));
    });

    [Fact]
    public Task MenuFollowsTheScreenBetweenPortraitAndLandscape() => UiThread.Run(async () =>
    {
        using var host = await Start();
        var page = await host.OpenMenuAsync();
        var portrait = page.MenuCarousel;

        // A bounds wider than tall puts the page in landscape. The page is expected to build a new
        // carousel and switch to a two-column grid.
        page.Layout(new Rect(0, 0, 900, 400));
        var landscape = page.MenuCarousel;
        Assert.NotSame(portrait, landscape);
        Assert.Equal(2, ((Grid)page.Content).ColumnDefinitions.Count);
        Assert.Equal(["Vehicle Check", "Trips", "Fuel"], landscape.MenuItems.Select(i => i.DisplayName));
        Assert.Contains("Ann Lee", Texts(page));

        // Back in portrait, the grid has two rows and the three side buttons, whose AutomationIds
        // end in "Button", are shown.
        page.Layout(new Rect(0, 0, 400, 800));
        Assert.Equal(2, ((Grid)page.Content).RowDefinitions.Count);
        Assert.Equal(3, page.GetVisualTreeDescendants().OfType<IconButton>().Count(b => b.AutomationId?.EndsWith("Button") == true));
    });

    [Fact]
    public Task AppButtonsOpenAnInstalledAppWarnOfAMissingOneAndCloseOnTheCurrentOne() => UiThread.Run(async () =>
    {
        using var host = await Start();
        // Only "trips" counts as installed.
        host.Opened.Installed.Add("trips");
        var menu = await host.OpenMenuAsync();
        // The first carousel page is built from the item template by hand and bound to the first
        // item, since no platform renders the carousel.
        var carousel = (CarouselView)((Grid)menu.MenuCarousel.Content).Children[0];
        var firstPage = (ContentView)carousel.ItemTemplate.CreateContent();
        firstPage.BindingContext = carousel.ItemsSource.Cast<object>().First();
        var buttons = ((Grid)firstPage.Content).Children.OfType<MenuAppButton>().ToDictionary(b => b.LabelText);

        // Trips is installed, so one URL is recorded and no popup appears.
        buttons["Trips"].GoToAppCommand.Execute(null);
        await MobileLoggingHost.WaitFor(() => host.Opened.Urls.Count, n => n == 1);
        Assert.Empty(Mopups.Services.MopupService.Instance.PopupStack);

        // Fuel is not installed. Its URL is still recorded, but the launcher returns false, which
        // leads to the warning popup.
        buttons["Fuel"].GoToAppCommand.Execute(null);
        var alert = await MenuHost.Popup<ConfirmPopup>();
        Assert.Equal("Please install this application first", alert.MessageText);
        alert.Close(ConfirmationResult.Yes);

        // The current app's button records no URL and only leaves the menu page.
        buttons["Vehicle Check"].GoToAppCommand.Execute(null);
        await MobileLoggingHost.WaitFor(() => MenuHost.Current, p => p is not MenuPage);
        Assert.Equal(["trips://", "fuel://"], host.Opened.Urls);
    });

    [Fact]
    public Task CarouselPagesShowTheirOwnAppsWhateverOrderTheCarouselAsksForThem() => UiThread.Run(async () =>
    {
        using var host = new MenuHost();
        // Ten apps, which the test expects to be split across two carousel pages.
        var apps = string.Join(",", Enumerable.Range(1, 10).Select(i => $$"""{"Name":"App {{i}}","Scheme":"app{{i}}://","Icon":"a"}"""));
        // Keeps the profile text up to AvailableApps' opening bracket and swaps in the ten-app
        // list.
        host.Server.Reply(MenuHost.Profile, Apps[..Apps.IndexOf("[")] + "[" + apps + "]}");
        await host.LoadConfigAsync();
        var menu = await host.OpenMenuAsync();
        var carousel = (CarouselView)((Grid)menu.MenuCarousel.Content).Children[0];
        var pages = carousel.ItemsSource.Cast<IEnumerable<MobileAppMenuItemDto>>().ToList();
        Assert.Equal(2, pages.Count);

        // Swiped to the last page and back: the carousel asks for the last page's view first, then makes more views than pages.
        foreach (var page in pages.AsEnumerable().Reverse().Concat(pages))
        {
            // Each view is newly created and bound, and its buttons must show exactly that page's
            // apps, in order.
            var view = (View)carousel.ItemTemplate.CreateContent();
            view.BindingContext = page;
            Assert.Equal(page.Select(i => i.DisplayName), view.GetVisualTreeDescendants().OfType<MenuAppButton>().Select(b => b.LabelText));
        }
    });

    [Fact]
    public Task MenuThatCannotLoadTheProfileSaysSo() => UiThread.Run(async () =>
    {
        using var host = new MenuHost();
        // The profile request fails with status 500 and an empty body.
        host.Server.Reply(MenuHost.Profile, "", 500);
        await host.LoadConfigAsync();
        // Navigates directly instead of using OpenMenuAsync, because the driver's details never
        // load here.
        await Shell.Current.GoToAsync(nameof(MenuPage));
        var menu = (MenuPage)MenuHost.Current;

        var alert = await MenuHost.Popup<ConfirmPopup>();

        Assert.Equal("There was an error loading your account. Please try again later", alert.MessageText);
        Assert.Empty(menu.MenuCarousel.MenuItems);
        Assert.DoesNotContain("Ann Lee", Texts(menu));
    });

    [Fact]
    public Task AboutShowsTheVersionAndOpensTheTerms() => UiThread.Run(async () =>
    {
        using var host = await Start();

        var about = await FromMenu<DefaultAboutPage>(host, "AboutButton");

        // The version and build come from the AppInfo values installed by MenuHost.
        Assert.Contains("3.1 (310)", Texts(about));
        Find<SimpleLinkButton>(about, _ => true).TappedCommand.Execute(null);
        // The terms link is expected to open exactly one address in the browser.
        Assert.Equal(["https://compliance.example/products/mobile-application-end-user-license-agreement"], host.Opened.Urls);
    });

    [Fact]
    public Task SupportOpensTheHelpCentreAndTheLogATicketPage() => UiThread.Run(async () =>
    {
        using var host = await Start();
        var support = await FromMenu<DefaultSupportPage>(host, "SupportButton");
        // Finds a link by its visible text and returns its tap command.
        ICommand Link(string text) => Find<IconLinkButton>(support, b => b.TextLabel == text).TappedCommand;

        // FAQs opens the help centre in the browser. The ticket link navigates instead, so only
        // one URL is expected.
        Link("FAQs").Execute(null);
        Link("Log a support ticket").Execute(null);

        var ticket = await Showing<DefaultLogSupportPage>();
        Assert.IsType<DefaultLogSupportViewModel>(ticket.BindingContext);
        Assert.Equal(["https://helpcentre.example/hc/en-us"], host.Opened.Urls);
    });

    private static async Task<(DefaultLogSupportPage, ILogSupportViewModel)> TicketPage(MenuHost host, string email, string message)
    {
        // Writing a log line creates the log files under Root/Logs. The ticket later sends these
        // as an attachment.
        host.Get<ILogger<MenuTests>>().LogInformation("App started");
        await MobileLoggingHost.WaitFor(() => Directory.Exists(Path.Combine(host.Root, "Logs")), ok => ok);
        await Shell.Current.GoToAsync("DefaultLogSupportPage");
        var page = await Showing<DefaultLogSupportPage>();
        // The ticket page has exactly one Entry for the email and one Editor for the message.
        page.GetVisualTreeDescendants().OfType<Entry>().Single().Text = email;
        page.GetVisualTreeDescendants().OfType<Editor>().Single().Text = message;
        var vm = (ILogSupportViewModel)page.BindingContext;
        // Three bytes as a photo, the second attachment the ticket sends.
        vm.Attachments.Add(new AttachmentModel("photo.jpg", [1, 2, 3]));
        return (page, vm);
    }

    /// <summary>Answers the confirmation the running command shows, then the notice that follows (if any), and waits for the command.</summary>
    private static async Task Answer(Task command, ConfirmationResult confirm, string notice = null)
    {
        (await MenuHost.Popup<ConfirmPopup>()).Close(confirm);
        // Some flows show a second notice after the confirmation, and others end with the
        // confirmation alone.
        if (notice != null)
        {
            var alert = await MobileLoggingHost.WaitFor(() => Mopups.Services.MopupService.Instance.PopupStack.LastOrDefault() as ConfirmPopup, p => p != null);
            Assert.Equal(notice, alert.MessageText);
            alert.Close(ConfirmationResult.Yes);
        }
        // The timeout bounds a command left waiting on an unanswered popup.
        await command.WaitAsync(TimeSpan.FromSeconds(15));
    }

    [Fact]
    public Task TicketIsSentAsASalesForceCaseWithItsAttachments() => UiThread.Run(async () =>
    {
        using var host = await Start();
        // The case reply returns the case id used by the attachments that follow.
        host.Server.Reply("POST /salesforce/case", "\"500-1\"").Reply("POST /salesforce/attachment", "\"00P-1\"");
        var (page, vm) = await TicketPage(host, "ann@x.example", "Screen froze");

        // "Screen froze" is 12 characters, counted against a limit of 500.
        Assert.Equal("12/500", vm.LogSupportMessageChars);
        await Answer(vm.SendCommand.ExecuteAsync(null), ConfirmationResult.Yes, "Thank you for reaching out. Your request was received and will be reviewed as soon as possible.");

        Assert.IsNotType<DefaultLogSupportPage>(MenuHost.Current);
        // One case, then two attachments: first the log archive, then the photo.
        Assert.Equal(["POST /salesforce/case", "POST /salesforce/attachment", "POST /salesforce/attachment"], host.Server.Lines.Where(l => l.Contains("salesforce")));
        var sent = host.Server.Requests.Where(r => r.Line.Contains("salesforce")).ToArray();
        Assert.Contains("\"SuppliedEmail\":\"ann@x.example\"", sent[0].Body);
        // The message is sent with the organisation and driver details appended, one per line,
        // with newlines escaped in the JSON body.
        Assert.Contains("Screen froze\\nOrganisation Id: 9\\nOrganisation Name: Acme\\nDriver Id: 42\\nDriver Name: Ann Lee", sent[0].Body);
        Assert.Contains("\"FileName\":\"Logs-", sent[1].Body);
        // The photo is posted with the case id the first request returned.
        Assert.Contains("\"FileName\":\"photo.jpg\",\"CaseId\":\"500-1\",\"Data\":\"AQID\"", sent[2].Body);
        // After a successful send, the attachments and the message are cleared.
        Assert.Empty(vm.Attachments);
        Assert.Null(vm.LogSupportMessage.Value);
    });

    [Fact]
    public Task TicketNeedsAMessageAndAValidEmailAndSendsNothingUntilConfirmed() => UiThread.Run(async () =>
    {
        using var host = await Start();
        // Starts with an invalid email and an empty message.
        var (_, vm) = await TicketPage(host, "not-an-email", "");

        // An invalid email blocks sending, and an empty email is accepted once a message is
        // present, as the following asserts show.
        Assert.False(vm.SendCommand.CanExecute(null));
        vm.EmailAddress.Value = "";
        Assert.False(vm.SendCommand.CanExecute(null));
        vm.LogSupportMessage.Value = "Help";
        Assert.True(vm.SendCommand.CanExecute(null));

        // Declining sends nothing, keeps the page open and keeps the attachment.
        await Answer(vm.SendCommand.ExecuteAsync(null), ConfirmationResult.No);
        Assert.True(vm.CanSend);
        Assert.IsType<DefaultLogSupportPage>(MenuHost.Current);
        Assert.DoesNotContain(host.Server.Lines, l => l.Contains("salesforce"));
        Assert.Single(vm.Attachments);
    });

    [Fact]
    public Task TicketThatTheServerRefusesIsReportedAndThePageCloses() => UiThread.Run(async () =>
    {
        using var host = await Start();
        // The server refuses the case with status 500 and an empty body.
        host.Server.Reply("POST /salesforce/case", "", 500);
        var (_, vm) = await TicketPage(host, "", "Screen froze");

        // The failure notice is shown, yet the page still closes and the attachments are cleared.
        await Answer(vm.SendCommand.ExecuteAsync(null), ConfirmationResult.Yes, "We are unable to process your request. Please check your connection and try again.");

        Assert.IsNotType<DefaultLogSupportPage>(MenuHost.Current);
        Assert.Empty(vm.Attachments);
    });

    [Fact]
    public Task AttachmentIsRemovedFromItsRowAfterConfirmation() => UiThread.Run(async () =>
    {
        using var host = await Start();
        var (page, vm) = await TicketPage(host, "", "m");
        // The attachment row is created from the list's item template by hand, bound to the only
        // attachment and given the list as parent, as a rendered row would be.
        var list = page.FindByName<CollectionView>("AttachmentsListView");
        var row = (View)list.ItemTemplate.CreateContent();
        row.BindingContext = vm.Attachments[0];
        row.Parent = list;
        // Removal is wired to the tap recognizer on the row's only Frame.
        var remove = row.GetVisualTreeDescendants().OfType<Frame>().Single().GestureRecognizers.OfType<TapGestureRecognizer>().Single();

        var command = (IAsyncRelayCommand<object>)remove.Command;

        // Declining keeps the attachment, and confirming the same command then removes it.
        await Answer(command.ExecuteAsync(remove.CommandParameter), ConfirmationResult.No);
        Assert.Single(vm.Attachments);
        await Answer(command.ExecuteAsync(remove.CommandParameter), ConfirmationResult.Yes);
        Assert.Empty(vm.Attachments);
    });

    [Fact]
    public Task SettingsChangeTheMeasurementUnit() => UiThread.Run(async () =>
    {
        using var host = await Start();
        // Opens Settings from the menu and finds the settings control on it.
        var settings = Find<SollazoGlobalSettings>(await FromMenu<DefaultSettingsPage>(host, "SettingsButton"), _ => true);
        // Metric is the unit shown before any choice is made.
        Assert.Equal("Metric", settings.UserMeasurementUnits);

        settings.UserMeasurementsCommand.Execute(null);
        var select = await MenuHost.Popup<SingleSelectPopup>();
        // Picking a unit is followed by a confirmation notice, which must be closed before the
        // choice shows up.
        select.Close("Imperial (UK)");
        var notice = await MobileLoggingHost.WaitFor(() => Mopups.Services.MopupService.Instance.PopupStack.LastOrDefault() as ConfirmPopup, p => p != null);
        notice.Close(ConfirmationResult.Yes);

        // The choice is stored in the global preferences under "SelectedUoM".
        Assert.Equal("Imperial (UK)", host.Get<IGlobalPreferences>().Get<string>("SelectedUoM"));
        Assert.Equal("Imperial (UK)", settings.UserMeasurementUnits);

        settings.UserMeasurementsCommand.Execute(null);
        (await MenuHost.Popup<SingleSelectPopup>()).Close(null);
        Assert.Equal("Imperial (UK)", host.Get<IGlobalPreferences>().Get<string>("SelectedUoM"));
    });
}
