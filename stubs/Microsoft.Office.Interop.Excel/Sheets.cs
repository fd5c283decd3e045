// Stand-in for Excel's Sheets collection: a workbook's worksheets by 1-based position.
using System;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Sheets
    {
        private readonly XLWorkbook m_book;

        internal Sheets(XLWorkbook book)
        {
            m_book = book;
        }

        public object this[object Index]
        {
            get { return new Worksheet(m_book.Worksheet(Convert.ToInt32(Index))); }
        }
    }
}
