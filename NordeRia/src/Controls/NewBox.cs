/*
 * A TextBox that, once Maximum or Minimum is set, rejects typed text unless the result is a number
 * in range with at most DecimalPlaces decimals. The check runs on the text as it would look after
 * the input replaces the selection, before the box changes.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace NordeRia.Controls
{
    /// <summary>
    /// 输入框；设置了 Maximum/Minimum 时只接受该范围内、最多 DecimalPlaces 位小数的数字
    /// </summary>
    public class NewBox : TextBox
    {
        public decimal? Maximum { get; set; }
        public decimal? Minimum { get; set; }
        public int DecimalPlaces { get; set; }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (Maximum.HasValue || Minimum.HasValue)
            {
                // Builds the would-be text: e.g. "12.5" with "2" selected and "9" typed gives
                // "19.5".
                string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.Text);
                if (!IsAllowed(text))
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewTextInput(e);
        }

        private bool IsAllowed(string text)
        {
            // Empty text and a lone "-" pass as intermediate states. The minus passes only when
            // Minimum is unset or negative.
            if (text == "" || (text == "-" && (!Minimum.HasValue || Minimum.Value < 0)))
            {
                return true;
            }
            decimal value;
            // Invariant culture means only '.' counts as the decimal point, and thousands
            // separators and exponents are refused.
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            int dot = text.IndexOf('.');
            // Counts digits after the dot. With DecimalPlaces 2, "3.141" has 3 and is refused;
            // with 0, "3." passes but "3.1" does not.
            if (dot >= 0 && text.Length - dot - 1 > DecimalPlaces)
            {
                return false;
            }
            return (!Maximum.HasValue || value <= Maximum.Value) && (!Minimum.HasValue || value >= Minimum.Value);
        }
    }
}
