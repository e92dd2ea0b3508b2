/*
 * Shows a popup listing titled items that the user can tick one by one or all at once, and hands
 * back every item with its final selected state when Save is pressed, or null when the user backs
 * out. Tapping an item or running the select-all command changes the shared `_selectList`, then
 * recounts the selections. That recount refreshes the counter text and the select-all label. The
 * list height is capped by platform-specific sizing code so that it fits the display.
 */
using System.Windows.Input;
using ValroLio.Mobile.Controls.Popups.Base;
using ValroLio.Mobile.Controls.Popups.Models;

namespace ValroLio.Mobile.Controls;

public partial class MultipleSelectPopup : AwaitableResultPopup<ListOfPopupListItem>
{
    public MultipleSelectPopup(
        string title,
        IEnumerable<PopupListItem> items,
        string message = "",
        string acceptButtonText = "Save",
        string cancelButtonText = "Back",
        string selectAllText = "Select all",
        string deselectAllText = "Deselect all",
        TextAlignment headerAlignment = TextAlignment.Start,
        bool closeWhenBackgroundIsClicked = true) : base(message, title, acceptButtonText, cancelButtonText, headerAlignment, TextAlignment.Start, "", closeWhenBackgroundIsClicked)
    {
        InitializeComponent();
        _selectAllText = selectAllText;
        _deselectAllText = deselectAllText;
        _selectList = new List<PopupListViewItem>();
        var itemSource = new List<PopupListViewItem>();
        foreach (var item in items)
        {
            var newItem = new PopupListViewItem() { Title = item.Title, IsSelected = item.IsSelected, ExpandedIcon = item.IsSelected ? "\ue919" : "\ue970" };
            newItem.ItemTapped += NewItem_ItemTapped;
            itemSource.Add(newItem);
        }

        _selectList = new List<PopupListViewItem>(itemSource);
        ItemsListView.ItemsSource = _selectList;

        // On iOS the list height is set from the item count; for example, 5 items with a phone
        // value of 44 in the `IosListItemHeight` resource give a height of 220.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            var success = Application.Current.Resources.TryGetValue("IosListItemHeight", out var value);
            if (success)
            {
                var iosListItemHeight = (OnIdiom<double>)value;
                // The resource value is cast straight to `OnIdiom<double>`, so any other type
                // stored under that key throws here.
                ItemsListView.HeightRequest = DeviceInfo.Current.Idiom == DeviceIdiom.Tablet ? (_selectList.Count * iosListItemHeight.Tablet) : (_selectList.Count * iosListItemHeight.Phone);
            }
        }

        UpdateNumberOfEvents();
    }

    #region Public properties

    /// <summary>
    /// Raises a change notification by hand so that bindings to the counter refresh after each
    /// recount.
    /// </summary>
    public string NumberSelectedText
    {
        get => _numberSelectedText;
        set
        {
            _numberSelectedText = value;
            OnPropertyChanged(nameof(NumberSelectedText));
        }
    }

    /// <summary>
    /// The command is created on first access and then reused.
    /// </summary>
    public ICommand SelectAllCommand => _selectAllCommand ??= new Command(ExecuteSelectAllCommand);

    /// <summary>
    /// Bindable so that the label that toggles between the select-all and deselect-all text updates
    /// as the state changes.
    /// </summary>
    public static readonly BindableProperty SelectAllTextProperty =
        BindableProperty.Create(
            nameof(SelectAllText),
            typeof(string),
            typeof(MultipleSelectPopup),
            propertyChanged: null);

    public string SelectAllText
    {
        get => (string)GetValue(SelectAllTextProperty);
        set => SetValue(SelectAllTextProperty, value);
    }

    #endregion

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // On Android, the list height is capped at the display height in device-independent units
        // less 400; for example, 2400 px at density 3 gives 800 - 400 = 400.
        if (DeviceInfo.Platform == DevicePlatform.Android && DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - 400 < ItemsListView.Height)
        {
            ItemsListView.MaximumHeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - 400;
        }
    }

    protected override bool OnBackButtonPressed()
    {
        Close(null);
        // Returning true consumes the hardware back press after the popup closes with a null
        // result.
        return true;
    }

    private void NewItem_ItemTapped(object sender, string e)
    {
        if (sender is PopupListViewItem item)
        {
            item.IsSelected = !item.IsSelected;
            UpdateSelectedList(item);
        }
        UpdateNumberOfEvents();
    }

    /// <summary>
    /// Finds the first entry with the same title, so with duplicate titles only that first entry
    /// takes the new state and icon.
    /// </summary>
    private void UpdateSelectedList(PopupListViewItem item)
    {
        var selectedList = _selectList.FirstOrDefault(m => m.Title == item.Title);
        if (selectedList != null)
        {
            var position = _selectList.IndexOf(selectedList);
            selectedList.IsSelected = item.IsSelected;
            selectedList.ExpandedIcon = item.IsSelected ? "\ue919" : "\ue970";
            _selectList[position] = selectedList;
        }
    }

    /// <summary>
    /// Zero selections give an empty counter rather than "0". When every item is selected, the flag
    /// is set, which also happens for an empty list because 0 equals 0.
    /// </summary>
    private void UpdateNumberOfEvents()
    {
        var totalSelected = _selectList.Where(x => x.IsSelected).Count();
        NumberSelectedText = totalSelected > 0 ? $"{totalSelected}" : string.Empty;

        if (totalSelected == _selectList.Count)
            _allSelected = true;

        UpdateSelectAllText();
    }

    private void UpdateSelectAllText() => SelectAllText = _allSelected ? _deselectAllText : _selectAllText;

    /// <summary>
    /// Flips the flag, then brings every item whose state differs into line with it, so a single
    /// call selects all items or clears all of them.
    /// </summary>
    private void ExecuteSelectAllCommand(object obj)
    {
        _allSelected = !_allSelected;

        List<PopupListViewItem> modifiedList = new List<PopupListViewItem>();
        modifiedList.AddRange(_selectList);

        foreach (var item in modifiedList)
        {
            if (item.IsSelected != _allSelected)
            {
                item.IsSelected = _allSelected;
                UpdateSelectedList(item);
            }
        }

        UpdateNumberOfEvents();
    }

    private void Back_Button_Clicked(object sender, EventArgs e)
    {
        Close(null);
    }

    /// <summary>
    /// Builds new result items holding only the title and the selected state, in list order.
    /// </summary>
    private void Save_Button_Clicked(object sender, EventArgs e)
    {
        var result = new ListOfPopupListItem();
        foreach (var item in _selectList)
        {
            result.Add(new PopupListItem
            {
                Title = item.Title,
                IsSelected = item.IsSelected
            });
        }

        Close(result);
    }

    #region Private fields

    private List<PopupListViewItem> _selectList;
    private ICommand _selectAllCommand;
    private bool _allSelected;
    private string _numberSelectedText;
    private string _selectAllText;
    private string _deselectAllText;

    #endregion

    private void ItemsListView_SizeChanged(object sender, EventArgs e)
    {
        // Caps the iOS list height with the same display height less 400 rule that the Android
        // size handler uses.
        if (DeviceInfo.Platform == DevicePlatform.iOS && DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - 400 < ItemsListView.Height)
        {
            ItemsListView.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - 400;
        }
    }
}
