/*
 * Central palette of opaque System.Drawing colours shared across the app: general hue-named
 * colours first, then role-named colours for text, greys, true/false states and bar graphs. Each
 * member is a static read-only property that builds its Color with Color.FromArgb on every read,
 * so there is no shared mutable state.
 */
using System.Drawing;

namespace TalsaTix.Fleet.Core.Styles
{
    public static class SharedColors
    {
        /// <summary>
        /// Alpha comes first in four-argument FromArgb, so every colour here is fully opaque. The
        /// values are set here and need not match the like-named members of System.Drawing.Color;
        /// Red, for instance, is R255 G5 B5 rather than pure red.
        /// </summary>
        public static Color Red => Color.FromArgb(255, 255, 5, 5);
        public static Color Yellow => Color.FromArgb(255, 255, 255, 0);
        public static Color Orange => Color.FromArgb(255, 255, 153, 0);
        public static Color Purple => Color.FromArgb(255, 128, 0, 128);
        public static Color Black => Color.FromArgb(255, 0, 0, 0);
        public static Color Blue => Color.FromArgb(255, 0, 0, 255);
        public static Color Green => Color.FromArgb(255, 0, 128, 0);
        public static Color Teal => Color.FromArgb(255, 0, 128, 128);
        public static Color DeepSkyBlue => Color.FromArgb(255, 0, 191, 255);
        public static Color Aqua => Color.FromArgb(255, 0, 255, 255);
        public static Color ForestGreen => Color.FromArgb(255, 34, 139, 34);
        public static Color LimeGreen => Color.FromArgb(255, 50, 205, 50);
        public static Color Indigo => Color.FromArgb(255, 75, 0, 130);
        public static Color DimGrey => Color.FromArgb(255, 105, 105, 105);
        public static Color Maroon => Color.FromArgb(255, 128, 0, 0);
        public static Color LightGreen => Color.FromArgb(255, 144, 238, 144);
        public static Color LightBlue => Color.FromArgb(255, 173, 216, 230);
        public static Color FireBrick => Color.FromArgb(255, 178, 34, 34);
        public static Color IndianRed => Color.FromArgb(255, 205, 92, 92);
        public static Color Orchid => Color.FromArgb(255, 218, 112, 214);
        public static Color Crimson => Color.FromArgb(255, 220, 20, 60);
        public static Color DeepPink => Color.FromArgb(255, 255, 20, 147);
        public static Color DarkOrange => Color.FromArgb(255, 255, 140, 0);
        public static Color LightPink => Color.FromArgb(255, 255, 182, 193);
        public static Color LightCoral => Color.FromArgb(255, 240, 128, 128);

        /// <summary>
        /// These colours are named by role rather than hue, so changing one changes every screen or
        /// graph that reads that role.
        /// </summary>
        public static Color TrueBlueColor => Color.FromArgb(255, 51, 102, 153);
        public static Color FalseBlackColor => Color.FromArgb(255, 85, 80, 80);
        public static Color AccentColor => Color.FromArgb(255, 80, 184, 72);
        public static Color FireBrickRed => Color.FromArgb(255, 203, 51, 51);
        public static Color PrimaryText => Color.FromArgb(255, 82, 82, 82);
        public static Color LighterGrey => Color.FromArgb(255, 241, 242, 242);
        public static Color LightGrey => Color.FromArgb(255, 221, 221, 221);
        public static Color GraphPointGrey => Color.FromArgb(255, 218, 217, 217);
        public static Color DarkGrey => Color.FromArgb(255, 164, 163, 163);
        public static Color LightGreyText => Color.FromArgb(255, 210, 210, 210);
        public static Color GreyText => Color.FromArgb(255, 52, 52, 52);
        public static Color DrivingEventsBarGraph => Color.FromArgb(255, 30, 93, 135);
        public static Color DrivingOtherEventsBarGraph => Color.FromArgb(255, 146, 185, 212);
        /// <summary>
        /// Three-argument FromArgb takes red, green and blue and sets alpha to 255, so this is the
        /// same opaque colour as DrivingOtherEventsBarGraph. The two are separate properties, so
        /// editing one leaves the other unchanged.
        /// </summary>
        public static Color AverageTripDurationBarGraph => Color.FromArgb(146, 185, 212);
        public static Color AverageTripDistanceBarGraph => Color.FromArgb(108, 181, 87);
    }
}
