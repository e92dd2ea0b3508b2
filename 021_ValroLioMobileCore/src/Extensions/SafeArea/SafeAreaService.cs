/*
 * Implements the safe-area contract without any adjustment. CreateThickness gives a zero
 * Thickness, and AddBottom, AddTop and SubtracTopBottom each return their argument unchanged.
 */
using ValroLio.Mobile.Core.Extensions.SafeArea.Interfaces;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Extensions.SafeArea
{
    public class SafeAreaService : ISafeAreaService
    {
        public Thickness CreateThickness()
        {
            return new Thickness(0);
        }

        public Thickness AddBottom(Thickness thickness)
        {
            return thickness;
        }

        public Thickness AddTop(Thickness thickness)
        {
            return thickness;
        }

        public Thickness SubtracTopBottom(Thickness thickness)
        {
            return thickness;
        }
    }
}
