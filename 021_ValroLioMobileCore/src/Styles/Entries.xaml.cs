/*
 * Code-behind for a MAUI resource dictionary whose entries come from XAML.
 */
namespace ValroLio.Mobile.Core.Styles {
    
    
    public partial class Entries : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        public Entries() {
            // Loads the XAML-declared resources into this dictionary.
            InitializeComponent();
        }
    }
}
