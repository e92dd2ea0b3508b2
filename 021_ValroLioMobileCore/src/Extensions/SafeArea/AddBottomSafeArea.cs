/*
 * Works as a XAML markup extension that hands back the Thickness set on it unchanged. Both the
 * generic and the non-generic ProvideValue return that same value and ignore the service provider.
 */
using System;
using ValroLio.Mobile.Core.Extensions.SafeArea.Interfaces;
using ValroLio.Mobile.Core.Services;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Xaml;

namespace ValroLio.Mobile.Core.Extensions.SafeArea
{
    public class AddBottomSafeArea : IMarkupExtension<Thickness>
    {
        public Thickness Thickness
        {
            get;
            set;
        }

        public Thickness ProvideValue(IServiceProvider serviceProvider)
        {
            return Thickness;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
            => (this as IMarkupExtension<Thickness>).ProvideValue(serviceProvider);
    }
}
