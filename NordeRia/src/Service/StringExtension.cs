/*
 * Fits text into fixed print columns by counting each character by its GB2312 byte length, so a
 * Chinese character takes two columns and an ASCII character one. Cut trims the text to the width.
 * The public methods then pad it with Repeat on the left, the right or both sides to reach exactly
 * that many columns.
 */
using System.Text;

namespace NordeRia.Service
{
    /// <summary>
    /// 按打印宽度截取与补齐字符串：汉字等全角字符占两个宽度
    /// </summary>
    public static class StringExtension
    {
        private static readonly Encoding PrinterEncoding = CodePagesEncodingProvider.Instance.GetEncoding("GB2312");

        private static int CharWidth(char c)
        {
            // Characters up to 0x7F skip the encoder and count as one column.
            return c > 0x7F ? PrinterEncoding.GetByteCount(new[] { c }) : 1;
        }

        /// <summary>
        /// 截取到不超过 width 的宽度
        /// </summary>
        private static string Cut(string text, int width, out int used)
        {
            StringBuilder sb = new StringBuilder();
            used = 0;
            foreach (char c in text ?? "")
            {
                int w = CharWidth(c);
                // Stops at the first character that would overflow, even if a narrower one after
                // it would fit. "苹果ab" at width 5 keeps "苹果a" with used 5, and "苹果" at width 3
                // keeps "苹" with used 2. A null text is treated as empty.
                if (used + w > width)
                {
                    break;
                }
                sb.Append(c);
                used += w;
            }
            return sb.ToString();
        }

        private static string Repeat(string padChar, int count)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                sb.Append(padChar);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 右对齐：在左边补空格到 width
        /// </summary>
        public static string SubStringByCharLeft(this string text, int width)
        {
            int used;
            string cut = Cut(text, width, out used);
            return Repeat(" ", width - used) + cut;
        }

        /// <summary>
        /// 左对齐：在右边补空格到 width
        /// </summary>
        public static string SubStringByCharRight(this string text, int width)
        {
            return SubStringByCharRight(text, width, " ");
        }

        /// <summary>
        /// 左对齐：在右边补 padChar 到 width
        /// </summary>
        public static string SubStringByCharRight(this string text, int width, string padChar)
        {
            int used;
            string cut = Cut(text, width, out used);
            return cut + Repeat(padChar, width - used);
        }

        /// <summary>
        /// 居中：两边补 padChar 到 width
        /// </summary>
        public static string SubStringByCharCenter(this string text, int width, string padChar)
        {
            return SubStringByCharCenter(text, width, padChar, 1);
        }

        /// <summary>
        /// 居中；倍宽打印时 divisor 为 2，可用宽度为 width / divisor
        /// </summary>
        public static string SubStringByCharCenter(this string text, int width, string padChar, int divisor)
        {
            int total = width / divisor;
            int used;
            string cut = Cut(text, total, out used);
            // Any odd leftover column goes to the right: width 9 with a 4-column text gives 2 pad
            // characters on the left and 3 on the right. With divisor 2, a width of 32 becomes 16
            // columns.
            int left = (total - used) / 2;
            return Repeat(padChar, left) + cut + Repeat(padChar, total - used - left);
        }
    }
}
