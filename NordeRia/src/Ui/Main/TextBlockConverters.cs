/*
 * Three one-way WPF value converters drive the second screen. One shows the refund label only in
 * return mode. The other two turn an integer payment state into a text colour and a status
 * message. Each ConvertBack returns Binding.DoNothing, so the bound source is never written back.
 * Non-int payment values count as state 0 and fall to the default case.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using NordeRia.Service;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// 副屏"退款"字样：退货模式显示
    /// </summary>
    public class TextBlockMainToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a tradetype equal to retreat gives Visible. Null, any other type or any other
            // trade type gives Collapsed, so the label takes no layout space.
            if (value is tradetype && (tradetype)value == tradetype.retreat)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// 副屏付款状态颜色：1 付款中，2 付款完成
    /// </summary>
    public class TextBlockPaymentToForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed int is unpacked; null or any other type becomes 0 and gets the default black
            // brush. A new brush is created on every call.
            int state = value is int ? (int)value : 0;
            switch (state)
            {
                case 1:
                    return new SolidColorBrush(Colors.OrangeRed);
                case 2:
                    return new SolidColorBrush(Colors.Green);
                default:
                    return new SolidColorBrush(Colors.Black);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// 副屏付款状态文字：1 付款中，2 付款完成
    /// </summary>
    public class TextBlockPaymentInfoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses the same state numbers as the colour converter, so the text and its colour stay
            // in step. Unknown states give an empty string rather than null.
            int state = value is int ? (int)value : 0;
            switch (state)
            {
                case 1:
                    return "正在付款，请稍候...";
                case 2:
                    return "付款完成，谢谢惠顾！";
                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
