/*
 * Shows a selection card whose header, description and icon switch between vehicle and trailer
 * wording, depending on IsAsset. The constructor fills these texts right after
 * InitializeComponent. Every later change to IsAsset runs the same SetAssetOrTrailer path through
 * the static property-changed callback. The three display properties are backed by plain fields
 * and raise OnPropertyChanged so bindings refresh. AddCommand is only stored and read through its
 * bindable property.
 */
using ValroLio.VehicleInspection.Mobile.Extensions;
using Microsoft.Maui.Controls;
using MvvmHelpers.Commands;
using MvvmHelpers.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Controls;

public partial class AssetSelectCard : VerticalStackLayout
{
    /// <summary>
    /// Defaults to false, so a new card shows the trailer texts until IsAsset becomes true.
    /// </summary>
    public static readonly BindableProperty IsAssetProperty = BindableProperty.Create(
        propertyName: "IsAsset",
        returnType: typeof(bool),
        declaringType: typeof(AssetSelectCard),
        defaultValue: false,
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: (bindable, oldValue, newValue) => OnIsAssetChanged(bindable));

    public static readonly BindableProperty AddCommandProperty = BindableProperty.Create(
        propertyName: nameof(AddCommand),
        returnType: typeof(AsyncCommand),
        declaringType: typeof(AssetSelectCard));

    private string? _assetIcon;
    private string? _headerText;
    private string? _description;

    public AssetSelectCard()
    {
        InitializeComponent();

        // This call is needed because a default false value raises no change callback, so the
        // texts would otherwise stay null.
        SetAssetOrTrailer();
    }

    public bool IsAsset
    {
        get => (bool)GetValue(IsAssetProperty);
        set => SetValue(IsAssetProperty, value);
    }

    public IAsyncCommand AddCommand
    {
        get => (IAsyncCommand)GetValue(AddCommandProperty);
        set => SetValue(AddCommandProperty, value);
    }

    public string? AssetIcon
    {
        get => _assetIcon;

        set
        {
            _assetIcon = value;
            OnPropertyChanged(nameof(AssetIcon));
        }
    }

    public string? HeaderText
    {
        get => _headerText;
        set
        {
            _headerText = value;
            OnPropertyChanged(nameof(HeaderText));
        }
    }

    public string? Description
    {
        get => _description;
        set
        {
            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    private static void OnIsAssetChanged(BindableObject bindable) => ((AssetSelectCard)bindable).SetAssetOrTrailer();

    private void SetAssetOrTrailer()
    {
        if (IsAsset)
        {
            HeaderText = "Vehicle".Translate();
            Description = "Select a vehicle to start a check.".Translate();

            SetAssetIcon("AssetIcon");

            return;
        }

        HeaderText = "Trailer".Translate();
        Description = "Select a trailer(s) to start a check.".Translate();

        SetAssetIcon("TrailerIcon");
    }

    private void SetAssetIcon(string icon)
    {
        // Clearing first means a missing resource key leaves an empty icon rather than the
        // previous mode's icon.
        AssetIcon = string.Empty;

        // Application.Current is assumed non-null, and a found resource must be a string or the
        // cast throws.
        if (Application.Current!.Resources.TryGetValue(icon, out var assetIcon))
        {
            AssetIcon = (string)assetIcon;
        }
    }
}
