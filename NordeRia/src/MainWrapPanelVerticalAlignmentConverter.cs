/*
 * Converts a Visibility binding value into a vertical alignment for a wrap panel: Visible gives
 * Center, while Collapsed and Hidden give Top. Conversion runs one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace NordeRia
{
    public class MainWrapPanelVerticalAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Top is the fallback, so only Visible changes the result.
            VerticalAlignment localAlignment = VerticalAlignment.Top;

            // The value must be a boxed Visibility; a null or any other type makes this unboxing
            // cast throw.
            Visibility visibility = (Visibility)value;
            switch (visibility)
            {
                case Visibility.Collapsed:
                    {
                        localAlignment =VerticalAlignment.Top;
                        break;
                    }
                case Visibility.Visible:
                    {
                        localAlignment = VerticalAlignment.Center;
                        break;
                    }
                case Visibility.Hidden:
                    {
                        localAlignment = VerticalAlignment.Top;
                        break;
                    }
            }

            return localAlignment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
