// Stand-in for TAlex.WPF.Controls' NumericUpDown: a plain input box, as DeviceSetting.xaml uses it with no properties.
using System.Windows.Controls;

namespace TAlex.WPF.Controls
{
    /// <summary>
    /// A text box in place of the spinner control; the till sets none of its members.
    /// </summary>
    public class NumericUpDown : TextBox
    {
    }
}
