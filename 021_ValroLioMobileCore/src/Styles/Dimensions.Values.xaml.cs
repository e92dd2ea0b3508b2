/*
 * Registers named sizes, spacing thicknesses and phone-or-tablet values as resources in this
 * dictionary.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Styles;

public partial class Dimensions : global::Microsoft.Maui.Controls.ResourceDictionary
{
    private void InitializeComponent()
    {
        double quarter = 4d;
        double half = 8d;
        double standard = Standard;
        double standardHalf = 24d;
        double doubleSpacing = Double;
        double large = 48d;
        double xLarge = 64d;

        Add("NoBorder", 0d);
        Add("Quarter", quarter);
        Add("Half", half);
        Add("ThreeQuarter", 12d);
        Add("Standard", standard);
        Add("StandardHalf", standardHalf);
        Add("Double", doubleSpacing);
        Add("Large", large);
        Add("XLarge", xLarge);
        Add("ThinLineHeight", 0.5);
        Add("QuarterInverse", -4d);
        Add("StandardInverse", -16d);
        Add("StandardHalfInverse", -24d);

        Add("IconXSmall", Idiom(13d, 18d));
        Add("IconSmall", Idiom(18d, 21d));
        Add("IconMedium", Idiom(25d, Double));
        Add("IconLarge", Idiom(50d, 100d));
        Add("H1Size", Idiom(48d, 72d));
        Add("H2Size", Idiom(40d, 46d));
        Add("H3Size", Idiom(22d, 26d));
        Add("H4Size", Idiom(17d, 21d));
        Add("H5Size", Idiom(15d, 18d));
        Add("H6Size", Idiom(13d, 17d));
        Add("H7Size", Idiom(11d, 14d));
        Add("SmallSize", Idiom(11d, 11d));
        Add("ButtonLabelSize", Idiom(11d, 15d));
        Add("ButtonHeightSmall", Idiom(Double, 41d));
        Add("ButtonHeightMedium", Idiom(46d, 56d));
        Add("ButtonHeightLarge", Idiom(45d, 53d));
        Add("ScoringWidgetHeight", Idiom(300d, 400d));
        Add("TripMapHeight", Idiom(185d, 285d));
        Add("IosListItemHeight", Idiom(52d, 57d));
        Add("ButtonCornerRadiusSmall", Idiom(8, 10));
        Add("ButtonCornerRadiusMedium", Idiom(23, 28));
        Add("ButtonCornerRadiusLarge", Idiom(12, 14));
        Add("ButtonWidth", Idiom(36d, 46d));
        Add("ButtonBorderWidth", Idiom(1d, 1d));
        Add("IconButtonRoundWidth", Idiom(58d, 68d));
        Add("IconButtonRoundCornerRadius", Idiom(28, 34));
        Add("ToggleButtonHeight", Idiom(34d, 44d));
        Add("ToggleButtonCornerRadius", Idiom(17, 22));
        Add("TripOverlayDiameter", Idiom(110f, 150f));
        Add("TripOverlayLineThickness", Idiom(8d, Standard));
        Add("TripOverlayTextSize", Idiom(30d, 40d));
        Add("MapMediumHeight", Idiom(200d, 400d));
        Add("CarouselHeight", Idiom(120d, 200d));
        Add("PageBottomSpacerHeight", Idiom(80d, 100d));
        Add("PopupWidth", Idiom(-1d, 500d));
        Add("LogoHeight", Idiom(36d, 46d));

        Add("StandardSpacingAll", new Thickness(standard, standard, standard, standard));
        Add("StandardSpacingHorizontal", new Thickness(standard, 0d, standard, 0d));
        Add("StandardSpacingVertical", new Thickness(0d, standard, 0d, standard));
        Add("StandardSpacingLeft", new Thickness(standard, 0d, 0d, 0d));
        Add("StandardSpacingRight", new Thickness(0d, 0d, standard, 0d));
        Add("StandardSpacingTop", new Thickness(0d, standard, 0d, 0d));
        Add("StandardSpacingBottom", new Thickness(0d, 0d, 0d, standard));
        Add("StandardSpacingTopLeft", new Thickness(standard, standard, 0d, 0d));
        Add("StandardSpacingTopAndSide", new Thickness(standard, standard, standard, 0d));
        Add("StandardHalfSpacingTop", new Thickness(0d, standardHalf, 0d, 0d));
        Add("StandardHalfSpacingVertical", new Thickness(0d, standardHalf, 0d, standardHalf));

        Add("DoubleSpacingAll", new Thickness(doubleSpacing, doubleSpacing, doubleSpacing, doubleSpacing));
        Add("DoubleSpacingHorizontal", new Thickness(doubleSpacing, 0d, doubleSpacing, 0d));
        Add("DoubleSpacingVertical", new Thickness(0d, doubleSpacing, 0d, doubleSpacing));
        Add("DoubleSpacingLeft", new Thickness(doubleSpacing, 0d, 0d, 0d));
        Add("DoubleSpacingRight", new Thickness(0d, 0d, doubleSpacing, 0d));
        Add("DoubleSpacingBottom", new Thickness(0d, 0d, 0d, doubleSpacing));

        Add("HalfSpacingAll", new Thickness(half, half, half, half));
        Add("HalfSpacingHorizontal", new Thickness(half, 0d, half, 0d));
        Add("HalfSpacingVertical", new Thickness(0d, half, 0d, half));
        Add("HalfSpacingLeft", new Thickness(half, 0d, 0d, 0d));
        Add("HalfSpacingRight", new Thickness(0d, 0d, half, 0d));
        Add("HalfSpacingTop", new Thickness(0d, half, 0d, 0d));
        Add("HalfSpacingBottom", new Thickness(0d, 0d, 0d, half));

        Add("QuarterSpacingAll", new Thickness(quarter, quarter, quarter, quarter));
        Add("QuarterSpacingHorizontal", new Thickness(quarter, 0d, quarter, 0d));
        Add("QuarterSpacingVertical", new Thickness(0d, quarter, 0d, quarter));
        Add("QuarterSpacingLeft", new Thickness(quarter, 0d, 0d, 0d));
        Add("QuarterSpacingRight", new Thickness(0d, 0d, quarter, 0d));
        Add("QuarterSpacingTop", new Thickness(0d, quarter, 0d, 0d));
        Add("QuarterSpacingBottom", new Thickness(0d, 0d, 0d, quarter));

        Add("StandardSpacingHorizonalHalfSpacingVertical", new Thickness(standard, half, standard, half));
        Add("HalfSpacingHorizonalStandardSpacingTop", new Thickness(half, standard, half, 0d));

        Add("LargeSpacingAll", new Thickness(large, large, large, large));
        Add("LargeSpacingTop", new Thickness(0d, large, 0d, 0d));
        Add("LargeSpacingBottom", new Thickness(0d, 0d, 0d, large));
        Add("LargeSpacingVertical", new Thickness(0d, large, 0d, large));
        Add("LargeSpacingHorizontal", new Thickness(large, 0d, large, 0d));
        Add("XLargeSpacingBottom", new Thickness(0d, 0d, 0d, xLarge));
    }

    /// <summary>
    /// Sets only the Phone and Tablet values.
    /// </summary>
    private static OnIdiom<T> Idiom<T>(T phone, T tablet)
    {
        return new OnIdiom<T> { Phone = phone, Tablet = tablet };
    }
}
