/*
 * Maps two bound values, an export name and an export format, to a WPF Visibility for a
 * multi-binding. Visible is returned only for a fixed set of names, two of which also require an
 * exact format text; everything else gives Collapsed. Conversion back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace NordeRia
{
    /// <summary>
    /// 电子秤下一步按钮显隐控制条件 控件类
    /// </summary>
    public class BtnElectronicDownVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed is the default, so a null input or any name not matched below hides the
            // element.
            Visibility visibility = Visibility.Collapsed;

            // At least two values are required; a shorter array throws IndexOutOfRangeException
            // here.
            if (values[0] == null)
            {
                return visibility;
            }

            if (values[1] == null)
            {
                return visibility;
            }

            // Both values are compared by their ToString text using ordinal, case-sensitive string
            // equality.
            string vendorName = values[0].ToString();
            string exportFormat = values[1].ToString();

            // For this name, and for DaHua below, the format must also match exactly. TuoLiDuo
            // with any other format stays Collapsed. The other names ignore the format.
            if (vendorName == Constants.DigitalScaleBarCodeExportName_TuoLiDuo
                && exportFormat == "格式1")
            {
                visibility = Visibility.Visible;
            }
            else if (vendorName == Constants.DigitalScaleBarCodeExportName_TaiHang)
            {
                visibility = Visibility.Visible;
            }
            else if (vendorName == Constants.DigitalScaleBarCodeExportName_DaHua
                && exportFormat == "TM系列")
            {
                visibility = Visibility.Visible;
            }
            else if (vendorName == Constants.DigitalScaleBarCodeExportName_ShuHeng)
            {
                visibility = Visibility.Visible;
            }
            else if (vendorName == Constants.DigitalScaleBarCodeExportName_YouSheng)
            {
                visibility = Visibility.Visible;
            }
            else if (vendorName == Constants.DigitalScaleBarCodeExportName_DiBao)
            {
                visibility = Visibility.Visible;
            }
            else if (vendorName == Constants.DigitalScaleBarCodeExportName_DingJian)
            {
                visibility = Visibility.Visible;
            }
            else if (vendorName == Constants.DigitalScaleBarCodeExportName_RongDa)
            {
                visibility = Visibility.Visible;
            }

            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws if a binding tries to write back, so the converter works one way only.
            throw new NotSupportedException();
        }
    }
}
