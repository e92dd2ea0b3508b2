/*
 * Raises events when the on-screen keyboard is shown or hidden.
 */
using System;

namespace ValroLio.Mobile.Core.Interfaces
{
    public interface IKeyboardService
    {
        event EventHandler KeyboardShown;
        event EventHandler KeyboardHidden;
    }
}
