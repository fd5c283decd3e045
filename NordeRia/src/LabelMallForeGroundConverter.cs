using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace NordeRia
{
    /// <summary>
    /// Colours a label by a bound int: any value above zero gets a new red brush, zero or below a
    /// new white one; converting back always throws.
    /// </summary>
    public class LabelMallForeGroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed int; null or another type makes this cast throw.
            int convalue = (int)value;
            if (convalue > 0)
            {
                return new SolidColorBrush(Colors.Red);
            }
            else
             return new SolidColorBrush(Colors.White);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
