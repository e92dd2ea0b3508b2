/*
 * Builds the landscape main menu in code: a left column with the driver's avatar, name,
 * organisation, sign-out button and app carousel, and a right sidebar with about, support,
 * settings and close buttons. While the view model is busy, both columns hide and a centred
 * activity indicator shows instead.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Converters;
using ValroLio.Mobile.MainMenu.ViewModels;

namespace ValroLio.Mobile.MainMenu.Pages;

public partial class MenuPageLandscape : MenuContentPage
{
    /// <summary>
    /// Tablets get a 100-unit avatar clipped by a 50-radius ellipse centred at (50,50), and phones
    /// get 80 and 40, so the clip always forms a full circle.
    /// </summary>
    private void InitializeComponent()
    {
        menuPage = this;

        Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
        Shell.SetPresentationMode(this, PresentationMode.Modal);
        Shell.SetTabBarIsVisible(this, false);

        var isTablet = DeviceInfo.Idiom == DeviceIdiom.Tablet;
        var avatarSize = isTablet ? 100d : 80d;
        var avatarRadius = isTablet ? 50d : 40d;

        var rootGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions = { new RowDefinition(GridLength.Star) },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        rootGrid.SetDynamicResource(VisualElement.BackgroundProperty, "Accent");

        // Driver details and menu
        var menuStack = new StackLayout();
        Grid.SetRow(menuStack, 0);
        Grid.SetColumn(menuStack, 0);
        menuStack.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IMainMenuViewModel.IsBusy), converter: (IValueConverter)FindStaticResource("InvertedBoolConverter")));
        menuStack.SetDynamicResource(StackBase.SpacingProperty, "Standard");

        var avatarGrid = new Grid
        {
            Margin = (Thickness)FindStaticResource("StandardSpacingVertical"),
            RowDefinitions = { new RowDefinition(new GridLength(avatarSize)) },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(avatarSize)),
                new ColumnDefinition(GridLength.Star)
            }
        };

        var avatarImage = new Image
        {
            Margin = (Thickness)FindStaticResource("StandardSpacingTop"),
            HeightRequest = avatarSize,
            WidthRequest = avatarSize,
            Clip = new EllipseGeometry
            {
                Center = new Point(avatarRadius, avatarRadius),
                RadiusX = avatarRadius,
                RadiusY = avatarRadius
            }
        };
        Grid.SetColumn(avatarImage, 1);
        avatarImage.SetBinding(Image.SourceProperty, new Binding(nameof(IMainMenuViewModel.DriverImageUri), converter: new UserImageConverter(), converterParameter: "ic_driver_avatar"));
        avatarGrid.Children.Add(avatarImage);
        menuStack.Children.Add(avatarGrid);

        var detailsGrid = new Grid
        {
            Margin = (Thickness)FindStaticResource("StandardSpacingHorizontal"),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };

        var nameLabel = new Label
        {
            Margin = (Thickness)FindStaticResource("QuarterSpacingBottom"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.WordWrap,
            MaxLines = 3,
            Style = (Style)FindStaticResource("H4Bold")
        };
        Grid.SetRow(nameLabel, 0);
        nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(IMainMenuViewModel.Name)));
        nameLabel.SetDynamicResource(Label.TextColorProperty, "White");
        detailsGrid.Children.Add(nameLabel);

        var organisationLabel = new Label
        {
            Margin = new Thickness(0, -6, 0, 0),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.WordWrap,
            MaxLines = 3,
            Opacity = 0.7,
            Style = (Style)FindStaticResource("H5")
        };
        Grid.SetRow(organisationLabel, 1);
        organisationLabel.SetBinding(Label.TextProperty, new Binding(nameof(IMainMenuViewModel.OrganisationName)));
        organisationLabel.SetDynamicResource(Label.TextColorProperty, "White");
        detailsGrid.Children.Add(organisationLabel);
        menuStack.Children.Add(detailsGrid);

        var signOutButton = new FlatButton
        {
            Margin = (Thickness)FindStaticResource("HalfSpacingVertical"),
            Style = (Style)FindStaticResource("TransparentButton")
        };
        signOutButton.SetBinding(Button.CommandProperty, new Binding(nameof(IMainMenuViewModel.SignOutCommand)));
        signOutButton.SetBinding(Button.TextProperty, new Binding("SignOutText.Value", converter: (IValueConverter)FindStaticResource("languageConverter"), source: this));
        menuStack.Children.Add(signOutButton);

        var menuCarousel = new MenuCarousel
        {
            Margin = new Thickness(0),
            WidthRequest = -1
        };
        menuCarousel.SetBinding(MenuCarousel.AppNotInstalledCommandProperty, new Binding(nameof(IMainMenuViewModel.AppNotInstalledCommand)));
        menuCarousel.SetBinding(MenuCarousel.AppSchemeProperty, new Binding(nameof(IMainMenuViewModel.AppScheme)));
        menuCarousel.SetBinding(MenuCarousel.CurrentAppSelectedCommandProperty, new Binding(nameof(IMainMenuViewModel.CurrentAppSelectedCommand)));
        menuCarousel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IMainMenuViewModel.IsBusy), converter: (IValueConverter)FindStaticResource("InvertedBoolConverter")));
        menuCarousel.SetBinding(MenuCarousel.MenuItemsProperty, new Binding(nameof(IMainMenuViewModel.MenuList)));
        menuCarousel.SetBinding(MenuCarousel.MoreItemSelectedCommandProperty, new Binding(nameof(IMainMenuViewModel.MoreItemSelectedCommand)));
        Menu = menuCarousel;
        menuStack.Children.Add(menuCarousel);
        rootGrid.Children.Add(menuStack);

        // Side bar
        var sideGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(),
                new RowDefinition(),
                new RowDefinition()
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        Grid.SetColumn(sideGrid, 1);
        sideGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IMainMenuViewModel.IsBusy), converter: (IValueConverter)FindStaticResource("InvertedBoolConverter")));
        sideGrid.SetDynamicResource(Grid.RowSpacingProperty, "Standard");

        var separator = new BoxView
        {
            Margin = (Thickness)FindStaticResource("StandardSpacingRight"),
            Opacity = 0.2,
            VerticalOptions = LayoutOptions.FillAndExpand,
            WidthRequest = 1,
            Color = Colors.White
        };
        Grid.SetRowSpan(separator, 3);
        sideGrid.Children.Add(separator);

        var aboutButton = new IconButton
        {
            Margin = (Thickness)FindStaticResource("StandardSpacingHorizontal"),
            AutomationId = "AboutButton",
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(aboutButton, 0);
        Grid.SetColumn(aboutButton, 1);
        aboutButton.SetValue(IconButton.ButtonStyleProperty, FindStaticResource("IconButtonWhite"));
        aboutButton.SetValue(IconButton.IconProperty, FindStaticResource("InfoIcon"));
        aboutButton.SetBinding(IconButton.LabelTextProperty, new Binding("AboutText.Value", converter: (IValueConverter)FindStaticResource("languageConverter"), source: this));
        aboutButton.SetBinding(IconButton.OnClickCommandProperty, new Binding(nameof(IMainMenuViewModel.AboutCommand)));
        aboutButton.SetDynamicResource(IconButton.ColorProperty, "White");
        sideGrid.Children.Add(aboutButton);

        var supportButton = new IconButton
        {
            Margin = (Thickness)FindStaticResource("StandardSpacingHorizontal"),
            AutomationId = "SupportButton",
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(supportButton, 1);
        Grid.SetColumn(supportButton, 1);
        supportButton.SetValue(IconButton.ButtonStyleProperty, FindStaticResource("IconButtonWhite"));
        supportButton.SetValue(IconButton.IconProperty, FindStaticResource("QuestionIcon"));
        supportButton.SetBinding(IconButton.LabelTextProperty, new Binding("SupportText.Value", converter: (IValueConverter)FindStaticResource("languageConverter"), source: this));
        supportButton.SetBinding(IconButton.OnClickCommandProperty, new Binding(nameof(IMainMenuViewModel.SupportCommand)));
        supportButton.SetDynamicResource(IconButton.ColorProperty, "White");
        sideGrid.Children.Add(supportButton);

        var settingsButton = new IconButton
        {
            Margin = (Thickness)FindStaticResource("StandardSpacingHorizontal"),
            AutomationId = "SettingsButton",
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(settingsButton, 2);
        Grid.SetColumn(settingsButton, 1);
        settingsButton.SetValue(IconButton.ButtonStyleProperty, FindStaticResource("IconButtonWhite"));
        settingsButton.SetValue(IconButton.IconProperty, FindStaticResource("SettingsIcon"));
        settingsButton.SetBinding(IconButton.LabelTextProperty, new Binding("SettingsText.Value", converter: (IValueConverter)FindStaticResource("languageConverter"), source: this));
        settingsButton.SetBinding(IconButton.OnClickCommandProperty, new Binding(nameof(IMainMenuViewModel.SettingsCommand)));
        settingsButton.SetDynamicResource(IconButton.ColorProperty, "White");
        sideGrid.Children.Add(settingsButton);

        var closeButton = new FlatButton
        {
            Margin = new Thickness(16, 0, 32, 0),
            AutomationId = "CloseButton",
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRowSpan(closeButton, 3);
        Grid.SetColumn(closeButton, 2);
        closeButton.SetBinding(Button.CommandProperty, new Binding(nameof(IMainMenuViewModel.CloseCommand)));
        closeButton.SetDynamicResource(VisualElement.StyleProperty, "IconButtonClose");
        sideGrid.Children.Add(closeButton);
        rootGrid.Children.Add(sideGrid);

        // Busy indicator
        var busyIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRowSpan(busyIndicator, 2);
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IMainMenuViewModel.IsBusy)));
        busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IMainMenuViewModel.IsBusy)));
        busyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "White");
        rootGrid.Children.Add(busyIndicator);

        Content = rootGrid;
    }

    private object FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // Page resources win, and application resources are searched only when the page has no
        // entry.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        // A missing key throws instead of returning null, so a mistyped key fails while the page
        // is being built.
        throw new InvalidOperationException($"StaticResource not found for key {key}");
    }
}
