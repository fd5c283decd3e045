// Stand-in for Excel's Font of a Range: the font size of the ClosedXML range's style.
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
        /// Points. Reading gives the size of the range's first cell.
        /// </summary>
        public object Size
        {
            get { return m_range.FirstCell().Style.Font.FontSize; }
            set { m_range.Style.Font.FontSize = Convert.ToDouble(value); }
        }
    }
}
