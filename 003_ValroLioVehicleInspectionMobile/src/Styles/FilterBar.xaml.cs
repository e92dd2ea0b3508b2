/*
 * Loads this resource dictionary's XAML-defined contents when it is constructed.
 */
namespace ValroLio.VehicleInspection.Mobile.Styles
{
    public partial class FilterBar : ResourceDictionary
    {
        public FilterBar()
        {
            InitializeComponent();
        }
    }
}
