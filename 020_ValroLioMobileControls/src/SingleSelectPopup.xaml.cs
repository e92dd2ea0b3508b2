/*
 * Shows a list of strings as tappable rows and closes with the chosen string, or with null when
 * the cancel button is pressed. The constructor wraps each string in a PopupListViewItem, marks
 * the one equal to selectedItem, and hooks each row's ItemTapped to a handler that passes the
 * tapped value to Close. On iOS the list height comes from a per-idiom row height resource, and on
 * both platforms the list is capped relative to screen height as layout happens. IsReady starts
 * false and is set true about 200 ms after construction by a task that is not awaited.
 */
using ValroLio.Mobile.Controls.Popups.Base;
using ValroLio.Mobile.Controls.Popups.Models;
using System.Collections.ObjectModel;

namespace ValroLio.Mobile.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SingleSelectPopup : AwaitableResultPopup<string>
{
    /// <summary>
    /// Defaults to false and flows one way; EnableSelection sets it once, after construction.
    /// </summary>
    public static readonly BindableProperty IsReadyProperty = BindableProperty.Create(nameof(IsReady),
                                                                                       typeof(bool),
                                                                                       typeof(SingleSelectPopup),
                                                                                       false, BindingMode.OneWay);
    public SingleSelectPopup(string title,
                            string subHeader,
                            IEnumerable<string> items,
                            string selectedItem = null,
                            string cancelButtonText = "Cancel",
                            Microsoft.Maui.TextAlignment headerAlignment = default,
                            bool closeWhenBackgroundIsClicked = true)
        : base(null, title, null, cancelButtonText, headerAlignment, default, subHeader, closeWhenBackgroundIsClicked)
    {
        InitializeComponent();
        var popupItems = new ObservableCollection<PopupListViewItem>();

        foreach (var item in items)
        {
            var cell = new PopupListViewItem
            {
                Title = item,
                IsSelected = item == selectedItem
            };
            cell.ItemTapped += SingleSelectCell_ItemTapped;
            popupItems.Add(cell);
        }
        ItemsListView.ItemsSource = popupItems;

        {
            if (DeviceInfo.Platform == DevicePlatform.iOS
                && Application.Current.Resources.TryGetValue("IosListItemHeight", out var iosHeight))
            {
                // The resource is cast without a type check, so it must hold an OnIdiom<double>;
                // e.g. 5 rows with a phone value of 44 request 220.
                var height = (OnIdiom<double>)iosHeight;

                ItemsListView.HeightRequest = DeviceInfo.Current.Idiom == DeviceIdiom.Tablet ? popupItems.Count * height.Tablet : popupItems.Count * height.Phone;
            }
            // The task is discarded, so the constructor returns before the 200 ms delay ends.
            _ = EnableSelection();
        }
    }

    public bool IsReady
    {
        get { return (bool)GetValue(IsReadyProperty); }
        set { SetValue(IsReadyProperty, value); }
    }

    protected override bool OnBackButtonPressed()
    {
        Close();
        // Returning true marks the back press as handled, so it does not go past the popup.
        return true;
    }

    protected override bool OnBackgroundClicked()
    {
        if (CloseWhenBackgroundIsClicked)
        {
            Close();
        }

        return base.OnBackgroundClicked();
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            // Pixels divided by density gives device-independent units; e.g. 2400 / 3 = 800, and
            // subtracting 400 caps the list at 400.
            var maxListViewHeight = (DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density) - 400;

            if (ItemsListView.Height > maxListViewHeight)
            {
                // Android limits growth through MaximumHeightRequest, while the iOS path in
                // ItemsListView_SizeChanged overwrites HeightRequest.
                ItemsListView.MaximumHeightRequest = maxListViewHeight;
            }
        }
    }

    void No_Button_Clicked(object sender, EventArgs e)
    {
        Close(null);
    }

    /// <summary>
    /// Each row raises this with its string, which is passed to Close as the popup's result.
    /// </summary>
    void SingleSelectCell_ItemTapped(object sender, string e)
    {
        Close(e);
    }

    void ItemsListView_SizeChanged(object sender, EventArgs e)
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            var maxListViewHeight = (DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density) - 400;

            if (ItemsListView.Height > maxListViewHeight)
            {
                ItemsListView.HeightRequest = maxListViewHeight;
            }
        }
    }

    private async Task EnableSelection()
    {
        await Task.Delay(200);
        IsReady = true;
    }
}
