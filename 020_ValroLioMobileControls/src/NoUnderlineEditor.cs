namespace ValroLio.Mobile.Controls;

/// <summary>An editor without the platform underline (the editor mapping of ConfigureTalsaTixControls clears it).</summary>
public class NoUnderlineEditor : Editor
{
}
