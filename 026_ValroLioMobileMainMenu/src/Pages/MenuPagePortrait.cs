/*
 * Builds the portrait menu page in code: it shows the page modally in Shell with no flyout or tab
 * bar, then lays out a driver header with the app carousel above a footer of About, Support,
 * Settings and close buttons. Header, carousel and footer hide while IsBusy is true, and a centred
 * spinner shows instead.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Converters;

namespace ValroLio.Mobile.MainMenu.Pages;

public partial class MenuPagePortrait : MenuContentPage
{
    /// <summary>
    /// The avatar is 100 on tablets and 80 on phones, and its radius is half that, so the ellipse
    /// centred at (40, 40) fills an 80 image exactly.
    /// </summary>
    [MemberNotNull(nameof(menuPage))]
    [MemberNotNull(nameof(Menu))]
    private void InitializeComponent()
    {
        var isTablet = DeviceInfo.Idiom == DeviceIdiom.Tablet;
        var avatarSize = isTablet ? 100d : 80d;
        var avatarRadius = isTablet ? 50d : 40d;

        var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("menuPage", this);
        if (StyleId == null)
        {
            StyleId = "menuPage";
        }

        var menuCarousel = new MenuCarousel();
        nameScope.RegisterName("Menu", menuCarousel);
        if (menuCarousel.StyleId == null)
        {
            menuCarousel.StyleId = "Menu";
        }

        menuPage = this;
        Menu = menuCarousel;

        SetValue(Shell.FlyoutBehaviorProperty, FlyoutBehavior.Disabled);
        SetValue(Shell.PresentationModeProperty, PresentationMode.Modal);
        SetValue(Shell.TabBarIsVisibleProperty, false);

        var rootGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        rootGrid.SetDynamicResource(VisualElement.BackgroundProperty, "Accent");
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        // Driver details, sign out and the app carousel
        var headerStack = new StackLayout();
        headerStack.SetValue(Grid.RowProperty, 0);
        headerStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: (IValueConverter)GetStaticResource("InvertedBoolConverter")));
        headerStack.SetDynamicResource(StackBase.SpacingProperty, "Standard");

        var avatarGrid = new Grid
        {
            Margin = (Thickness)GetStaticResource("StandardSpacingVertical")
        };
        avatarGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(avatarSize) });
        avatarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        avatarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(avatarSize) });
        avatarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        var avatarImage = new Image
        {
            Margin = (Thickness)GetStaticResource("StandardSpacingTop"),
            HeightRequest = avatarSize,
            WidthRequest = avatarSize,
            Clip = new EllipseGeometry
            {
                Center = new Point(avatarRadius, avatarRadius),
                RadiusX = avatarRadius,
                RadiusY = avatarRadius
            }
        };
        avatarImage.SetValue(Grid.ColumnProperty, 1);
        avatarImage.SetBinding(Image.SourceProperty, new Binding("DriverImageUri", converter: new UserImageConverter(), converterParameter: "ic_driver_avatar"));
        avatarGrid.Children.Add(avatarImage);
        headerStack.Children.Add(avatarGrid);

        var nameGrid = new Grid
        {
            Margin = (Thickness)GetStaticResource("StandardSpacingHorizontal")
        };
        nameGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        nameGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        var nameLabel = new Label
        {
            Margin = (Thickness)GetStaticResource("QuarterSpacingBottom"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.WordWrap,
            MaxLines = 3,
            Style = (Style)GetStaticResource("H4Bold")
        };
        nameLabel.SetValue(Grid.RowProperty, 0);
        nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
        nameLabel.SetDynamicResource(Label.TextColorProperty, "White");
        nameGrid.Children.Add(nameLabel);

        var organisationLabel = new Label
        {
            Margin = new Thickness(0, -6, 0, 0),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.WordWrap,
            MaxLines = 3,
            Opacity = 0.7,
            Style = (Style)GetStaticResource("H5")
        };
        organisationLabel.SetValue(Grid.RowProperty, 1);
        organisationLabel.SetBinding(Label.TextProperty, new Binding("OrganisationName"));
        organisationLabel.SetDynamicResource(Label.TextColorProperty, "White");
        nameGrid.Children.Add(organisationLabel);
        headerStack.Children.Add(nameGrid);

        var signOutButton = new FlatButton
        {
            Margin = (Thickness)GetStaticResource("HalfSpacingVertical")
        };
        signOutButton.SetBinding(Button.CommandProperty, new Binding("SignOutCommand"));
        signOutButton.SetValue(VisualElement.StyleProperty, GetStaticResource("TransparentButton"));
        signOutButton.SetBinding(Button.TextProperty, new Binding("SignOutText.Value", converter: (IValueConverter)GetStaticResource("languageConverter"), source: this));
        headerStack.Children.Add(signOutButton);

        menuCarousel.Margin = isTablet ? new Thickness(8, 0) : new Thickness(0);
        menuCarousel.SetBinding(MenuCarousel.AppNotInstalledCommandProperty, new Binding("AppNotInstalledCommand"));
        menuCarousel.SetBinding(MenuCarousel.AppSchemeProperty, new Binding("AppScheme"));
        menuCarousel.SetBinding(MenuCarousel.CurrentAppSelectedCommandProperty, new Binding("CurrentAppSelectedCommand"));
        menuCarousel.WidthRequest = -1d;
        menuCarousel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: (IValueConverter)GetStaticResource("InvertedBoolConverter")));
        menuCarousel.SetBinding(MenuCarousel.MenuItemsProperty, new Binding("MenuList"));
        menuCarousel.SetBinding(MenuCarousel.MoreItemSelectedCommandProperty, new Binding("MoreItemSelectedCommand"));
        headerStack.Children.Add(menuCarousel);
        rootGrid.Children.Add(headerStack);

        // About, support, settings and close
        var footerGrid = new Grid();
        footerGrid.SetValue(Grid.RowProperty, 1);
        footerGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: (IValueConverter)GetStaticResource("InvertedBoolConverter")));
        footerGrid.SetDynamicResource(Grid.RowSpacingProperty, "Standard");
        footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        footerGrid.ColumnDefinitions.Add(new ColumnDefinition());
        footerGrid.ColumnDefinitions.Add(new ColumnDefinition());
        footerGrid.ColumnDefinitions.Add(new ColumnDefinition());

        var separator = new BoxView
        {
            HeightRequest = 1d,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Opacity = 0.2,
            Color = Colors.White
        };
        separator.SetValue(Grid.ColumnSpanProperty, 3);
        footerGrid.Children.Add(separator);

        footerGrid.Children.Add(CreateFooterButton(0, "AboutButton", "InfoIcon", "AboutText.Value", "AboutCommand"));
        footerGrid.Children.Add(CreateFooterButton(1, "SupportButton", "QuestionIcon", "SupportText.Value", "SupportCommand"));
        footerGrid.Children.Add(CreateFooterButton(2, "SettingsButton", "SettingsIcon", "SettingsText.Value", "SettingsCommand"));

        var closeButton = new FlatButton
        {
            Margin = (Thickness)GetStaticResource("DoubleSpacingBottom"),
            AutomationId = "CloseButton",
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        closeButton.SetValue(Grid.RowProperty, 2);
        closeButton.SetValue(Grid.ColumnSpanProperty, 3);
        closeButton.SetBinding(Button.CommandProperty, new Binding("CloseCommand"));
        closeButton.SetDynamicResource(VisualElement.StyleProperty, "IconButtonClose");
        footerGrid.Children.Add(closeButton);
        rootGrid.Children.Add(footerGrid);

        var busyIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        busyIndicator.SetValue(Grid.RowSpanProperty, 3);
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
        busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
        busyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "White");
        rootGrid.Children.Add(busyIndicator);

        SetValue(ContentPage.ContentProperty, rootGrid);
    }

    private IconButton CreateFooterButton(int column, string automationId, string iconKey, string labelTextPath, string commandPath)
    {
        var button = new IconButton
        {
            AutomationId = automationId
        };
        // Row 1 puts the buttons between the separator in row 0 and the close button in row 2.
        button.SetValue(Grid.RowProperty, 1);
        button.SetValue(Grid.ColumnProperty, column);
        button.SetValue(IconButton.ButtonStyleProperty, GetStaticResource("IconButtonWhite"));
        button.SetValue(IconButton.IconProperty, GetStaticResource(iconKey));
        // The label text binds to the page itself, not to the binding context, and is passed
        // through the language converter.
        button.SetBinding(IconButton.LabelTextProperty, new Binding(labelTextPath, converter: (IValueConverter)GetStaticResource("languageConverter"), source: this));
        button.SetBinding(IconButton.OnClickCommandProperty, new Binding(commandPath));
        button.SetDynamicResource(IconButton.ColorProperty, "White");
        return button;
    }

    private object GetStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // If the page lacks the key, the application resources are searched; a key missing from
        // both throws.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }
}
