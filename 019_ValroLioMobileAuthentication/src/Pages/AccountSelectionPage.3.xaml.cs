/*
 * Presents the account and organization selection screen, bound to AccountSelectionViewModel. The
 * constructor loads the XAML, registers named controls in the base page's CurrentForm, then calls
 * ApplyBindings. ApplyBindings binds the XAML controls and creates a header label, an organization
 * picker and a busy indicator in code. It appends these three to main_container only when that
 * element is a Layout.
 */
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Authentication.ViewModels;
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Languaging;
using ValroLio.Reactive.Abstractions;

using Microsoft.Identity.Client;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Extensions.Logging;
using ValroLio.Logging.Api.Shared;

namespace ValroLio.Mobile.Authentication.Pages;


public partial class AccountSelectionPage : ContentPageBase {
    public AccountSelectionPage ( AccountSelectionViewModel viewModel, ILoggerFactory loggerFactory ): base ( viewModel, loggerFactory.CreateLogger<AccountSelectionPage>() ) {
        // Must run first, because the XAML-generated control fields stay unset until
        // InitializeComponent creates them.
        InitializeComponent ();
        CurrentForm.Add ( "AppTitle_Label", AppTitle_Label );
        CurrentForm.Add ( "AppName_Label", AppName_Label ); CurrentForm.Add ( "LoadingMessage_Label", LoadingMessage_Label ); CurrentForm.Add ( "LoginFailed_Label", LoginFailed_Label ); CurrentForm.Add ( "DriverOrganizationFailed_Label", DriverOrganizationFailed_Label ); CurrentForm.Add ( "SignOutButtonText", SignOutButtonText ); CurrentForm.Add ( "SignOutButton", SignOutButton ); CurrentForm.Add ( "main_container", main_container );
        // Runs after the registrations so every XAML control it binds already exists.
        ApplyBindings ();
    }

    private void ApplyBindings () {
        var orgChoiceHeader = new Label ();
        orgChoiceHeader.SetBinding ( VisualElement.IsVisibleProperty, nameof ( AccountSelectionViewModel.ShowOrgChoice ) );
        orgChoiceHeader.SetBinding ( Label.TextProperty, nameof ( AccountSelectionViewModel.HeaderText ) );

        var orgPicker = new Picker ();
        orgPicker.SetBinding ( Picker.ItemsSourceProperty, nameof ( AccountSelectionViewModel.OrgSelections ) );
        // TwoWay lets a pick made by the user write back to SelectedOrg, not just display it.
        orgPicker.SetBinding ( Picker.SelectedItemProperty, nameof ( AccountSelectionViewModel.SelectedOrg ), BindingMode.TwoWay );
        orgPicker.SetBinding ( VisualElement.IsVisibleProperty, nameof ( AccountSelectionViewModel.ShowOrgChoice ) );

        AppName_Label.SetBinding ( Label.TextProperty, nameof ( AccountSelectionViewModel.AppName ) );
        LoadingMessage_Label.SetBinding ( Label.TextProperty, nameof ( AccountSelectionViewModel.LoadingMessage ) );

        SignOutButton.SetBinding ( Button.CommandProperty, nameof ( AccountSelectionViewModel.SignOutCommand ) );
        SignOutButton.SetBinding ( VisualElement.IsVisibleProperty, nameof ( AccountSelectionViewModel.ShowSignout ) );

        var busyIndicator = new ActivityIndicator ();
        busyIndicator.SetBinding ( ActivityIndicator.IsRunningProperty, nameof ( AccountSelectionViewModel.IsBusy ) );
        // IsBusy drives both spinning and visibility, so the indicator is hidden whenever it is
        // idle.
        busyIndicator.SetBinding ( VisualElement.IsVisibleProperty, nameof ( AccountSelectionViewModel.IsBusy ) );

        object container = main_container;
        // If main_container is not a Layout, the three code-built controls are never shown,
        // although their bindings remain set.
        if ( container is Layout layout ) {
            // Add order sets display order after the existing children: header, picker, then
            // indicator.
            layout.Add ( orgChoiceHeader );
            layout.Add ( orgPicker );
            layout.Add ( busyIndicator );
        }
    }
}
