// Stand-in for Excel's Range: a ClosedXML range with the cell indexer, EntireColumn, AutoFit and Font.
using System;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Range
    {
        private readonly IXLRange m_range;

        internal Range(IXLRange range)
        {
            m_range = range;
        }

        /// <summary>
        /// The cell at RowIndex, ColumnIndex (1-based, from this range's top left corner). Getting
        /// gives that cell as a Range; setting stores the value as it is typed in .NET: a string
        /// stays text, a number a number, null empties the cell.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(CellAt(RowIndex, ColumnIndex).AsRange()); }
            set { CellAt(RowIndex, ColumnIndex).Value = XLCellValue.FromObject(value); }
        }

        /// <summary>
        /// Whole sheet columns from this range's first column to its last.
        /// </summary>
        public Range EntireColumn
        {
            get
            {
                int first = m_range.RangeAddress.FirstAddress.ColumnNumber;
                int last = m_range.RangeAddress.LastAddress.ColumnNumber;
                return new Range(m_range.Worksheet.Range(1, first, XLHelper.MaxRowNumber, last));
            }
        }

        public Font Font
        {
            get { return new Font(m_range); }
        }

        /// <summary>
        /// Widens or narrows each column to its content. As in Excel, the range must be whole
        /// columns (EntireColumn).
        /// </summary>
        public object AutoFit()
        {
            if (!m_range.IsEntireColumn())
            {
                throw new InvalidOperationException("AutoFit needs whole columns; use EntireColumn.");
            }
            int first = m_range.RangeAddress.FirstAddress.ColumnNumber;
            int last = m_range.RangeAddress.LastAddress.ColumnNumber;
            m_range.Worksheet.Columns(first, last).AdjustToContents();
            return true;
        }

        private IXLCell CellAt(object row, object column)
        {
            int r = Convert.ToInt32(row);
            int c = Convert.ToInt32(column);
            if (r < 1 || c < 1)
            {
                throw new ArgumentOutOfRangeException(r < 1 ? nameof(row) : nameof(column), "Cell indexes start at 1.");
            }
            return m_range.Cell(r, c);
        }
    }
}
