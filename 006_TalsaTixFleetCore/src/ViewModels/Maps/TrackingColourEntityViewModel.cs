/*
 * Bindable colour choice holding a colour string and a selected flag; SetProperty raises a change
 * only when the new value differs from the stored one.
 */
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    public class TrackingColourEntityViewModel : MvxNotifyPropertyChanged
    {
        private string _colour;
        private bool _selected;

        public string Colour
        {
            get
            {
                return _colour;
            }
            set
            {
                SetProperty(ref _colour, value);
            }
        }
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                SetProperty(ref _selected, value);
            }
        }
    }
}
