/*
 * Captures a tracking icon selection, its icon and colour strings, as a serializable model derived
 * from BaseDirtyCheckModel.
 */
using System;

namespace TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels
{
    public static class TrackingIconDirtyCheckModelExtensions
    {
        /// <summary>
        /// Reads both strings at call time; later selection changes don't alter the returned model.
        /// </summary>
        public static TrackingIconDirtyCheckModel CreateCheckModel(this TrackingIconViewModel trackingIconViewModel)
        {
            return new TrackingIconDirtyCheckModel()
            {
                Icon=trackingIconViewModel.SelectedIcon.Icon,
                Colour =trackingIconViewModel.SelectedIconColour.Colour
            };




        }


        [Serializable]
        public class TrackingIconDirtyCheckModel : BaseDirtyCheckModel
        {
            public string Icon { get; set; }
            public string Colour { get; set; }
        }
    }
}
