/*
 * Contract for creating a Thickness and adjusting one at its top or bottom edge, each returning
 * the resulting value.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Extensions.SafeArea.Interfaces
{
    public interface ISafeAreaService
    {
        Thickness AddBottom(Thickness thickness);
        Thickness AddTop(Thickness thickness);
        Thickness CreateThickness();
    }
}
