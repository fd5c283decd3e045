// Stand-in for Excel's Workbooks collection: Add makes a new ClosedXML workbook.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbooks
    {
        /// <summary>
        /// A blank workbook with one sheet, "Sheet1"; the till passes no template (Type.Missing).
        /// </summary>
        public Workbook Add(object Template)
        {
            XLWorkbook book = new XLWorkbook();
            book.AddWorksheet("Sheet1");
            return new Workbook(book);
        }
    }
}
