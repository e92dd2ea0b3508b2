using Microsoft.Maui.Handlers;

namespace ValroLio.Mobile.Controls;

/// <summary>A button without the raised platform look; its handler is registered by ConfigureTalsaTixControls.</summary>
public class FlatButton : Button
{
}

public class FlatButtonHandler : ButtonHandler
{
}
