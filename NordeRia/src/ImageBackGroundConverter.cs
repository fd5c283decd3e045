/*
 * Chooses an image path for a bound bool value: the active button image for true, the plain one
 * for false; converting back always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace NordeRia
{
    public class ImageBackGroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a bool; null or any other type makes this cast throw.
            if ((bool)value)
            {
                return "/resource/center-btn-active.png";
            }
            else
            {
                return "/resource/center-btn.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
