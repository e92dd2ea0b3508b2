/*
 * Code-behind for an asset selection page: the filter entry and sort combo box run commands on the
 * bound view model, then scroll the list back to its first item. While the page is visible,
 * keyboard messages focus or unfocus the filter entry and show or hide the soft keyboard. On
 * disappearing, the page sends a modal-closed message with a null payload and stops listening.
 */
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;
using Telerik.Maui.Controls;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

public partial class AssetSelectPage : ContentPageBase
{
    private readonly ILogger<AssetSelectPage> _logger;
    private VehicleSelectViewModel _viewModel;

    public AssetSelectPage(VehicleSelectViewModel viewModel, ILogger<AssetSelectPage> logger)
    {
        BindingContext = _viewModel = viewModel;
        _logger = logger;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // This registration is paired with the Unregister in OnDisappearing, so each appearance
        // registers once.
        WeakReferenceMessenger.Default.Register<KeyboardMessage>(this, async (r, m) =>
        {
            var show = m.Value;

            try
            {
                if (show)
                {
                    FilterEntry.Focus();
                    await FilterEntry.ShowKeyboardAsync();
                }
                else if (!show && FilterEntry.IsFocused)
                {
                    FilterEntry.Unfocus();
                    await FilterEntry.HideKeyboardAsync();
                }
            }
            catch (Exception ex)
            {
                // Keyboard errors are logged here rather than thrown out of the async message
                // handler.
                _logger.LogError(ex, "Internal .NET MAUI Keyboard state management unresolved.");
            }
        });

    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        WeakReferenceMessenger.Default.Send(new ModalClosedMessage(null));
        WeakReferenceMessenger.Default.Unregister<KeyboardMessage>(this);

        FilterEntry.Unfocus();
        FilterEntry.HideKeyboardAsync();
    }

    private void FilterEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        //Check minimum text length
        if (e.NewTextValue.Length != 0 && e.NewTextValue.Length < 3)
        {
            // One or two characters skip filtering, but cleared text still runs it: "ab" returns
            // here, while "" and "abc" reach the command.
            return;
        }

        _viewModel.FilterStringChangedCommand.Execute(e);

        ListItemWithAction.ScrollTo(0, position: ScrollToPosition.Start);
    }

    private void SortComboBox_SelectionChanged(object sender, Telerik.Maui.Controls.ComboBoxSelectionChangedEventArgs e)
    {
        _viewModel.SortOptionChangedCommand.Execute(e);

        ListItemWithAction.ScrollTo(0, position: ScrollToPosition.Start);
    }
}
