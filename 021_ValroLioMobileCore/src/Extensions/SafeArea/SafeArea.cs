using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Extensions.SafeArea
{
    /// <summary>
    /// Attached safe-area insets for a page; like the markup extensions here, no platform inset is
    /// added, so the values are only held for the element.
    /// </summary>
    public static class SafeArea
    {
        public static readonly BindableProperty BottomProperty =
            BindableProperty.CreateAttached("Bottom", typeof(Thickness), typeof(SafeArea), default(Thickness));

        public static readonly BindableProperty VerticalBottomProperty =
            BindableProperty.CreateAttached("VerticalBottom", typeof(Thickness), typeof(SafeArea), default(Thickness));

        public static Thickness GetBottom(BindableObject view) => (Thickness)view.GetValue(BottomProperty);

        public static void SetBottom(BindableObject view, Thickness value) => view.SetValue(BottomProperty, value);

        public static Thickness GetVerticalBottom(BindableObject view) => (Thickness)view.GetValue(VerticalBottomProperty);

        public static void SetVerticalBottom(BindableObject view, Thickness value) => view.SetValue(VerticalBottomProperty, value);
    }
}
