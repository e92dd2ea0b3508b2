/*
 * Builds an EditTripDirtyCheckModel from the trip editor so its hash can be compared later; only
 * the comments and the classification id take part, so other changes to the trip leave the hash
 * unchanged.
 */
using System;

namespace TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels
{
    public static class EditTripDirtyCheckModelExtensions
    {
        /// <summary>
        /// Snapshot of what the trip editor changes: the comments and the classification.
        /// </summary>
        public static EditTripDirtyCheckModel CreateCheckModel(this EditTripViewModel editTripViewModel)
        {
            // A null Trip or a null Classification gives a null id rather than throwing.
            return new EditTripDirtyCheckModel()
            {
                Comments = editTripViewModel.Comments,
                ClassificationId = editTripViewModel.Trip?.Classification?.Id
            };
        }

        [Serializable]
        public class EditTripDirtyCheckModel : BaseDirtyCheckModel
        {
            public string Comments { get; set; }
            public string ClassificationId { get; set; }
        }
    }
}
