using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ValroLio.Mobile.Core.Helpers
{
    public static class ColorHelper
    {
        /// <summary>
        /// Gets the color from Application.Current.Resources using the key name specified.
        /// </summary>
        public static Color GetColorFromResources(string colorKeyName)
        {
            // White is returned when the key is absent.
            var color = Colors.White;
            if (Application.Current!.Resources.TryGetValue(colorKeyName, out var obj))
            {
                // A present key whose value is not a Color makes this cast throw.
                color = (Color)obj;
            }

            return color;
        }
    }
}
