/*
 * A MAUI page built from its XAML markup, which accepts an async menu command through a write-only
 * bindable property.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Pages
{
    public partial class PageTemplate : ContentPageBase
    {
        public PageTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One-way, with a null default. The wrapper has no getter, so the value can only be read
        /// back with GetValue on this field.
        /// </summary>
        public static readonly global::Microsoft.Maui.Controls.BindableProperty ShowMenuCommandProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("ShowMenuCommand", typeof(IAsyncRelayCommand), typeof(PageTemplate), default(IAsyncRelayCommand), BindingMode.OneWay, null, null, null, null, null);
        public IAsyncRelayCommand ShowMenuCommand
        {
            set
            {
                base.SetValue(ShowMenuCommandProperty, value);
            }
        }
    }
}
