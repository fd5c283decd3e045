// Stand-in for Excel's XlSaveAsAccessMode: the one access mode the till passes to SaveAs, with Excel's number.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }
}
