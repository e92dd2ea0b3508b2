/*
 * Groups inspection history entries under one date, which is stored as a string.
 */
using System.Collections.ObjectModel;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class GroupedInspectionHistory
    {
        public string Date { get; set; }

        public ObservableCollection<InspectionHistoryModel> Items { get; set; }
    }
}
