/*
 * Wires the trailer selection page's controls to its view model when the page is built: filter box
 * commands and search state, refresh, list source and paging, the back and save buttons, and the
 * busy indicators. Each value is read once here.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Core;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets
{
    public partial class TrailerSelectPage: ContentPageBase
    {
        public TrailerSelectPage()
        {
            // Must run first, because it creates the named controls assigned below.
            this.InitializeComponent();
            FilterAssetsBox.OpenFilterCommand = ViewModel?.OpenFilterBoxCommand;
            FilterAssetsBox.AddAssetCommand = ViewModel?.AddTrailerCommand;
            FilterAssetsBox.QrCodeCommand = ViewModel?.StartScanQrCommand;
            // With no view model, the fallbacks hide the filter box, clear the search, leave back
            // enabled and disable save.
            FilterAssetsBox.IsVisible = ViewModel?.FilterBoxVisible ?? false;
            FilterAssetsBox.CloseFilterCommand = ViewModel?.CloseFilterBoxCommand;
            FilterAssetsBox.SearchString = ViewModel?.FilterString ?? string.Empty;
            FilterAssetsBox.SortOptions = ViewModel?.AssetSortOptions;
            FilterAssetsBox.SelectedSortOption = ViewModel?.SelectedAssetSortOption;
            RefreshButton.Command = ViewModel?.RefreshAssetListCommand;
            // Refresh is disabled while a refresh is in progress.
            RefreshButton.CanExecute = !(ViewModel?.IsRefreshing ?? false);
            ItemList.ItemsSource = ViewModel?.AssetDisplayList;
            ItemList.LoadMoreCommand = ViewModel?.LoadMoreAssetsCommand;
            BackButton.Command = ViewModel?.ClosePageCommand;
            BackButton.CanExecute = ViewModel?.CanClose ?? true;
            SaveButton.Command = ViewModel?.SavePageCommand;
            SaveButton.CanExecute = ViewModel?.CanSave ?? false;
            LoadingLine.IsVisible = ViewModel?.IsBusy ?? false;
            // Only the enabled state is set here; this constructor gives the button no command.
            DataErrorButton.CanExecute = !(ViewModel?.IsBusy ?? false);
        }
    }
}
