/*
 * Lets the user pick a trailer from a list that is filtered by typed text and sorted by a combo
 * box, both through view-model commands, with the list scrolled back to its first item after each
 * change. While the page is visible it listens for KeyboardMessage to show or hide the keyboard on
 * the filter entry. On leaving it sends ModalClosedMessage with no payload and stops listening.
 */
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Mvvm.Messaging;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;
using Microsoft.Extensions.Logging;
using Telerik.Maui.Controls;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

public partial class TrailerSelectPage : ContentPageBase
{
    private readonly ILogger<TrailerSelectPage> _logger;
    private TrailerSelectViewModel _viewModel;

    public TrailerSelectPage(TrailerSelectViewModel viewModel, ILogger<TrailerSelectPage> logger)
    {
        _logger = logger;
        BindingContext = _viewModel = viewModel;

        InitializeComponent();
        TrailerList.ItemTemplate = CreateTrailerItemTemplate();
    }

    protected override void OnAppearing()
    {
        OnAppearingTrailerList();
        base.OnAppearing();

        // WeakReferenceMessenger throws if a recipient registers twice for one message type, and
        // OnAppearing can run more than once.
        WeakReferenceMessenger.Default.Unregister<KeyboardMessage>(this);
        WeakReferenceMessenger.Default.Register<KeyboardMessage>(this,
           async (r, m) =>
               {
                   var showKeyboard = m.Value;

                   // Keyboard failures are logged and swallowed rather than escaping the async
                   // handler.
                   try
                   {
                       if (showKeyboard)
                       {
                           FilterEntry.Focus();
                           await FilterEntry.ShowKeyboardAsync();
                       }
                       else if (!showKeyboard && FilterEntry.IsFocused)
                       {
                           FilterEntry.Unfocus();
                           await FilterEntry.HideKeyboardAsync(CancellationToken.None);
                       }
                   }
                   catch (Exception ex)
                   {
                       _logger.LogError(ex,
                                        "Internal .NET MAUI Keyboard state management unresolved.");
                   }
               });
    }

    protected override void OnDisappearing()
    {
        OnDisappearingTrailerList();
        base.OnDisappearing();

        // Sends a null payload, so listeners learn the modal closed but get no selection through
        // this message.
        WeakReferenceMessenger.Default.Send(new ModalClosedMessage(null));

        WeakReferenceMessenger.Default.Unregister<KeyboardMessage>(this);

        FilterEntry.Unfocus();
        // Not awaited, so the page finishes disappearing without waiting for the keyboard to hide.
        FilterEntry.HideKeyboardAsync(CancellationToken.None);
    }

    private void FilterEntry_TextChanged(object sender,
                                         TextChangedEventArgs e)
    {
        // One or two characters are ignored: "ab" does nothing, "abc" filters, and clearing to ""
        // runs the command to reset.
        if (e.NewTextValue.Length != 0 && e.NewTextValue.Length < 3)
            return;

        _viewModel.FilterStringChangedCommand.Execute(e);
        TrailerList.ScrollTo(0);
    }

    private void SortComboBox_SelectionChanged(object sender,
                                               ComboBoxSelectionChangedEventArgs e)
    {
        _viewModel.SortOptionChangedCommand.Execute(e);
        TrailerList.ScrollTo(0);
    }
}
