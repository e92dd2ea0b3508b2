/*
 * Extension methods on MauiAppBuilder that register this library's handlers and services during
 * app startup. ConfigureTalsaTixControls adds the FlatButton handler, appends Android styling to
 * every Entry and Editor, and registers the popup service as a singleton. ConfigureMaps enables
 * MAUI maps and maps the Map and CustomPin types to custom handlers. UseQrCodeReader adds the
 * barcode reader. Each method returns the same builder, so calls can be chained.
 */
using Android.OS;
using CommunityToolkit.Maui;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using ZXing.Net.Maui.Controls;
using Microsoft.Extensions.DependencyInjection;
using ValroLio.Mobile.Controls.Popups.Service;

namespace ValroLio.Mobile.Controls;

public static class TalsaTixControlsSettings
{
    public static MauiAppBuilder ConfigureTalsaTixControls(this MauiAppBuilder builder)
    {
        builder.ConfigureMauiHandlers(RegisterHandlers);
        builder.Services.AddSingleton<IPopupService, PopupService>();
		return builder;
    }
	public static MauiAppBuilder ConfigureMaps(this MauiAppBuilder builder)
	{
		builder.UseMauiMaps().ConfigureMauiHandlers(handlers =>
		{
			handlers.AddHandler(typeof(Map), typeof(CustomMapHandler));
			// CustomPin needs its own entry so that its Icon and HexColor properties reach the
			// native marker through CustomPinHandler's mapper.
			handlers.AddHandler(typeof(CustomPin), typeof(CustomPinHandler));
		});
		return builder;
	}

	/// <summary>
	/// Add the Barcode Reader to Application
	/// </summary>
	public static MauiAppBuilder UseQrCodeReader(this MauiAppBuilder builder)
	{
		builder.UseBarcodeReader();
		return builder;
	}
	static void RegisterHandlers(this IMauiHandlersCollection handlers)
    {
        handlers.AddHandler(typeof(FlatButton), typeof(FlatButtonHandler));
        AddEntryMapping();
        AddEditorMapping();
    }

    static void AddEntryMapping()
    {
        // The mapping is appended to the shared static mapper, so it applies to every Entry in the
        // app, not only to this library's controls.
        EntryHandler.Mapper.AppendToMapping("EntryHandlerMapping", (handler, view) =>
        {
            var TintColor = ValroLio.Mobile.Core.Helpers.ColorHelper.GetColorFromResources("Primary");
            var BackColor = ValroLio.Mobile.Core.Helpers.ColorHelper.GetColorFromResources("Background");

            Microsoft.Maui.Graphics.Color CusorTintColor = TintColor;
			// A transparent tint list makes the native background tint invisible.
			handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
			// TextCursorDrawable exists only from API level 29 (Android 10), so cursor tinting is
			// skipped on older versions.
			if ((int)Build.VERSION.SdkInt >= 29)
			{
				handler.PlatformView.TextCursorDrawable.SetTint(CusorTintColor.ToPlatform());
			}
		});
    }

    static void AddEditorMapping()
    {
        // The same styling as for Entry, applied to every Editor.
        EditorHandler.Mapper.AppendToMapping("EditorHandlerMapping", (handler, view) =>
        {
	        var TintColor = ValroLio.Mobile.Core.Helpers.ColorHelper.GetColorFromResources("Primary");
	        var BackColor = ValroLio.Mobile.Core.Helpers.ColorHelper.GetColorFromResources("Background");
	        Microsoft.Maui.Graphics.Color CusorTintColor = TintColor;
            handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
			if ((int)Build.VERSION.SdkInt >= 29)
			{
				handler.PlatformView.TextCursorDrawable.SetTint(CusorTintColor.ToPlatform());
			}
		});
    }
}
