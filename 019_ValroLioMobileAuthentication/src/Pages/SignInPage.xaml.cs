using ValroLio.Mobile.Authentication.ViewModels;
using ValroLio.Mobile.Core.Pages;

namespace ValroLio.Mobile.Authentication.Pages;

/// <summary>
/// Sign in page
/// </summary>
public partial class SignInPage: ContentPageBase
{
    /// <summary>
    /// View model instance
    /// </summary>
    private readonly SignInViewModel _viewModel;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="SignInPage"/> class
    /// </summary>
    /// <param name="viewModel">View model</param>
    public SignInPage(SignInViewModel viewModel)
    {
        // The view model is bound before InitializeComponent so the compiled bindings resolve
        // against it when the XAML is built, and the field is kept so navigation handlers can
        // reach it.
        BindingContext = _viewModel = viewModel;
        InitializeComponent();
    }

    /// <summary>
    /// Back button pressed handler
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        // Back on this page exits the app rather than returning to an earlier page.
        Application.Current!.Quit();
        return base.OnBackButtonPressed();
    }

    /// <summary>
    /// Notifies the view model that sign in has completed when navigating away
    /// </summary>
    /// <param name="args">Event argument</param>
    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        // Runs on any navigation away from this page, so leaving it counts as completed sign-in.
        _viewModel.OnSignedIn();
        base.OnNavigatedFrom(args);
    }
}
