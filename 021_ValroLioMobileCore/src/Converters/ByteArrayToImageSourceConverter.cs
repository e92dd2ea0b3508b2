/*
 * Picks an image source for a binding. It uses the bound bytes when there are any, otherwise the
 * file named by the converter parameter, otherwise a fixed fallback file name.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Converters
{
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var imageAsBytes = (byte[])value;
            // A converter parameter that is not a string throws InvalidCastException here.
            var defaultImagePath = (string) parameter;

            if (imageAsBytes != null && imageAsBytes.Length > 0)
            {
                // MemoryStream wraps the array without copying it. The factory builds a new stream
                // over that same array each time the image loads.
                return ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
            }
            else if (defaultImagePath != null)
            {
                return ImageSource.FromFile(defaultImagePath);
            }
            else
            {
                return ImageSource.FromFile("refresh");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
