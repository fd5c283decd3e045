/*
 * Writes a DataTable into a new Excel workbook through Office interop and saves it, and separately
 * shuts Excel down. ExportExcel starts its own Excel instance, fills the first sheet cell by cell,
 * formats the filled range, saves in a format picked from the file extension, closes the workbook
 * and quits. KillAllExcel is a separate cleanup step that takes an already running application.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace NordeRia.Service
{
    class ExcelService
    {
        /// <summary>
        /// 导出到Excel表格
        /// </summary>
        /// <param name="dtSource">需要导出的数据</param>
        /// <param name="filepath">文件路径</param>
        public static void ExportExcel(DataTable dtSource, string filepath)
        {
            Application excel = new Application();
            Workbook wBook = excel.Workbooks.Add(Type.Missing);
            Worksheet wSheet = (Worksheet)wBook.Worksheets[1]; //默认第一个sheet
            // Only row values are written, starting at cell (1,1) because Excel indexes from 1;
            // column names are not exported, and each value goes in as text through ToString, so
            // numbers become strings and DBNull becomes an empty cell.
            for (int i = 0; i < dtSource.Rows.Count; i++)
            {
                for (int j = 0; j < dtSource.Columns.Count; j++)
                {
                    wSheet.Cells[i + 1, j + 1] = dtSource.Rows[i][j].ToString();
                }
            }
            // UsedRange covers what was just written, so the autofit and the 10-point font apply
            // to the exported data only.
            Microsoft.Office.Interop.Excel.Range range = wSheet.UsedRange;   //得到使用过的单元格范围
            range.EntireColumn.AutoFit();
            range.Font.Size = 10;
            // Any extension other than .xlsx, compared after lowercasing, is saved in the older
            // xls format.
            XlFileFormat xlsType = XlFileFormat.xlExcel8;  //保存成xls/xlsx
            if (Path.GetExtension(filepath).ToLower() == ".xlsx")
            {
                xlsType = XlFileFormat.xlOpenXMLWorkbook;
            }
            wBook.SaveAs(filepath, xlsType, Missing.Value, Missing.Value, Missing.Value, Missing.Value, XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);//保存 
            wBook.Close(Missing.Value, Missing.Value, Missing.Value);
            excel.Quit();
        }

        /// <summary>
        /// Returns true when excelApp is null or shutdown finishes, false if any step throws. After
        /// quitting and releasing the COM object it goes through every process named EXCEL, not
        /// only the one behind excelApp, first asking each to close its main window and killing it
        /// if that request fails.
        /// </summary>
        public bool KillAllExcel(Application excelApp)
        {
            try
            {
                if (excelApp != null)
                {
                    excelApp.Quit();
                    Marshal.ReleaseComObject(excelApp);
                    foreach (Process theProc in Process.GetProcessesByName("EXCEL"))
                    {
                        if (!theProc.CloseMainWindow()) theProc.Kill();
                    }
                    excelApp = null;
                    return true;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
