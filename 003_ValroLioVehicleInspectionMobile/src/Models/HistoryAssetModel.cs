/*
 * Observable view model for one asset in a history list, holding its display item, its selection
 * and history-visibility flags, and its inspection history groups. The CommunityToolkit generator
 * turns each [ObservableProperty] field into a public property that raises PropertyChanged, so
 * bound views update when these values change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ValroLio.Mobile.Controls.ListItems.Models;
using System.Collections.ObjectModel;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public partial class HistoryAssetModel : ObservableObject
    {
        [ObservableProperty] private bool _isSelected;
        [ObservableProperty] private bool _hasNoHistory;
        [ObservableProperty] private bool _hasMoreHistory;
        [ObservableProperty] private bool _showAllHistory;

        [ObservableProperty]
        private ImageListItemModel _imageListItem;

        [ObservableProperty]
        private ObservableCollection<GroupedInspectionHistory> _groupedInspectionHistories;

        public HistoryAssetModel(ImageListItemModel imageListItem)
        {
            IsSelected = false;
            ImageListItem = imageListItem;
            // This assigns the backing field directly, so no change notification is raised; the
            // collection starts empty rather than null.
            _groupedInspectionHistories = new ObservableCollection<GroupedInspectionHistory>();
        }
    }
}
