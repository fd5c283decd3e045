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
        /// Sets the cell at RowIndex, ColumnIndex (1-based, from this range's top left corner) to
        /// the value as it is typed in .NET: a string stays text, a number a number; an empty
        /// string empties the cell, as in Excel.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            set
            {
                IXLCell cell = m_range.Cell(Convert.ToInt32(RowIndex), Convert.ToInt32(ColumnIndex));
                if (value is string text && text.Length == 0)
                {
                    cell.Value = Blank.Value;
                }
                else
                {
                    cell.Value = XLCellValue.FromObject(value);
                }
            }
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
        /// Widens or narrows each column of the range to its content.
        /// </summary>
        public object AutoFit()
        {
            int first = m_range.RangeAddress.FirstAddress.ColumnNumber;
            int last = m_range.RangeAddress.LastAddress.ColumnNumber;
            m_range.Worksheet.Columns(first, last).AdjustToContents();
            return true;
        }
    }
}
