/*
 * Maps a boxed bool selected flag to one of two menu background image paths for one-way bindings;
 * a null or non-bool value throws, and ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace NordeRia.Entity
{
    public class SelectStatusToBgPathConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return "/resource/menu-bg-active.png";
            }
            else
            {
                return "/resource/menu-bg.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
