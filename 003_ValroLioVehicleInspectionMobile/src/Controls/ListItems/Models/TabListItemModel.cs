/*
 * Backs one tab in a tabbed checklist view. The tab carries a section header, a badge count, a
 * section value and the checklist items shown under that tab. The combined TabHeaderText is
 * refreshed whenever either of its parts is set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ValroLio.Mobile.Controls.ListItems.Models.Base;
using ValroLio.VehicleInspection.Mobile.Enums;
using MvvmHelpers;

namespace ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models
{
    public partial class TabListItemModel : BaseListItemModel
    {
        private string _sectionHeaderText;

        public string SectionHeaderText
        {
            get
            {
                return _sectionHeaderText;
            }
            set
            {
                _sectionHeaderText = value;
                // Raises TabHeaderText as well, because that value is computed and has no setter
                // of its own to notify bindings.
                OnPropertyChanged(nameof(SectionHeaderText));
                OnPropertyChanged(nameof(TabHeaderText));
            }
        }

        private int _badgeNumber;

        public int BadgeNumber
        {
            get
            {
                return _badgeNumber;
            }
            set
            {
                _badgeNumber = value;
                // Notifies on every set, even when the number is unchanged.
                OnPropertyChanged(nameof(BadgeNumber));
                OnPropertyChanged(nameof(TabHeaderText));

            }
        }

        /// <summary>
        /// Joins the two values with a pipe, for example "Tyres" and 3 give "Tyres|3". A header
        /// that is still unset gives "|3".
        /// </summary>
        public string TabHeaderText => $"{SectionHeaderText}|{BadgeNumber}";

        /// <summary>
        /// The CommunityToolkit source generator creates a public StepLibraryType property with
        /// change notification from this field, which is why the class is partial.
        /// </summary>
        [ObservableProperty]
        private InspectionSection _stepLibraryType;

        /// <summary>
        /// Starts as an empty collection rather than null, so the generated ChecklistDisplay
        /// property can be bound or filled with AddRange straight away.
        /// </summary>
        [ObservableProperty]
        private ObservableRangeCollection<CheckListItemModel> _checklistDisplay = new ObservableRangeCollection<CheckListItemModel>();
    }
}
