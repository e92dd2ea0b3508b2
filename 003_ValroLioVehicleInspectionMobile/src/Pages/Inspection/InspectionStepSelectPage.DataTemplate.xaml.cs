/*
 * Supplies the inspection step selection page with a factory that builds an image collection
 * control and returns it as a plain object.
 */
using ValroLio.Mobile.Core;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.ViewModels;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection
{
    public partial class InspectionStepSelectPage : ContentPageBase
    {
        private object LoadDataTemplate()
        {
            // Each call builds a new instance, so no two callers share one control.
            Controls.Images.ImageCollection imageCollection = new ValroLio.VehicleInspection.Mobile.Controls.Images.ImageCollection();
            return imageCollection;
        }
    }
}
