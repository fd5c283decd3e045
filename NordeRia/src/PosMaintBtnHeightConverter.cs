/*
 * Picks a button height for a WPF binding from the bound value's text and the primary screen
 * width: 55 or 40 on screens up to 800 pixels wide, 65 or 50 on wider ones, taking the larger
 * value when the text is "ShortCutPay". Conversion back is not supported.
 */
using System;
using System.Windows.Data;

namespace NordeRia
{
    public class PosMaintBtnHeightConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null bound value throws here, before the screen width is read.
            string v = value.ToString();
            int height = 50;
            int screenwidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            if (screenwidth <= 800)
            {
                if (v == "ShortCutPay")
                {
                    height = 55;
                }
                else
                {
                    height = 40;
                }
            }
            else
            {
                if (v == "ShortCutPay")
                {
                    height = 65;
                }
            }
            return height;


        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
