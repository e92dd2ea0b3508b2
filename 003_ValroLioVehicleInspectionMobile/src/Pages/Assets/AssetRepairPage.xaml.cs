using System.Diagnostics.CodeAnalysis;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;
using ValroLio.Mobile.Core.Pages;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

/// <summary>
/// Page for reviewing asset repairs and proceeding to inspections
/// This page shows the open issues of the selected asset
/// </summary>
public partial class AssetRepairPage : ContentPageBase
{
  /// <summary>
  /// Constructor for AssetRepairPage
  /// </summary>
  /// <param name="viewModel">AssetRepairViewModel instance</param>
  public AssetRepairPage(AssetRepairViewModel viewModel)
  {
    // Set before InitializeComponent so the compiled bindings resolve against the view model when
    // the XAML is loaded, not against a null context.
    BindingContext = viewModel;

    InitializeComponent();
  }
}
