/*
 * Detects the soft keyboard showing and hiding by watching layout passes of the current activity's
 * root view and raising KeyboardShown or KeyboardHidden on each transition.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using View = Android.Views.View;
using Rect = Android.Graphics.Rect;
using ValroLio.Mobile.Core.Interfaces;
using Microsoft.Maui.ApplicationModel;

namespace ValroLio.Mobile.Core;

public class KeyboardService : Java.Lang.Object, IKeyboardService, ViewTreeObserver.IOnGlobalLayoutListener
{
    private readonly View _rootView;
    private int _previousHeight;

    public KeyboardService()
    {
        // Must be constructed while an activity is current, since it attaches itself to that
        // activity's window.
        var activity = Platform.CurrentActivity ?? throw new NullReferenceException("No current activity.");

        _rootView = activity.Window!.DecorView.RootView!;
        _rootView.ViewTreeObserver!.AddOnGlobalLayoutListener(this);
    }

    /// <summary>
    /// This is the seemingly most reliable way to handle keyboard events
    /// </summary>
    public void OnGlobalLayout()
    {
        var r = new Rect();
        _rootView.GetWindowVisibleDisplayFrame(r);
        // Height hidden below the visible frame: a 2000 px root with visible bottom 1200 gives
        // 800, above the 300 px threshold (15%), so the keyboard counts as shown.
        var heightDiff = _rootView.RootView!.Height - r.Bottom;
        const double keyboardHeightThreshold = 0.15; // Keyboard height ratio

        var isKeyboardShown = heightDiff > _rootView.RootView.Height * keyboardHeightThreshold;

        if (isKeyboardShown && _previousHeight == 0) // Keyboard was previously hidden
        {
            KeyboardShown?.Invoke(this, EventArgs.Empty);
        }
        else if (!isKeyboardShown && _previousHeight > 0) // Keyboard was previously shown
        {
            KeyboardHidden?.Invoke(this, EventArgs.Empty);
        }

        // Storing the difference, or 0 when hidden, makes each event fire once per change rather
        // than on every layout pass.
        _previousHeight = isKeyboardShown ? heightDiff : 0;
    }

    public event EventHandler? KeyboardShown;
    public event EventHandler? KeyboardHidden;
}
