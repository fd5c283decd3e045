// Stand-in for Excel's Application object: opens workbooks in memory through ClosedXML instead of a running Excel.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The workbooks it opens live in memory until saved; Quit has nothing to close, as the till
    /// closes its workbook first.
    /// </summary>
    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
        }
    }
}
