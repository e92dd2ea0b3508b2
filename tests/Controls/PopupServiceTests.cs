/*
 * Tests the popup service's confirmation, alert, single-select and prompt popups by answering them
 * the way a user would. The constructor builds a MAUI host with PopupApp and the controls, makes
 * it the current platform application, creates the activity, loads the light theme and only then
 * resolves IPopupService. Each test starts a popup call without awaiting it and finds the popup on
 * top of the Mopups stack. It answers by clicking a button, pressing back, tapping the background,
 * typing or running a row command, and then awaits the result. Dispose undoes the shared static
 * state in reverse order.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Mopups.Pages;
using Mopups.Services;
using Tests.MobileCore;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Extensions;
using Xunit;

namespace Tests.Controls;

/// <summary>The popups of 020 shown through IPopupService (registered by ConfigureTalsaTixControls) on an app window, answered as a user would.</summary>
[Collection("MobileCore")]
public class PopupServiceTests : IDisposable
{
    /// <summary>
    /// The app's only window holds a plain page titled Home; popups are shown over it, and the
    /// first test checks that this window's modal stack stays empty.
    /// </summary>
    private sealed class PopupApp : Application
    {
        protected override Window CreateWindow(IActivationState activationState) => new(new ContentPage { Title = "Home" });
    }

    /// <summary>
    /// Exposes the test host's services as the current platform application; Application is
    /// resolved from them on each read, so it returns whatever IApplication the host registered.
    /// </summary>
    private sealed class PlatformApp(IServiceProvider services) : IPlatformApplication
    {
        public IServiceProvider Services => services;
        public IApplication Application => services.GetRequiredService<IApplication>();
    }

    private readonly MauiApp _app;
    private readonly MauiAppCompatActivity _activity = new();
    private readonly IPopupService _popups;
    /// <summary>
    /// Read during field initialisation, before the constructor replaces
    /// IPlatformApplication.Current, so Dispose can put the earlier value back for later tests in
    /// the collection.
    /// </summary>
    private readonly IPlatformApplication _previous = IPlatformApplication.Current;

    public PopupServiceTests()
    {
        _app = MobileCoreHost.Build(b => b.UseMauiApp<PopupApp>().ConfigureTalsaTixControls());
        IPlatformApplication.Current = new PlatformApp(_app.Services);
        _activity.PerformCreate(null); // Android opens the app's window; the keyboard service needs this activity
        // Loaded before any popup is built, so every popup in these tests is created under the
        // light theme.
        AppTheme.Light.LoadTheme();
        _popups = _app.Services.GetRequiredService<IPopupService>();
    }

    public void Dispose()
    {
        // The stack is copied first because each removal changes it. A popup left open by a failed
        // test would otherwise sit on top in the next test and break its Top and Empty checks.
        // GetResult blocks because Dispose is synchronous.
        foreach (var left in MopupService.Instance.PopupStack.ToList())
            MopupService.Instance.RemovePageAsync(left).GetAwaiter().GetResult();
        _activity.PerformDestroy();
        _app.Dispose();
        IPlatformApplication.Current = _previous;
    }

    /// <summary>
    /// The most recently pushed popup is the last entry; the check fails if it has another type,
    /// and indexing throws when the stack is empty.
    /// </summary>
    private static T Top<T>() where T : PopupPage => Assert.IsType<T>(MopupService.Instance.PopupStack[^1]);

    /// <summary>
    /// Single throws unless exactly one button in the popup carries the text, so button labels must
    /// differ within a popup; SendClicked raises Clicked as a tap does.
    /// </summary>
    private static void Click(Page popup, string text)
        => popup.GetVisualTreeDescendants().OfType<Button>().Single(b => b.Text == text).SendClicked();

    [Fact]
    public async Task ConfirmationReturnsTheChosenButton()
    {
        // The task completes only when the popup is answered, so it stays unawaited until after
        // the click.
        var yes = _popups.Confirmation("Sign out of all apps?", "Sign out", "Yes", "No");
        Click(Top<ConfirmPopup>(), "Yes");
        var result = await yes;
        // The one result equals Confirmed, Accept and Ok alike, so callers may test any of the
        // three names.
        Assert.True(result == ConfirmationResult.Confirmed && result == ConfirmationResult.Accept && result == ConfirmationResult.Ok);
        // Answering removes the popup from the Mopups stack, and nothing is pushed onto the
        // window's modal stack.
        Assert.Empty(MopupService.Instance.PopupStack);
        Assert.Empty(Application.Current.Windows[0].Navigation.ModalStack);

        var no = _popups.Confirmation("Remove the file?", "Remove", "Yes", "No");
        Click(Top<ConfirmPopup>(), "No");
        Assert.Equal(ConfirmationResult.No, await no);

        var back = _popups.Confirmation("Remove the file?", "Remove", "Yes", "No");
        // The back button answers Cancel, not the No that the second button gives.
        Top<ConfirmPopup>().SendBackButtonPressed();
        Assert.Equal(ConfirmationResult.Cancel, await back);
    }

    [Fact]
    public async Task BackgroundTapDismissesOnlyADismissiblePopup()
    {
        // With dismissible set, tapping outside the popup closes it and answers Cancel.
        var dismissible = _popups.Confirmation("Continue?", "Notice", "Continue", "Back", dismissible: true);
        await Top<ConfirmPopup>().SendBackgroundClick();
        Assert.Equal(ConfirmationResult.Cancel, await dismissible);

        // The trailing false keeps this alert open on a background tap, as the checks below show;
        // its only button is Close.
        var alert = _popups.Alert("Please install this application first", "", "", "Close", false);
        var popup = Top<ConfirmPopup>();
        await popup.SendBackgroundClick();
        Assert.False(alert.IsCompleted);
        // The same popup is still the only one on the stack, so the tap neither closed it nor
        // pushed another.
        Assert.Same(popup, Assert.Single(MopupService.Instance.PopupStack));
        Click(popup, "Close");
        await alert;
        Assert.Empty(MopupService.Instance.PopupStack);
    }

    [Fact]
    public async Task SingleSelectReturnsTheTappedItemOrNull()
    {
        // Beta is passed as the current choice and Choose one as the sub-header.
        var choice = _popups.SingleSelect("Organisations", ["Alpha", "Beta", "Gamma"], "Beta", "Back", "Choose one");
        var popup = Top<SingleSelectPopup>();
        Assert.Equal("Choose one", popup.SubHeaderText);
        // FindByName depends on the popup naming its list ItemsListView; each row is a
        // PopupListViewItem.
        var rows = popup.FindByName<CollectionView>("ItemsListView").ItemsSource.Cast<PopupListViewItem>().ToList();
        // Only the row matching the current choice, Beta, starts selected.
        Assert.Equal([false, true, false], rows.Select(r => r.IsSelected));
        // The row's command runs with its title, and the popup answers with that title.
        rows[2].TappedCommand.Execute(rows[2].Title);
        Assert.Equal("Gamma", await choice);

        // No current choice and no sub-header; leaving with Back answers null.
        var cancelled = _popups.SingleSelect("Language", ["English"], null, "Back");
        Click(Top<SingleSelectPopup>(), "Back");
        Assert.Null(await cancelled);
    }

    [Fact]
    public async Task PromptAcceptsOnlyFromItsMinimumLengthAndCapsTheLength()
    {
        // From the checks below: the fourth argument turns masking on or off, 3 is the shortest
        // text accepted, 12 becomes the entry's MaxLength, and Save and Cancel are the button
        // labels.
        var typed = _popups.Prompt("New trailer description", "Add trailer", "Type here...", false, "", 3, 12, "Save", "Cancel", null, true);
        var popup = Top<PromptPopup>();
        var entry = popup.FindByName<Entry>("Input");
        Assert.Equal(12, entry.MaxLength);
        Assert.False(entry.IsPassword);

        // Two characters are under the minimum of 3, so Save leaves the popup open and the task
        // pending.
        entry.Text = "ab";
        Click(popup, "Save");
        Assert.False(typed.IsCompleted);

        entry.Text = "abc";
        // A trailing non-BMP character is refused and the text stays abc, even though its two
        // UTF-16 units make only 5 in all, under the cap of 12.
        entry.Text = "abc\U0001F69A";
        Assert.Equal("abc", entry.Text);
        Click(popup, "Save");
        Assert.Equal("abc", await typed);

        // Cancel answers null even though text was typed.
        var cancelled = _popups.Prompt("PIN", "Unlock", "", false, "", 0, 4, "OK", "Cancel");
        Top<PromptPopup>().FindByName<Entry>("Input").Text = "12";
        Click(Top<PromptPopup>(), "Cancel");
        Assert.Null(await cancelled);
    }

    [Fact]
    public async Task PromptDoneKeyAcceptsOnlyFromItsMinimumLength()
    {
        var typed = _popups.Prompt("New trailer description", "Add trailer", "Type here...", false, "", 3, 12, "Save", "Cancel", null, true);
        var entry = Top<PromptPopup>().FindByName<Entry>("Input");

        entry.Text = "ab";
        // SendCompleted plays the keyboard's Done key, which applies the same minimum as Save.
        entry.SendCompleted();
        Assert.False(typed.IsCompleted);

        entry.Text = "abc";
        entry.SendCompleted();
        Assert.Equal("abc", await typed);
    }

    [Fact]
    public async Task PasswordPromptMasksAndReturnsTheTypedText()
    {
        // Masking on, accepting 1 to 20 characters.
        var password = _popups.Prompt("Enter the password", "Developer settings", "", true, "", 1, 20, "OK", "Cancel");
        var popup = Top<PromptPopup>();
        var entry = popup.FindByName<Entry>("Input");
        Assert.True(entry.IsPassword);
        entry.Text = "s3cret";
        entry.SendCompleted();
        Assert.Equal("s3cret", await password);
    }
}
