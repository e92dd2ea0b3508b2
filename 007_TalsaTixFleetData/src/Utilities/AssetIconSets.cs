using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TalsaTix.Fleet.Utilities
{
    public static partial class AssetIcon
    {
        // Glyphs of the asset icon font: base name, left glyph, right glyph (one glyph: no direction).
        // Light fleets track road vehicles only; the rest are for full fleets.
        const string LightGlyphs = "CAR:e614:e616;CAR2:e60a:e60b;CAR3:e60c:e60d;CAR4:e60e:e60f;CAR5:e610:e613;VAN:e639:e63b;LDV:e63a:e625;MINIBUS:e640:e641;BUS:e608:e609;TRUCK:e636:e637;MOTORCYCLE:e638:e627";
        const string FullGlyphs = "TRUCKPRIME:e643:e642;TANKER:e62c:e62d;TIPPER:e62e:e62f;FLATBEDTRUCK:e61e:e61f;CEMENTTRUCK:e617:e615;TRUCKLOGGING:e657:e656;TRAILER:e632:e633;TRAILER2:e630:e631;"
            + "CRANE:e61a:e61c;CRANE2:e618:e619;CRANELOGGING:e660;BULLDOZER:e606:e607;FORKLIFT:e600:e601;PLOUGH:e62a:e62b;EWP:e655:e654;CHIPPER:e653:e652;GENERATOR:e622:e623;GENERATOR2:e620:e621;"
            + "EMS:e61d:e61b;TRAIN:e634:e635;BOAT:e604:e612;BATMOBILE:e611:e605;BATMOBILE2:e603:e602;KEY:e624:e626;CONTAINER:e900;SAWBLADE1:e658;SAWBLADE2:e659;PHONE:e629;PERSON:e628";

        static List<KeyValuePair<string, string>> Glyphs(string table) => table.Split(';').SelectMany(entry =>
        {
            var parts = entry.Split(':');
            return parts.Length == 2
                ? new[] { new KeyValuePair<string, string>(parts[0], parts[1]) }
                : new[] { new KeyValuePair<string, string>(parts[0] + "-left", parts[1]), new KeyValuePair<string, string>(parts[0] + "-right", parts[2]) };
        }).ToList();

        static readonly Dictionary<string, string> AllGlyphs = Glyphs(LightGlyphs + ";" + FullGlyphs).ToDictionary(x => x.Key, x => x.Value, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The icon names a tracked object can take (light fleets: road vehicles only).
        /// </summary>
        public static List<string> TrackingIcons(bool isLight)
            => Glyphs(isLight ? LightGlyphs : LightGlyphs + ";" + FullGlyphs).Select(x => x.Key).ToList();

        /// <summary>
        /// Asset type image key (the base name in lower case, e.g. "truck") to the icon name it shows (e.g. "TRUCK-left").
        /// </summary>
        public static List<KeyValuePair<string, string>> IconNames(bool isLight)
            => TrackingIcons(isLight).Where(x => !x.EndsWith("-right"))
                .Select(x => new KeyValuePair<string, string>(x.Replace("-left", string.Empty).ToLowerInvariant(), x)).ToList();

        /// <summary>
        /// Icon colours: hex value to colour name.
        /// </summary>
        public static List<KeyValuePair<string, string>> AssetIconColours() => new List<KeyValuePair<string, string>>
        {
            DefaultAssetIconColour,
            new("#E53935", "Red"), new("#43A047", "Green"), new("#FB8C00", "Orange"), new("#FDD835", "Yellow"), new("#8E24AA", "Purple"),
            new("#00897B", "Teal"), new("#D81B60", "Pink"), new("#6D4C41", "Brown"), new("#757575", "Grey"), new("#000000", "Black")
        };

        /// <summary>
        /// A glyph code in hex (e.g. "e628") as the character it stands for.
        /// </summary>
        public static string HexToChar(this string hex) => ((char)int.Parse(hex, NumberStyles.HexNumber)).ToString();

        /// <summary>
        /// An icon name as its font character; unknown or empty names show the default icon.
        /// </summary>
        public static string ConvertAssetIconToFontCharacter(this string iconName)
            => (iconName != null && AllGlyphs.TryGetValue(iconName, out var hex) ? hex : DefaultAssetIcon.Value).HexToChar();
    }
}
