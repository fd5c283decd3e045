/*
 * Sends raw bytes to a named Windows printer through the print spooler, calling the winspool
 * functions in the order open, start document, start page, write, end page, end document, close.
 * SendStringToPrinter only encodes text as GB2312 and passes it to SendBytesToPrinter. The boolean
 * result is the outcome of the write.
 */
using System;
using System.Runtime.InteropServices;

namespace NordeRia.Service.Utility
{
    /// <summary>
    /// 通过 Windows 打印后台把原始数据直接发送到打印机
    /// </summary>
    public static class RawPrinterHelper
    {
        /// <summary>
        /// The sequential Unicode layout matches the level-1 document info structure that
        /// StartDocPrinter expects, so the field order must stay as it is.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class DOCINFOW
        {
            public string pDocName;
            public string pOutputFile;
            public string pDataType;
        }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool StartDocPrinter(IntPtr hPrinter, int level, [In] DOCINFOW di);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, byte[] pBytes, int dwCount, out int dwWritten);

        /// <summary>
        /// 发送字节到打印机，成功返回 true
        /// </summary>
        public static bool SendBytesToPrinter(string printerName, byte[] bytes)
        {
            IntPtr hPrinter;
            if (!OpenPrinter(printerName, out hPrinter, IntPtr.Zero))
            {
                return false;
            }
            bool success = false;
            // The RAW data type has the spooler pass the bytes to the printer without rendering
            // them. pOutputFile stays null, so output goes to the printer rather than to a file.
            DOCINFOW di = new DOCINFOW { pDocName = "NordeRia", pDataType = "RAW" };
            if (StartDocPrinter(hPrinter, 1, di))
            {
                if (StartPagePrinter(hPrinter))
                {
                    int written;
                    success = WritePrinter(hPrinter, bytes, bytes.Length, out written);
                    // Each End call runs only when its matching Start succeeded, and ClosePrinter
                    // runs whenever the handle was opened, so a failure at any step still releases
                    // what was acquired. success stays false unless WritePrinter itself returned
                    // true.
                    EndPagePrinter(hPrinter);
                }
                EndDocPrinter(hPrinter);
            }
            ClosePrinter(hPrinter);
            return success;
        }

        /// <summary>
        /// 以 GB2312 编码发送文本到打印机
        /// </summary>
        public static bool SendStringToPrinter(string printerName, string text)
        {
            return SendBytesToPrinter(printerName, System.Text.Encoding.GetEncoding("GB2312").GetBytes(text));
        }
    }
}
