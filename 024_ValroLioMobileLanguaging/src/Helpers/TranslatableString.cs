/*
 * Wraps a string as an observable value that raises a Value change notification again whenever the
 * language service reports a language change, so bound views re-read it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ValroLio.Mobile.Languaging.Services;

namespace ValroLio.Mobile.Languaging.Helpers
{
    public partial class TranslatableString : ObservableObject
    {
        [ObservableProperty]
        private string _value;

        public TranslatableString(string value, ILanguageService languageService)
        {
            Value = value;
            languageService.LanguageChanged += (s, e) => OnPropertyChanged(nameof(Value));
        }
    }

}
