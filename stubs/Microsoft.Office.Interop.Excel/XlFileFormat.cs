// Stand-in for Excel's XlFileFormat: the two save formats the till names, with Excel's numbers.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat
    {
        xlOpenXMLWorkbook = 51,
        xlExcel8 = 56
    }
}
