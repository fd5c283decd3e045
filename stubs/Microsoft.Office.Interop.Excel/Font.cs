// Stand-in for Excel's Font of a Range: sets the font size of the ClosedXML range's style.
using System;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Font
    {
        private readonly IXLRange m_range;

        internal Font(IXLRange range)
        {
            m_range = range;
        }

        /// <summary>
        /// Points.
        /// </summary>
        public object Size
        {
            set { m_range.Style.Font.FontSize = Convert.ToDouble(value); }
        }
    }
}
