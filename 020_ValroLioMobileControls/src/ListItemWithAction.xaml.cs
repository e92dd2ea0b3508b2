/*
 * Code-behind for a content view that adds one bindable padding property on top of its
 * XAML-defined layout.
 */
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using ValroLio.Mobile.Controls.ListItems.Models;
using Color = Microsoft.Maui.Graphics.Color;

namespace ValroLio.Mobile.Controls;

/// <summary>
/// Represents pre-styled list item with title and subtitle
/// </summary>
public partial class ListItemWithAction : ContentView
{
    public ListItemWithAction()
    {
        // Builds the XAML-defined content; it must run before any element declared there is used.
        InitializeComponent();
    }
    
    /// <summary>
    /// The default Thickness(0, 4) gives 0 left and right, 4 top and bottom.
    /// </summary>
    public static readonly BindableProperty GridPaddingProperty =
        BindableProperty.Create(
            nameof(GridPadding),
            typeof(Thickness),
            typeof(ListItemWithAction),
            new Thickness(0, 4));

    public Thickness GridPadding
    {
        // Goes through the bindable property so bindings and styles can supply the value.
        get => (Thickness)GetValue(GridPaddingProperty);
        set => SetValue(GridPaddingProperty, value);
    }
}
