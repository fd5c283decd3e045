// Stand-in for Excel's Workbooks collection: Add makes a new ClosedXML workbook.
using System;
using System.Reflection;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbooks
    {
        private readonly Application m_application;

        internal Workbooks(Application application)
        {
            m_application = application;
        }

        /// <summary>
        /// A missing Template gives a blank workbook with one sheet, "Sheet1"; a file name gives a
        /// new workbook copied from that file.
        /// </summary>
        public Workbook Add(object Template)
        {
            XLWorkbook book;
            if (Template == null || Template is Missing)
            {
                book = new XLWorkbook();
                book.AddWorksheet("Sheet1");
            }
            else if (Template is string path)
            {
                book = new XLWorkbook(path);
            }
            else
            {
                throw new ArgumentException("Template is a file name or Type.Missing.", nameof(Template));
            }
            Workbook workbook = new Workbook(m_application, book);
            m_application.Opened(workbook);
            return workbook;
        }
    }
}
