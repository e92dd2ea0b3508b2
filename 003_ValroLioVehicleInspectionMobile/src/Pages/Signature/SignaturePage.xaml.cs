using CommunityToolkit.Maui.Core;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.ViewModels.Signature;

namespace ValroLio.VehicleInspection.Mobile.Pages.Signature;

/// <summary>
/// Page on which the user draws a signature, with options to clear it, go back or submit it.
/// </summary>

public partial class SignaturePage : ContentPageBase
{
    private readonly SignatureViewModel _viewmodel;

    public SignaturePage(SignatureViewModel viewmodel)
    {
        // The binding context is set before InitializeComponent so the XAML bindings to
        // SignatureLines and the commands resolve against this view model as the page is built.
        BindingContext = _viewmodel = viewmodel;

        InitializeComponent();
    }

    private void DrawingView_DrawingLineCompleted(object? sender, DrawingLineCompletedEventArgs e)
    {
        // Submit's CanExecute is re-evaluated only here, after each finished stroke.
        _viewmodel.NotifyCanExecuteSubmit();
    }
}
