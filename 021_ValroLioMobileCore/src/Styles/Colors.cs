/*
 * Loads a resource dictionary's markup when constructed and exposes fixed colors, parsed once from
 * hex strings, as static fields readable without an instance.
 */
namespace ValroLio.Mobile.Core.Styles;

public partial class Colors : ResourceDictionary
{
	public Colors()
	{
		// Loads the markup-defined entries; the static fields below are set during type
		// initialization, not by this call.
		InitializeComponent();
	}

	public static readonly Color Danger = Color.Parse("#E74C3C");
	public static readonly Color Warning = Color.Parse("#FFAB00");
	public static readonly Color Success = Color.Parse("#29A052");

	public static readonly Color White = Color.Parse("#ffffff");
    public static readonly Color Muted = Color.Parse("#b1b1b1");
    public static readonly Color Accent = Color.Parse("#258B74");

    public static readonly Color RagGradientAmberEnd = Color.Parse("#f77b2d");
    public static readonly Color RagGradientAmberStart = Color.Parse("#bbb53a");
    public static readonly Color RagGradientGreen = Color.Parse("#50b858");



    /// <summary>
    /// Eight-digit hex strings also carry an alpha channel.
    /// </summary>
    public static readonly Color GreyOverlayLight = Color.Parse("#90000000");
    public static readonly Color GreyOverlayDark = Color.Parse("#30000000");
}
