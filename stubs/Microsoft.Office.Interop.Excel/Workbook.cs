// Stand-in for Excel's Workbook: SaveAs writes the ClosedXML workbook to a file, Close lets it go.
using System;
using System.IO;
using System.Reflection;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        private readonly Application m_application;
        private XLWorkbook m_book;
        private string m_path;

        internal Workbook(Application application, XLWorkbook book)
        {
            m_application = application;
            m_book = book;
        }

        public Sheets Worksheets
        {
            get { return new Sheets(Book); }
        }

        /// <summary>
        /// Writes the workbook to Filename, replacing a file already there. xlOpenXMLWorkbook and
        /// xlExcel8 are taken and both write Open XML (.xlsx) content, whatever the name's
        /// extension; a missing FileFormat means xlOpenXMLWorkbook. Passwords cannot be set. The
        /// other arguments change nothing here.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            string path = Filename as string;
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Filename is the path to save to.", nameof(Filename));
            }
            if (IsGiven(FileFormat))
            {
                if (!(FileFormat is XlFileFormat format)
                    || (format != XlFileFormat.xlOpenXMLWorkbook && format != XlFileFormat.xlExcel8))
                {
                    throw new NotSupportedException("Only xlOpenXMLWorkbook and xlExcel8 are written.");
                }
            }
            if (IsGiven(Password) || IsGiven(WriteResPassword))
            {
                throw new NotSupportedException("A workbook cannot be saved with a password.");
            }
            Save(Path.GetFullPath(path));
        }

        /// <summary>
        /// SaveChanges true saves first, to Filename if one is given, else to where SaveAs last
        /// wrote; otherwise the changes since the last save are dropped.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            if (m_book == null)
            {
                return;
            }
            if (SaveChanges is bool save && save)
            {
                string path = Filename as string;
                if (string.IsNullOrEmpty(path))
                {
                    path = m_path;
                }
                if (string.IsNullOrEmpty(path))
                {
                    throw new InvalidOperationException("The workbook has no file name to save to.");
                }
                Save(Path.GetFullPath(path));
            }
            m_book.Dispose();
            m_book = null;
            m_application.Closed(this);
        }

        private XLWorkbook Book
        {
            get
            {
                if (m_book == null)
                {
                    throw new ObjectDisposedException(nameof(Workbook), "The workbook is closed.");
                }
                return m_book;
            }
        }

        private void Save(string path)
        {
            // Saved through a stream so that any extension (.xls too) is taken as the file name.
            using (MemoryStream stream = new MemoryStream())
            {
                Book.SaveAs(stream);
                File.WriteAllBytes(path, stream.ToArray());
            }
            m_path = path;
        }

        private static bool IsGiven(object argument)
        {
            return argument != null && !(argument is Missing);
        }
    }
}
