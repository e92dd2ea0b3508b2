/*
 * Holds the display data for one row of a selection list: its title, detail text, kind of option,
 * whether a disclosure indicator shows, and its position. Each property raises a change
 * notification through SetProperty when its value differs, so bound views update.
 */
using System;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Selections
{
    public class SelectionOptionViewModel : MvxViewModel
    {
        /// <summary>
        /// The kinds of choice a row can stand for.
        /// </summary>
        public enum OptionType
        { Organisation, Site, Asset, Driver, Event }

        private string _optionTitle;
        private string _optionDetail;
        private OptionType _option;
        private bool _showDisclosure;
        private int _index;

        public string OptionTitle
        {
            get { return _optionTitle; }
            set { SetProperty(ref _optionTitle, value); }
        }

        public string OptionDetail
        {
            get { return _optionDetail; }
            set { SetProperty(ref _optionDetail, value); }
        }

        public OptionType Option
        {
            get { return _option; }
            set { SetProperty(ref _option, value); }
        }

        public bool ShowDisclosure
        {
            get { return _showDisclosure; }
            set { SetProperty(ref _showDisclosure, value); }
        }

        public int Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }
    }
}
