/*
 * Code-behind for a MAUI resource dictionary whose entries are loaded from its paired XAML by
 * InitializeComponent. The class also exposes the font file name, a short alias and a set of
 * string constants. Each icon constant holds exactly one Unicode Private Use Area character, which
 * shows as a glyph only when the text is rendered with the font named by File. C# code can
 * reference these constants directly. Names come in Left/Right pairs where the icon has a facing,
 * and stand alone otherwise.
 */
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Styles;

/// <summary>
/// Font icons.
/// </summary>
public partial class AssetIcons : ResourceDictionary
{
    /// <summary>
    /// Name of the file containing these resources.
    /// </summary>
    public const string File = "Assets.ttf";

    /// <summary>
    /// Public const strings such as File and this alias are copied into calling assemblies at
    /// compile time, so changing either one requires rebuilding those assemblies too.
    /// </summary>
    public const string Alias = "AI";

    public const string BatmobileLeftAssetIcon = "\ue611";
    public const string BatmobileRightAssetIcon = "\ue605";
    public const string Batmobile2LeftAssetIcon = "\ue603";
    public const string Batmobile2RightAssetIcon = "\ue602";
    public const string BoatLeftAssetIcon = "\ue604";
    public const string BoatRightAssetIcon = "\ue612";
    public const string BulldozerLeftAssetIcon = "\ue606";
    public const string BulldozerRightAssetIcon = "\ue607";
    public const string BusLeftAssetIcon = "\ue608";
    public const string BusRightAssetIcon = "\ue609";
    public const string CarLeftAssetIcon = "\ue614";
    public const string CarRightAssetIcon = "\ue616";
    public const string Car2LeftAssetIcon = "\ue60a";
    public const string Car2RightAssetIcon = "\ue60b";
    public const string Car3LeftAssetIcon = "\ue60c";
    public const string Car3RightAssetIcon = "\ue60d";
    public const string Car4LeftAssetIcon = "\ue60e";
    public const string Car4RightAssetIcon = "\ue60f";
    public const string Car5LeftAssetIcon = "\ue610";
    public const string Car5RightAssetIcon = "\ue613";
    public const string CementTruckLeftAssetIcon = "\ue617";
    public const string CementTruckRightAssetIcon = "\ue615";
    public const string ChipperLeftAssetIcon = "\ue653";
    public const string ChipperRightAssetIcon = "\ue652";
    /// <summary>
    /// Constants without Left or Right in the name have a single code point, with no mirrored
    /// partner.
    /// </summary>
    public const string ContainerAssetIcon = "\ue900";
    public const string CraneLeftAssetIcon = "\ue61a";
    public const string CraneLoggingAssetIcon = "\ue660";
    public const string CraneRightAssetIcon = "\ue61c";
    public const string Crane2LeftAssetIcon = "\ue618";
    public const string Crane2RightAssetIcon = "\ue619";
    public const string EmsLeftAssetIcon = "\ue61d";
    public const string EmsRightAssetIcon = "\ue61b";
    public const string EwpLeftAssetIcon = "\ue655";
    public const string EwpRightAssetIcon = "\ue654";
    public const string FlatbedTruckLeftAssetIcon = "\ue61e";
    public const string FlatbedTruckRightAssetIcon = "\ue61f";
    public const string ForkliftLeftAssetIcon = "\ue600";
    public const string ForkliftRightAssetIcon = "\ue601";
    public const string GeneratorLeftAssetIcon = "\ue622";
    public const string GeneratorRightAssetIcon = "\ue623";
    public const string Generator2LeftAssetIcon = "\ue620";
    public const string Generator2RightAssetIcon = "\ue621";
    public const string KeyLeftAssetIcon = "\ue624";
    public const string KeyRightAssetIcon = "\ue626";
    public const string LdvLeftAssetIcon = "\ue63a";
    public const string LdvRightAssetIcon = "\ue625";
    public const string MiniBusLeftAssetIcon = "\ue640";
    public const string MiniBusRightAssetIcon = "\ue641";
    public const string MotorcycleLeftAssetIcon = "\ue638";
    public const string MotorcycleRightAssetIcon = "\ue627";
    public const string PersonAssetIcon = "\ue628";
    public const string Person1AssetIcon = "\ue644";
    public const string Person2AssetIcon = "\ue645";
    public const string Person3AssetIcon = "\ue646";
    public const string Person4AssetIcon = "\ue647";
    public const string Person5AssetIcon = "\ue648";
    public const string Person6AssetIcon = "\ue649";
    public const string Person7AssetIcon = "\ue650";
    public const string Person8AssetIcon = "\ue651";
    public const string PhoneAssetIcon = "\ue629";
    public const string PloughLeftAssetIcon = "\ue62a";
    public const string PloughRightAssetIcon = "\ue62b";
    public const string SawBlade1AssetIcon = "\ue658";
    public const string SawBlade2AssetIcon = "\ue659";
    public const string TankerLeftAssetIcon = "\ue62c";
    public const string TankerRightAssetIcon = "\ue62d";
    public const string TipperLeftAssetIcon = "\ue62e";
    public const string TipperRightAssetIcon = "\ue62f";
    public const string TrailerLeftAssetIcon = "\ue632";
    public const string TrailerRightAssetIcon = "\ue633";
    public const string Trailer2LeftAssetIcon = "\ue630";
    public const string Trailer2RightAssetIcon = "\ue631";
    public const string TrainLeftAssetIcon = "\ue634";
    public const string TrainRightAssetIcon = "\ue635";
    public const string TruckLeftAssetIcon = "\ue636";
    public const string TruckLoggingLeftAssetIcon = "\ue657";
    public const string TruckLoggingRightAssetIcon = "\ue656";
    public const string TruckPrimeLeftAssetIcon = "\ue643";
    public const string TruckPrimeRightAssetIcon = "\ue642";
    public const string TruckRightAssetIcon = "\ue637";
    public const string VanLeftAssetIcon = "\ue639";
    public const string VanRightAssetIcon = "\ue63b";

    public AssetIcons()
    {
        // Loads the dictionary's entries from the paired XAML. If this call is skipped, the
        // instance has no resources.
        InitializeComponent();
    }
}
