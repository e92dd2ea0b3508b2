using Microsoft.Maui.Maps;

namespace ValroLio.Mobile.Controls;

/// <summary>A map pin drawn from an asset icon, or else as a default marker tinted by HexColor.</summary>
public interface ICustomPin : IMapPin
{
    string? Icon { get; }
    string? HexColor { get; }
}
