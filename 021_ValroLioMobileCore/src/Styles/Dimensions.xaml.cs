/*
 * Resource dictionary loaded from its XAML at construction, also exposing a spacing scale in which
 * each constant doubles the previous one.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace ValroLio.Mobile.Core.Styles;

[XamlFilePath("Styles/Dimensions.xaml")]
public partial class Dimensions : ResourceDictionary
{
    public const double Quarter = 4;
    public const double Half = 8;
    public const double Standard = 16;
    public const double Double = 32;

    /// <summary>
    /// InitializeComponent fills the dictionary from its XAML.
    /// </summary>
    public Dimensions() => InitializeComponent();
}
