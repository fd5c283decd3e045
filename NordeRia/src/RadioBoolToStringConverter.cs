using System;
using System.Windows.Data;

namespace NordeRia
{
     public class RadioBoolToStringConverter : System.Windows.Data.IValueConverter
    {

    /// <summary>
    /// True when value and parameter have the same string form. A null value gives false; a null
    /// parameter throws.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value == null) { return false; }
        string CheckValue = value.ToString();
        string TargetValue = parameter.ToString();
        if (CheckValue == TargetValue)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the parameter when the button is checked. An unchecked button changes nothing, so
    /// the other button of its group is not overwritten.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return (value is bool && (bool)value) ? parameter : Binding.DoNothing;
    }
}
}
