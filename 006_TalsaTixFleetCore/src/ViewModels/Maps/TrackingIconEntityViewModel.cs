/*
 * Bindable icon choice holding an icon string, a selected flag and a factory for its colour entry.
 * Instance returns the object itself, and RaiseInstanceChanged has the shape of an event handler,
 * so it can be attached to another object's event. Attached that way, it makes bindings that go
 * through Instance re-read the whole object.
 */
using System;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    public class TrackingIconEntityViewModel : MvxNotifyPropertyChanged
    {
        private string _icon;
        private bool _selected;

        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                SetProperty(ref _icon, value);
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

        /// <summary>
        /// A delegate rather than a value, so every call produces whatever colour entry the
        /// assigned function returns at that moment; it is null until assigned.
        /// </summary>
        public Func<TrackingColourEntityViewModel> Colour { get; set; }

        public TrackingIconEntityViewModel Instance => this;

        public void RaiseInstanceChanged(object s, EventArgs e)
        {
            RaisePropertyChanged(() => Instance);
        }
    }
}
