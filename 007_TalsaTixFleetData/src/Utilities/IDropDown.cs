using System;
using System.Collections.Generic;

namespace TalsaTix.Fleet.Utilities.Platform.UserInteraction
{
    /// <summary>
    /// A pop-up menu anchored at sender; each key is an option's label, its action runs when picked.
    /// </summary>
    public interface IDropDown
    {
        void ShowPopup(Dictionary<string, Action> options, object sender);
    }
}
