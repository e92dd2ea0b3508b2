/*
 * Declares the bindable properties through which the home tab receives its data and commands.
 * DashboardPage walks BoundProperties and binds each one to the view model path equal to its
 * PropertyName, so the names must match the view model's member names. The CLR properties below
 * are plain GetValue and SetValue wrappers over these properties.
 */
using System.Collections;
using System.Windows.Input;

namespace ValroLio.VehicleInspection.Mobile.Pages;

/// <summary>
/// What the home tab shows and does; the dashboard binds each one to its view model's property of
/// the same name.
/// </summary>
public partial class HomePage
{
    /// <summary>
    /// Every property is created by Create&lt;T&gt; below, with a null or false default and the
    /// default one-way binding mode, so values flow from the view model into the page only.
    /// </summary>
    public static readonly BindableProperty SelectAssetCommandProperty = Create<ICommand>(nameof(SelectAssetCommand));
    public static readonly BindableProperty SelectedAssetProperty = Create<object>(nameof(SelectedAsset));
    public static readonly BindableProperty RemoveAssetCommandProperty = Create<ICommand>(nameof(RemoveAssetCommand));
    /// <summary>
    /// SelectedAssetRepair and SelectedAssetStatus are typed object, so any model can be bound to
    /// them without a cast here.
    /// </summary>
    public static readonly BindableProperty SelectedAssetRepairProperty = Create<object>(nameof(SelectedAssetRepair));
    public static readonly BindableProperty SelectedAssetStatusProperty = Create<object>(nameof(SelectedAssetStatus));
    public static readonly BindableProperty StartVehicleCheckCommandProperty = Create<ICommand>(nameof(StartVehicleCheckCommand));
    public static readonly BindableProperty IsVehicleCheckButtonVisibleProperty = Create<bool>(nameof(IsVehicleCheckButtonVisible));
    public static readonly BindableProperty VehicleCheckButtonTextProperty = Create<string>(nameof(VehicleCheckButtonText));
    public static readonly BindableProperty SelectTrailerCommandProperty = Create<ICommand>(nameof(SelectTrailerCommand));
    /// <summary>
    /// IEnumerable accepts any collection the view model exposes for the selected trailers.
    /// </summary>
    public static readonly BindableProperty SelectedTrailersProperty = Create<IEnumerable>(nameof(SelectedTrailers));
    /// <summary>
    /// BoundProperties, declared after these fields, is built by static initialisers that run in
    /// textual order. Moving the array above the fields would fill it with nulls, and a new
    /// property must be added to the array or it is never bound.
    /// </summary>
    public static readonly BindableProperty ShowAddTrailerSectionProperty = Create<bool>(nameof(ShowAddTrailerSection));

    /// <summary>
    /// Every property above, in the order declared.
    /// </summary>
    public static readonly BindableProperty[] BoundProperties =
    [
        SelectAssetCommandProperty, SelectedAssetProperty, RemoveAssetCommandProperty, SelectedAssetRepairProperty,
        SelectedAssetStatusProperty, StartVehicleCheckCommandProperty, IsVehicleCheckButtonVisibleProperty,
        VehicleCheckButtonTextProperty, SelectTrailerCommandProperty, SelectedTrailersProperty, ShowAddTrailerSectionProperty
    ];

    /// <summary>
    /// Each getter casts the stored value. The bool properties unbox false when nothing is bound,
    /// and the reference-type properties return null.
    /// </summary>
    public ICommand SelectAssetCommand { get => (ICommand)GetValue(SelectAssetCommandProperty); set => SetValue(SelectAssetCommandProperty, value); }
    public object SelectedAsset { get => GetValue(SelectedAssetProperty); set => SetValue(SelectedAssetProperty, value); }
    public ICommand RemoveAssetCommand { get => (ICommand)GetValue(RemoveAssetCommandProperty); set => SetValue(RemoveAssetCommandProperty, value); }
    public object SelectedAssetRepair { get => GetValue(SelectedAssetRepairProperty); set => SetValue(SelectedAssetRepairProperty, value); }
    public object SelectedAssetStatus { get => GetValue(SelectedAssetStatusProperty); set => SetValue(SelectedAssetStatusProperty, value); }
    public ICommand StartVehicleCheckCommand { get => (ICommand)GetValue(StartVehicleCheckCommandProperty); set => SetValue(StartVehicleCheckCommandProperty, value); }
    public bool IsVehicleCheckButtonVisible { get => (bool)GetValue(IsVehicleCheckButtonVisibleProperty); set => SetValue(IsVehicleCheckButtonVisibleProperty, value); }
    public string VehicleCheckButtonText { get => (string)GetValue(VehicleCheckButtonTextProperty); set => SetValue(VehicleCheckButtonTextProperty, value); }
    public ICommand SelectTrailerCommand { get => (ICommand)GetValue(SelectTrailerCommandProperty); set => SetValue(SelectTrailerCommandProperty, value); }
    public IEnumerable SelectedTrailers { get => (IEnumerable)GetValue(SelectedTrailersProperty); set => SetValue(SelectedTrailersProperty, value); }
    public bool ShowAddTrailerSection { get => (bool)GetValue(ShowAddTrailerSectionProperty); set => SetValue(ShowAddTrailerSectionProperty, value); }

    /// <summary>
    /// default(T) is null for ICommand, object, string and IEnumerable, and false for bool.
    /// </summary>
    static BindableProperty Create<T>(string name) => BindableProperty.Create(name, typeof(T), typeof(HomePage), default(T));
}
