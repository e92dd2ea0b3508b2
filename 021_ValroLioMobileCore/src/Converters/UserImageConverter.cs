/*
 * Chooses an image for a user: a URI image when the bound string is non-empty, otherwise a local
 * file named by the parameter, or a fixed default file.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Converters
{
    public class UserImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var uri = value as string;

            if (string.IsNullOrEmpty(uri))
            {
                var path = parameter as string;
                if (string.IsNullOrEmpty(path))
                    path = "ic_driver_avatar";

                return ImageSource.FromFile(path);
            }
            else
            {
                // With caching off, each load fetches the URI again. A string that is not an
                // absolute URI makes new Uri throw UriFormatException.
                return new UriImageSource
                {
                    Uri = new Uri(uri),
                    CachingEnabled = false
                };
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
