// Stand-in for TAlex.WPF.Controls' NumericUpDown: a plain input box, as DeviceSetting.xaml uses only its Text and Width.
using System.Windows.Controls;

namespace TAlex.WPF.Controls
{
    /// <summary>
    /// A text box in place of the spinner control; the till uses only the Text and Width it inherits.
    /// </summary>
    public class NumericUpDown : TextBox
    {
    }
}
