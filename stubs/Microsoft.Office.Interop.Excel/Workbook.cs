// Stand-in for Excel's Workbook: SaveAs writes the ClosedXML workbook to a file, Close lets it go.
using System.IO;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        private readonly XLWorkbook m_book;

        internal Workbook(XLWorkbook book)
        {
            m_book = book;
        }

        public Sheets Worksheets
        {
            get { return new Sheets(m_book); }
        }

        /// <summary>
        /// Writes the workbook to Filename, replacing a file already there. Both formats the till
        /// names, xlOpenXMLWorkbook and xlExcel8, write Open XML (.xlsx) content, whatever the
        /// name's extension. The other arguments change nothing here.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            // Saved through a stream so that any extension (.xls too) is taken as the file name.
            using (MemoryStream stream = new MemoryStream())
            {
                m_book.SaveAs(stream);
                File.WriteAllBytes(Path.GetFullPath((string)Filename), stream.ToArray());
            }
        }

        /// <summary>
        /// Drops the workbook without saving; the till saves with SaveAs first.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            m_book.Dispose();
        }
    }
}
