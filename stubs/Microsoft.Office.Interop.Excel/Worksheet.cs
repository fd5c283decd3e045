// Stand-in for Excel's Worksheet: its cells and its used range over a ClosedXML worksheet.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Worksheet
    {
        private readonly IXLWorksheet m_sheet;
        private Range m_cells;

        internal Worksheet(IXLWorksheet sheet)
        {
            m_sheet = sheet;
        }

        /// <summary>
        /// Every cell of the sheet; Cells[row, column] is 1-based.
        /// </summary>
        public Range Cells
        {
            get
            {
                if (m_cells == null)
                {
                    m_cells = new Range(m_sheet.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber));
                }
                return m_cells;
            }
        }

        /// <summary>
        /// The cells from the first to the last one with content; A1 on an empty sheet.
        /// </summary>
        public Range UsedRange
        {
            get { return new Range(m_sheet.RangeUsed() ?? m_sheet.Range(1, 1, 1, 1)); }
        }
    }
}
