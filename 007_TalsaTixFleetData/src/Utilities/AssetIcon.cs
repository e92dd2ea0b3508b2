using System.Collections.Generic;

namespace TalsaTix.Fleet.Utilities
{
    /// <summary>
    /// Asset tracking icons (name, font glyph code) and icon colours (hex, name).
    /// </summary>
    public static partial class AssetIcon
    {
        public static KeyValuePair<string, string> DefaultAssetIcon { get; } = new KeyValuePair<string, string>("CAR-left", "e614");

        public static KeyValuePair<string, string> DefaultAssetIconColour { get; } = new KeyValuePair<string, string>("#1E88E5", "Blue");
    }
}
