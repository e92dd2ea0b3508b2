using System.Windows.Input;
using ValroLio.Mobile.Controls.ListItems.Models;

namespace ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;

/// <summary>
/// A selected trailer on the dashboard; both commands take this model as parameter.
/// </summary>
public class TrailerCardWithRemoveModel
{
    public long AssetId { get; set; }

    public bool IsLocallyCreated { get; set; }

    public ImageListItemModel SelectedAsset { get; set; }

    public ICommand RemoveAssetCommand { get; set; }

    public ICommand StartTrailerCheckCommand { get; set; }
}
