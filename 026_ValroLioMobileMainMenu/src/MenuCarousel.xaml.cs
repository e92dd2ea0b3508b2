/*
 * Shows menu items as a swipeable carousel of pages, each page a grid of buttons. Replacing
 * MenuItems, or a size change on non-phone devices, calls RebuildCarouselView, which slices the
 * items into pages of Rows times Columns and installs a template that turns each page into a grid
 * through RebuildMenuGrid. Rows and Columns come from SetGridDimensions and must be set before a
 * rebuild does anything. Button events are passed on to the matching bindable commands, so the
 * host reacts through bindings.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls.Shapes;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.MainMenu.Extensions;
using ValroLio.Mobile.MainMenu.ViewModels;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ValroLio.Mobile.MainMenu;

public partial class MenuCarousel : ContentView
{

    #region Properties

    public static readonly BindableProperty AppNotInstalledCommandProperty = BindableProperty.Create(nameof(AppNotInstalledCommand), typeof(ICommand),
        typeof(MenuCarousel), null);

    public static readonly BindableProperty AppSchemeProperty = BindableProperty.Create(nameof(AppScheme), typeof(string), typeof(MenuCarousel),
        null);

    public static readonly BindableProperty MoreItemSelectedCommandProperty = BindableProperty.Create(nameof(MoreItemSelectedCommand), typeof(ICommand),
        typeof(MenuCarousel), null);

    public static readonly BindableProperty CurrentAppSelectedCommandProperty = BindableProperty.Create(nameof(CurrentAppSelectedCommand), typeof(ICommand),
    typeof(MenuCarousel), null);

    /// <summary>
    /// Only replacing the whole collection calls OnItemsSourceChanged; nothing here listens for
    /// items added to or removed from the existing collection.
    /// </summary>
    public static BindableProperty MenuItemsProperty = BindableProperty.Create(
            nameof(MenuItems),
            typeof(ObservableCollection<MobileAppMenuItemDto>),
            typeof(MenuCarousel),
            defaultValue: new ObservableCollection<MobileAppMenuItemDto>(),
            propertyChanged: OnItemsSourceChanged);

    public ObservableCollection<MobileAppMenuItemDto> MenuItems
    {
        get => (ObservableCollection<MobileAppMenuItemDto>)GetValue(MenuItemsProperty);
        set => SetValue(MenuItemsProperty, value);
    }

    public ICommand AppNotInstalledCommand
    {
        get => (ICommand)GetValue(AppNotInstalledCommandProperty);
        set => SetValue(AppNotInstalledCommandProperty, value);
    }

    public ICommand MoreItemSelectedCommand
    {
        get => (ICommand)GetValue(MoreItemSelectedCommandProperty);
        set => SetValue(MoreItemSelectedCommandProperty, value);
    }

    public ICommand CurrentAppSelectedCommand
    {
        get => (ICommand)GetValue(CurrentAppSelectedCommandProperty);
        set => SetValue(CurrentAppSelectedCommandProperty, value);
    }

    public string AppScheme
    {
        get => (string)GetValue(AppSchemeProperty);
        set => SetValue(AppSchemeProperty, value);
    }

    /// <summary>
    /// Read when pages are sliced and again when each page view is bound, so the template uses the
    /// values current at binding time.
    /// </summary>
    public int Rows { get; set; }
    public int Columns { get; set; }
    #endregion

    public MenuCarousel()
    {
        InitializeComponent();
        // Rows and Columns stay 0 until this runs, and RebuildCarouselView returns early while
        // either is 0.
        SetGridDimensions();
    }

    /// <summary>
    /// Recomputes the grid size. It does not rebuild the pages itself.
    /// </summary>
    public void OnAppearing()
    {
        SetGridDimensions();
    }

    public void RebuildCarouselView()
    {
        if (MenuItems is null || !MenuItems.Any())
        {
            return;
        }

        // Without this, itemsPerMenuPage would be 0 and the decimal division below would throw.
        if (Rows == 0 || Columns == 0)
        {
            return;
        }

        var menuPages = new List<List<MobileAppMenuItemDto>> { };
        var itemsPerMenuPage = Rows * Columns;
        // Example: 7 items on a 3 by 2 grid give 6 per page and ceiling(7/6) = 2 pages, the second
        // holding only the seventh item.
        var menuTotalPages = Math.Ceiling((decimal)MenuItems.Count() / itemsPerMenuPage);

        for (var page = 0; page < menuTotalPages; page++)
        {
            // Page n starts at index n times itemsPerMenuPage, so only the last page can be short.
            var pageItems = MenuItems
                .Skip(page * itemsPerMenuPage)
                .Take(itemsPerMenuPage)
                .ToList();

            menuPages.Add(pageItems);
        }

        // ItemsSource is replaced on every build, so the carousel always shows the current pages.
        MenuCarouselView.ItemsSource = menuPages;

        // The template renders the page given as each item view's binding context, so created or
        // recycled views always show the page the carousel assigns to them.
        MenuCarouselView.ItemTemplate = new DataTemplate(() =>
        {
            var pageView = new ContentView();
            // The grid is built when the carousel binds a page to the view, and it reads Columns
            // and Rows at that moment, not when the template was created.
            pageView.BindingContextChanged += (s, e) =>
            {
                if (pageView.BindingContext is List<MobileAppMenuItemDto> pageItems)
                {
                    pageView.Content = RebuildMenuGrid(Columns, Rows, pageItems);
                }
            };
            return pageView;
        });
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // On phones the grid is rebuilt only when MenuItems is replaced; other idioms rebuild on
        // every size allocation.
        if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
        {
            return;
        }

        RebuildCarouselView();
    }

    #region Build Markup

    private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var menuCarousel = (MenuCarousel)bindable;
        menuCarousel.RebuildCarouselView();
    }

    /// <summary>
    /// Columns share the width equally as star sizes; the caller adds rows as items need them.
    /// </summary>
    private static Grid CreateMenuGrid(int columnCount)
    {
        var grid = new Grid();

        for (var el = 0; el < columnCount; el++)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        }

        return grid;
    }

    private Grid RebuildMenuGrid(int columnCount, int rowCount, IEnumerable<MobileAppMenuItemDto> menuItems)
    {
        var menuGrid = CreateMenuGrid(columnCount);

        int columnIndex = 0;
        int rowIndex = 0;

        // columnIndex and rowIndex are shared by these local functions and advance left to right,
        // then top to bottom: with 3 columns, items 0 to 2 fill row 0 and item 3 starts row 1.
        bool IsNewRow() => columnIndex == 0;
        bool IsEndOfRow() => columnIndex == columnCount - 1;
        void ResetColumnAndIncrementRow()
        {
            columnIndex = 0;
            rowIndex++;
        }
        void PadEmptyPageRows()
        {
            // Adds rowCount minus rowIndex minus 1 empty auto rows; for example 2 items on a 3 by
            // 2 page leave rowIndex at 0 and add one row, giving 2 rows.
            for (var row = 1; row < rowCount - rowIndex; row++)
            {
                menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            }
        }

        foreach (var item in menuItems)
        {
            if (IsNewRow())
            {
                menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            }

            var button = new MenuAppButton
            {
                Icon = item.Icon,
                LabelText = item.DisplayName,
                Scheme = item.Scheme,
                CurrentAppScheme = AppScheme
            };
            button.AppNotInstalled += Menu_AppNotInstalled;
            button.MoreItemSelected += Menu_MoreItemSelected;
            button.CurrentAppSelected += Menu_CurrentAppSelected;

            button.Margin = new Thickness(0, 5);

            menuGrid.Add(button, columnIndex, rowIndex);

            if (IsEndOfRow())
            {
                ResetColumnAndIncrementRow();
            }
            else { columnIndex++; }
        }

        PadEmptyPageRows();

        return menuGrid;
    }

    private void SetGridDimensions()
    {
        // Phones get 2 rows when the main display height is at most 2000, otherwise 3; a tablet is
        // 4 by 4, and any other idiom is sized like a phone with 3 columns.
        int PhoneRows() => DeviceDisplay.MainDisplayInfo.Height <= 2000 ? 2 : 3;

        Rows = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 4 : PhoneRows();
        Columns = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 4 : 3;
    }
    #endregion

    #region Event handlers

    private void Menu_AppNotInstalled(object sender, EventArgs e)
    {
        // Execute is called with null and skipped when no command is bound; CanExecute is not
        // checked.
        AppNotInstalledCommand?.Execute(null);
    }

    private void Menu_MoreItemSelected(object sender, EventArgs e)
    {
        MoreItemSelectedCommand?.Execute(null);
    }
    private void Menu_CurrentAppSelected(object sender, EventArgs e)
    {
        CurrentAppSelectedCommand?.Execute(null);
    }
    #endregion
}
