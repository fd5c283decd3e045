// Stand-in for Excel's Application object: opens workbooks in memory through ClosedXML instead of a running Excel.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The workbooks it opens live in memory until saved. Quit closes those still open without
    /// saving, as Excel does with its alerts off; after Quit no workbook can be added.
    /// </summary>
    public class Application
    {
        private readonly List<Workbook> m_open = new List<Workbook>();
        private bool m_quit;

        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }

        public void Quit()
        {
            foreach (Workbook book in m_open.ToArray())
            {
                book.Close(false, Type.Missing, Type.Missing);
            }
            m_quit = true;
        }

        internal void Opened(Workbook book)
        {
            if (m_quit)
            {
                throw new InvalidOperationException("This Application has quit.");
            }
            m_open.Add(book);
        }

        internal void Closed(Workbook book)
        {
            m_open.Remove(book);
        }
    }
}
