///C# 打印小票机(票据打印机控制类)

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Resources;
using NordeRia.Controls;
using NordeRia.Entity;
using System.Windows;
using NordeRia.Service.Utility;


namespace NordeRia.Service
{
    /// <summary>
    /// 打印控制类
    /// </summary>
    public class LptControl
    {

        #region Win32 API申明
        /// <summary>
        /// CreateFile is declared with an int return, so the handle lands in the static iHandle and
        /// success is judged by comparing it with -1. The flag 0 passed for dwFlagsAndAttributes is
        /// what lets WriteFile below run synchronously with the zeroed OVERLAPPED.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern int CreateFile(string lpFileName,
                                     uint dwDesiredAccess,
                                     int dwShareMode,
                                     int lpSecurityAttributes,
                                     int dwCreationDisposition,
                                     int dwFlagsAndAttributes,
                                     int hTemplateFile);
        /// <summary>
        /// 端口写数据
        /// </summary>
        /// <param name="hFile">端口句柄</param>
        /// <param name="lpBuffer">缓冲区</param>
        /// <param name="nNumberOfBytesToWrite">长度</param>
        /// <param name="lpNumberOfBytesWritten">输出长度</param>
        /// <param name="lpOverlapped">重叠结构指针</param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        static extern bool WriteFile(int hFile,
                                     byte[] lpBuffer, ///内存数据字符串 
                                     int nNumberOfBytesToWrite, ///写字符串长度 
                                     ref int lpNumberOfBytesWritten, ///有效写字符串长度输出 
                                     ref OVERLAPPED lpOverlapped); ///结构指针
        /// <summary>
        /// 端口关闭句柄
        /// </summary>
        /// <param name="hObject"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        static extern bool CloseHandle(int hObject);

        /// <summary>
        /// The handle is opened with flags 0, without FILE_FLAG_OVERLAPPED, so WriteFile completes
        /// synchronously. A zeroed structure is all it needs; Internal, InternalHigh and hEvent are
        /// pointer-sized, so WriteFile reads it whole in a 32- or 64-bit process.
        /// </summary>
        struct OVERLAPPED
        {
            IntPtr Internal;
            IntPtr InternalHigh;
            /// <summary>
            /// Offset and OffSetHigh stay zero because every OVERLAPPED here is created with new
            /// and never filled in.
            /// </summary>
            int Offset;
            int OffSetHigh;
            IntPtr hEvent;
        }
        #endregion

        /// <summary>
        /// 端口句柄
        /// </summary>
        static int iHandle;
        /// <summary>
        /// Set by OpenPort only when the port name contains "usb": it takes the default printer of
        /// a fresh PrintDocument. Write(string) and PrintComm read it on their usb paths, so
        /// OpenPort must run first. Otherwise they send to the empty name or to a name left over
        /// from an earlier job.
        /// </summary>
        public static string printerName = string.Empty;

        /// <summary>
        /// 打开端口
        /// </summary>
        /// <param name="LptStr"></param>
        /// <returns></returns>
        static bool Open(string LptStr)
        {

            // The comparison is case-sensitive, so only the exact text "NONE" is turned away here.
            // The public entry points already return early on any casing of "none". Returning
            // false leaves iHandle as it was.
            if ("NONE".Equals(LptStr))
            {
                return false;
            }


            ///创建端口句柄
            ///以独占方式打开端口，没有安全属性，只能以重写方式打开端口，FlagsAndAttributes为0，模版句柄为空
            iHandle = CreateFile(LptStr,
                                 0x40000000,
                                 0,
                                 0,
                                 3,
                                 0,
                                 0);
            // CreateFile returns -1 (INVALID_HANDLE_VALUE) on failure. The call asks for write
            // access (0x40000000 is GENERIC_WRITE), no sharing (share mode 0) and OPEN_EXISTING
            // (3). So a port name that does not exist, or one that another process holds open,
            // yields -1 and Open reports false.
            if (iHandle != -1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 写入字符串
        /// </summary>
        /// <param name="Mystring"></param>
        /// <returns></returns>
        static bool Write(string Mystring)
        {
            //如果选择的是USB端口，那么不走LPT1这些打印机，使用Windows的本地打印机功能来实现打印
            if (!(Program.SysParainfo.PrinterPort.ToLower().Contains("usb")))
            {

                // The string overload chooses its route from the configured PrinterPort, not from
                // an argument. So a drawer on a different port still has its text routed by the
                // printer setting. The -1 test only rejects a failed CreateFile: iHandle keeps
                // whatever value the last Open stored.
                if (iHandle != -1)
                {
                    ///设置重叠结构
                    OVERLAPPED myoverlapped = new OVERLAPPED();

                    // WriteFile fills this with the count of bytes actually written. The method
                    // returns only WriteFile's bool, and Print turns that into the printer
                    // warning.
                    int myWriteBytes = 0;
                    // Receipt printers take Chinese text as GB2312, so the text is sent in that
                    // code page; Encoding.Default on .NET is UTF-8.
                    byte[] mybyte = System.Text.Encoding.GetEncoding("GB2312").GetBytes(Mystring);

                    // The bytes go to the port handle exactly as encoded. Receipt layout therefore
                    // depends on the printer counting a GB2312 Chinese character as two columns,
                    // which is how the width arguments of the SubStringByChar extensions are used
                    // throughout.
                    return WriteFile(iHandle, /// 端口句柄
                                          mybyte, /// 内存数据字符串 
                                          mybyte.Length, /// 写字符串长度 
                                          ref myWriteBytes, /// 有效写字符串长度输出 
                                          ref myoverlapped); /// 结构指针
                }
                else
                {
                    return false;
                }

            }
            else
            {
                // On a usb port the text goes to the Windows printer named in printerName, and
                // true is returned whether or not the send succeeded. Callers such as Print
                // therefore never show the printer warning on this path.
                RawPrinterHelper.SendStringToPrinter(printerName, Mystring);
                return true;
            }
        }


        /// <summary>
        /// 写入二进制
        /// </summary>
        /// <param name="mybyte"></param>
        /// <returns></returns>
        static bool Write(byte[] mybyte)
        {
            // This overload has no usb branch. PrintComm calls it only after checking that the
            // port name lacks "usb", so command bytes reach a raw port handle here and the spooler
            // elsewhere.
            if (iHandle != -1)
            {
                ///设置重叠结构
                OVERLAPPED myoverlapped = new OVERLAPPED();
                int myWriteBytes = 0;

                return WriteFile(iHandle, /// 端口句柄
                                 mybyte, /// 内存数据字符串 
                                 mybyte.Length, /// 写字符串长度 
                                 ref myWriteBytes, /// 有效写字符串长度输出 
                                 ref myoverlapped); /// 结构指针
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 关闭选择的端口
        /// </summary>
        /// <returns></returns>
        static bool Close()
        {
            // The handle is closed but iHandle keeps its old number. A later Write without a fresh
            // Open would hand a closed handle to WriteFile, which then returns false.
            return CloseHandle(iHandle);
        }


        /// <summary>
        /// 打印机打印指令(可以执行钱箱代码)
        /// </summary>
        /// <param name="Printstr"></param>
        /// <param name="Port"></param>
        /// <returns></returns>
        static bool PrintComm(string Printstr, string Port)
        {
            // Unlike Write(string), this method routes by the Port argument. A drawer command can
            // therefore go to the drawer port while receipt text follows the printer port setting.
            if (!Port.ToLower().Contains("usb"))
            {
                // Each char is cast to a byte instead of going through a text encoding. Command
                // values parsed from configuration then reach the printer byte for byte, without
                // code-page translation. Only the low 8 bits of each char are kept. Example:
                // "1,2,3" becomes the chars U+0001..U+0003, which become the bytes 01 02 03.
                byte[] mybyte = new byte[Printstr.Length];

                for (int i = 0; i < Printstr.Length; i++)
                {
                    mybyte[i] = (byte)Printstr[i];
                }

                // The result is WriteFile's success flag for the whole command. Callers in this
                // class ignore it, so a failed drawer or cut command shows no message.
                if (Write(mybyte))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // The same byte-for-byte cast for the Windows printer, so values above 127 such as
                // the drawer's 128 are not turned into other bytes by a text encoding.
                RawPrinterHelper.SendBytesToPrinter(printerName, Printstr.Select(c => (byte)c).ToArray());
                // The usb path always returns true, because SendBytesToPrinter's result is not
                // examined.
                return true;
            }

        }



        /// <summary>
        /// 打开钱箱(线程)
        /// </summary>
        // The port handle and printstring are shared, so one print or drawer job runs at a time.
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void PushDrawerHandle()
        {
            // Any casing of "none" disables the drawer. The method is also called right after
            // printing in PrintPaymentInfoPushDrawer, so this check is what keeps a printer-only
            // setup from opening anything.
            if (Program.SysParainfo.DrawerPort.ToLower() == "none")
            {
                return;
            }
            // Everything that can throw, from int.Parse to the port calls, sits inside this try.
            // The outer catch is the single place that reports drawer failures and releases the
            // port.
            try
            {
                string Port = Program.SysParainfo.DrawerPort;
                // For a usb drawer port, OpenPort only refreshes printerName from the default
                // printer and reports success. For any other name it opens the device handle that
                // PrintComm then writes to.
                if (!OpenPort(Port))
                {
                    CMessageBox.Show(Constants.ParaSetDrawerNotSetWarning);
                    return;
                }
                // The command is configured as comma-separated decimal numbers. Two or more items
                // mean raw bytes for the port. One item is treated as something to launch.
                // Example: "1,2,3" yields three items and becomes the three chars U+0001, U+0002,
                // U+0003 before PrintComm.
                string[] drawerCmd = Program.SysParainfo.DrawerCommand.Split(',');
                if (drawerCmd.Length > 1)
                {
                    string s = string.Empty;
                    foreach (string ss in drawerCmd)
                    {
                        // A non-numeric item makes int.Parse throw. The outer catch closes the
                        // port and shows the drawer warning.
                        s += (char)int.Parse(ss);
                    }
                    // PrintComm is given the drawer port, so it picks its raw or Windows-printer
                    // route from DrawerPort, not from PrinterPort.
                    PrintComm(s, Port);
                }
                else if (drawerCmd.Length == 1)
                {
                    // A single item, which includes an empty DrawerCommand because splitting ""
                    // gives one empty item, is passed to Process.Start as a program or file to
                    // run. Any exception from the launch is swallowed, so the port below is still
                    // closed.
                    try { System.Diagnostics.Process.Start(drawerCmd[0]); }
                    catch
                    {
                    }
                }
                else
                {
                    CMessageBox.Show(Constants.ParaSetDrawerNotSetWarning);
                }
                // ClosePort returns true at once for a usb port, so this warning can only appear
                // when closing a raw port handle fails.
                if (!ClosePort(Port))
                {
                    CMessageBox.Show(Constants.ParaSetDrawerNotSetWarning);
                    return;
                }
            }
            catch
            {
                // This runs after any exception above, including a FormatException from int.Parse
                // on a non-numeric drawer item. The port is closed before the warning so the
                // handle is not left open for the next job.
                ClosePort(Program.SysParainfo.DrawerPort);
                CMessageBox.Show(Constants.ParaSetDrawerNotSetWarning);
            }
        }

        /// <summary>
        /// 打开钱箱
        /// </summary>
        public static void PushDrawer()
        {
            // The drawer work runs on its own thread, so the caller returns at once while the port
            // I/O and any message box happen in the background.
            Thread PushDrawerThread = new Thread(new ThreadStart(PushDrawerHandle));//创建线程
            // SetApartmentState must be called before Start, otherwise it throws. The new thread
            // therefore runs as a single-threaded apartment from its first instruction.
            PushDrawerThread.SetApartmentState(ApartmentState.STA);//单线程单元
            // A background thread does not keep the process alive. If the application exits
            // mid-job, the drawer command may not be sent.
            PushDrawerThread.IsBackground = true;
            PushDrawerThread.Start();//开始线程
        }

        /// <summary>
        /// 打开端口
        /// </summary>
        /// <param name="PrinterPort"></param>
        /// <returns></returns>
        static bool OpenPort(string PrinterPort)
        {
            // The same "usb" substring test is used in Write(string), PrintComm and ClosePort. A
            // port name must be classified the same way by all of them for open, write and close
            // to pair up.
            if (!(PrinterPort.ToLower().Contains("usb")))
            {
                //打开打印机，你打印机的端口为LPTx
                return Open(PrinterPort);
            }
            else
            {
                // No handle is opened for usb. The default printer name is captured so that
                // RawPrinterHelper calls made later in the job know where to send. Success is
                // reported without checking that any printer exists.
                PrintDocument pd = new PrintDocument();
                printerName = pd.PrinterSettings.PrinterName;
                return true;
            }

        }

        /// <summary>
        /// 关闭端口
        /// </summary>
        /// <param name="PrinterPort"></param>
        /// <returns></returns>
        static bool ClosePort(string PrinterPort)
        {
            // The || short-circuits. A usb port returns true without calling Close, because
            // OpenPort opened no handle for it. Any other port returns CloseHandle's result.
            return PrinterPort.ToLower().Contains("usb") || Close();
        }

        /// <summary>
        /// 构造小票
        /// </summary>
        static void BuildPaymentInfoStr(SellInfo SellInfo, List<PaymentDetail> PaymentDetailList, List<SellInfoRela> SellInfoRelaList, bool IsRePrint, bool IsCheckPrinter)
        {
            // The document type decides how each goods line is laid out. Only sale and retreat
            // produce item lines.
            tradetype DocType = SellInfo.paymethod;
            // The count is summed over every line, including lines of types that print nothing in
            // the switch below.
            decimal Count = 0;
            // "##0.##" keeps at most two decimals and drops trailing zeros: 12.50 becomes "12.5",
            // 3 becomes "3", 0.456 becomes "0.46". ReceiptPriceFormat is the one applied to
            // prices below, and ReceiptCountFormat to counts.
            string ReceiptTotalFormat = "{0:##0.##}";
            // "##0.###" keeps up to three decimals and drops trailing zeros. A count of 1.250
            // prints as "1.25" and 2 as "2".
            string ReceiptCountFormat = "{0:##0.###}";
            string ReceiptPriceFormat = "{0:##0.###}";
            // printstring is one static buffer shared by every receipt builder, Print and
            // USBPrint. It is cleared here so each copy in the caller's loop starts empty instead
            // of repeating the previous copy.
            printstring.Clear();
            int iRows = 0;

            if (!string.IsNullOrEmpty(Program.SysParainfo.ReceiptTopRows))
            {
                // The top blank rows are written straight to the port with Write, not added to
                // printstring. They therefore reach the printer before the buffered body that
                // Print sends later. A non-numeric ReceiptTopRows makes int.Parse throw out of
                // this method.
                iRows = int.Parse(Program.SysParainfo.ReceiptTopRows);
                for (int i = 0; i < iRows; i++)
                {
                    Write("\r\n");
                }
            }

            string NoteTitle = string.Empty;
            // A blank configured title falls back to the store name of the logged-in user.
            if (string.IsNullOrWhiteSpace(Program.SysParainfo.NoteTitle))
            {
                NoteTitle = BaseService.GetLoginStoreName();
            }
            else
            {
                NoteTitle = Program.SysParainfo.NoteTitle;
            }

            // The large title is used only when ReceiptBigTitle is "1" and the port is not a
            // "text" port, because it needs raw command bytes. A "text" port takes the else
            // branch, so its title stays inside the buffered text.
            if ((Program.SysParainfo.ReceiptBigTitle == "1") && !(Program.SysParainfo.PrinterPort.ToLower().Contains("text")))
            {
                string[] PrinterStartCmd = Program.SysParainfo.PrinterStartCmd.Split(',');
                string[] PrinterEndCmd = Program.SysParainfo.PrinterEndCmd.Split(',');
                if (PrinterStartCmd.Length > 0)
                {
                    string s = string.Empty;
                    foreach (string ss in PrinterStartCmd)
                    {
                        // Each configured number becomes one char, and PrintComm later truncates
                        // it to a byte. An empty PrinterStartCmd splits into one empty item, and
                        // int.Parse then throws FormatException, which nothing in this method
                        // catches.
                        s += (char)int.Parse(ss);
                    }
                    PrintComm(s, Program.SysParainfo.PrinterPort);

                    // The centered title is written straight to the printer between the start and
                    // end commands. So it is printed ahead of every line appended to printstring
                    // afterwards, even though it comes later in this method.
                    NoteTitle = NoteTitle.SubStringByCharCenter(int.Parse(Program.SysParainfo.ReceiptLength), " ", 2);
                    Write(NoteTitle + "\r\n");
                    // A tab-only line follows the title before the end command goes out.
                    Write("\t\r\n");
                    s = string.Empty;
                    foreach (string ss in PrinterEndCmd)
                    {
                        s += (char)int.Parse(ss);
                    }
                    // The end command is sent right after the title lines, so the command bytes
                    // bracket only the title.
                    PrintComm(s, Program.SysParainfo.PrinterPort);
                }

            }
            else
            {
                // In this branch the title becomes the first line of the buffered text, below any
                // top rows already written to the port.
                NoteTitle = NoteTitle.SubStringByCharCenter(int.Parse(Program.SysParainfo.ReceiptLength), " ");
                printstring.Append(NoteTitle + "\r\n");
            }
            if (IsRePrint)
            {
                // Reprint and test-print markers are appended just under the title, and both can
                // appear together.
                printstring.Append("\t***重打印小票***\r\n");
            }

            if (IsCheckPrinter)
            {
                printstring.Append("\t***测试打印小票***\r\n");
            }

            // The receipt number comes from the sale's note field, after the login code.
            printstring.Append(BaseService.GetLoginCode() + "  NO:" + SellInfo.note + "\r\n");
            // The date is the time of printing, taken from DateTime.Now, not the time of the sale.
            // A reprint therefore shows when it was reprinted.
            printstring.Append("日期:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            // A rule of ReceiptLength dashes is built from an empty string through
            // SubStringByCharRight with "-" as the fill.
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");

            // Each header cell uses the same configured width as the matching column in the goods
            // lines below. A column shows in both places only when its flag is "1".
            printstring.Append("商品".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsNameLength)));
            if (Program.SysParainfo.ReceiptGoodsPrice == "1")
            {
                printstring.Append("单价".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsPriceLength)));
            }
            if (Program.SysParainfo.ReceiptGoodsCount == "1")
            {
                printstring.Append("数量".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsCountLength)));
            }
            if (Program.SysParainfo.ReceiptGoodsTotal == "1")
            {
                // The last column is trimmed at its end, so the line carries no trailing padding
                // before its line break.
                printstring.Append("小计".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsTotalLength)).TrimEnd());
            }
            printstring.Append("\r\n");
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            // SellInfoRelaList is walked in its own order, one printed line per goods row for
            // sales and refunds.
            foreach (SellInfoRela sr in SellInfoRelaList)
            {
                Count += sr.count;
                switch (DocType)
                {
                    case tradetype.sale:
                        printstring.Append(sr.goodsname.SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsNameLength)));
                        if (Program.SysParainfo.ReceiptGoodsPrice == "1")
                        {
                            // The price column prints the row's original value, not its price
                            // field, formatted to at most three decimals.
                            printstring.Append(string.Format(ReceiptPriceFormat, sr.original).SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsPriceLength)));
                        }
                        if (Program.SysParainfo.ReceiptGoodsCount == "1")
                        {
                            printstring.Append(string.Format(ReceiptCountFormat, sr.count).SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsCountLength)));
                        }
                        if (Program.SysParainfo.ReceiptGoodsTotal == "1")
                        {
                            // Totals use the two-decimal format. Example: a row total of 25.50 is
                            // printed as "25.5".
                            printstring.Append(string.Format(ReceiptTotalFormat, sr.total).SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsTotalLength)).TrimEnd());
                        }
                        printstring.Append("\r\n");
                        break;
                    case tradetype.retreat:
                        printstring.Append(sr.goodsname.SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsNameLength)));
                        // In the refund case the price cell is appended without checking
                        // ReceiptGoodsPrice.
                        printstring.Append(string.Format(ReceiptPriceFormat, sr.original).SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsPriceLength)));
                        if (Program.SysParainfo.ReceiptGoodsCount == "1")
                        {
                            printstring.Append(string.Format(ReceiptCountFormat, sr.count).SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsCountLength)));
                        }
                        if (Program.SysParainfo.ReceiptGoodsTotal == "1")
                        {
                            printstring.Append(string.Format(ReceiptTotalFormat, sr.total).SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsTotalLength)).TrimEnd());
                        }
                        printstring.Append("\r\n");
                        break;
                    // Other document types add nothing for the row, but their count has already
                    // been added to Count.
                    default:
                        break;
                }
            }
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            // A refund's counts and total are stored negative, so they print with their own "-",
            // like its lines above.
            string countText = Count.ToString();
            string totalText = SellInfo.total.Value.ToString();
            // The gap between the count and the amount is the line width minus 14 and the lengths
            // of both values as plain ToString text. Example: ReceiptLength 32, Count 3, total
            // 25.50 gives "3" (1) and "25.50" (5), so gapWidth = 32 - (14 + 1 + 5) = 12. A refund's
            // "-" signs count in those lengths.
            int gapWidth = int.Parse(Program.SysParainfo.ReceiptLength) - (14 + countText.Length + totalText.Length);
            // The count goes in through decimal's default ToString, while the amount payable uses
            // ReceiptTotalFormat. The gap in between is padding of gapWidth characters from
            // SubStringByCharRight.
            printstring.Append("合计数量:" + Count + "".SubStringByCharRight(gapWidth) + "应付:" + string.Format(ReceiptTotalFormat, SellInfo.total) + "\r\n");

            // Absolute values are compared, so a sale and a refund of the same goods show the same
            // discount. Example: original 30 and total 25.5 give discount = 4.5, printed as "原价:30
            // 优惠:4.5". Both properties are nullable, and .Value throws InvalidOperationException
            // when either is null.
            decimal discount = Math.Abs(SellInfo.original.Value) - Math.Abs(SellInfo.total.Value);
            // The original-price line appears only when the absolute total is below the absolute
            // original, so a zero or negative difference prints nothing.
            if (discount > 0)
            {
                printstring.Append("原价:" + string.Format(ReceiptTotalFormat, SellInfo.original) + "     优惠:" + string.Format(ReceiptTotalFormat, discount) + "\r\n");
            }

            // The "付款:" label is padded to ReceiptTipsLength. The first payment method follows it
            // on the same line.
            printstring.Append("付款:".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptTipsLength)));
            foreach (PaymentDetail pd in PaymentDetailList)
            {
                // The payment method is converted to an int, and EnumService.returnpaytype
                // supplies the label, padded to ReceiptPayLength.
                printstring.Append(EnumService.returnpaytype(Convert.ToInt32(pd.paymethod)).SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptPayLength)));
                // The amount is padded to ReceiptAmountLength and then trimmed at its end, so each
                // payment line ends right after its figure.
                printstring.Append(string.Format(ReceiptTotalFormat, pd.finaltotal).SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptAmountLength)).TrimEnd());
                printstring.Append("\r\n");
            }
            //会员卡
            if (!string.IsNullOrEmpty(SellInfo.membercode))
            {
                var member = new memberinfo();
                // GetMemberinfo fills the new memberinfo. Only the card-number line depends on its
                // bool result. The balance and points checks below read the same object whatever
                // the call returned.
                if (ClientSynRequest.GetMemberinfo(SellInfo.membercode, member))
                {
                    printstring.Append("会员卡号:" + SellInfo.membercode + "\r\n");
                }
                // Balance and points each print only when above zero.
                if (member.nowmoney > 0)
                {
                    printstring.Append("储卡余额:" + string.Format(ReceiptTotalFormat, member.nowmoney) + "\r\n");
                }
                if (member.totalpoint > 0)
                {
                    printstring.Append("累计积分:" + string.Format(ReceiptTotalFormat, member.totalpoint) + "\r\n");
                }
            }
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            // Up to eight footer lines are printed in order. Each is skipped when null, empty or
            // whitespace, so gaps in the configuration leave no blank lines.
            if (!(string.IsNullOrWhiteSpace(Program.SysParainfo.NoteEnd1)))
            {
                printstring.Append(Program.SysParainfo.NoteEnd1 + "\r\n");
            }
            if (!(string.IsNullOrWhiteSpace(Program.SysParainfo.NoteEnd2)))
            {
                printstring.Append(Program.SysParainfo.NoteEnd2 + "\r\n");
            }
            if (!(string.IsNullOrWhiteSpace(Program.SysParainfo.NoteEnd3)))
            {
                printstring.Append(Program.SysParainfo.NoteEnd3 + "\r\n");
            }
            if (!(string.IsNullOrWhiteSpace(Program.SysParainfo.NoteEnd4)))
            {
                printstring.Append(Program.SysParainfo.NoteEnd4 + "\r\n");
            }
            if (!(string.IsNullOrWhiteSpace(Program.SysParainfo.NoteEnd5)))
            {
                printstring.Append(Program.SysParainfo.NoteEnd5 + "\r\n");
            }
            if (!(string.IsNullOrWhiteSpace(Program.SysParainfo.NoteEnd6)))
            {
                printstring.Append(Program.SysParainfo.NoteEnd6 + "\r\n");
            }
            if (!(string.IsNullOrWhiteSpace(Program.SysParainfo.NoteEnd7)))
            {
                printstring.Append(Program.SysParainfo.NoteEnd7 + "\r\n");
            }
            if (!(string.IsNullOrWhiteSpace(Program.SysParainfo.NoteEnd8)))
            {
                printstring.Append(Program.SysParainfo.NoteEnd8 + "\r\n");
            }
            // Three fixed blank lines follow the footer before the configurable bottom rows.
            printstring.Append("\r\n");
            printstring.Append("\r\n");
            printstring.Append("\r\n");

            iRows = 0;
            if (!string.IsNullOrEmpty(Program.SysParainfo.ReceiptBottomRows))
            {
                // Unlike the top rows, the bottom rows are appended to the buffer, so they are
                // sent with the body by Print or drawn by USBPrint.
                iRows = int.Parse(Program.SysParainfo.ReceiptBottomRows);
                for (int i = 0; i < iRows; i++)
                {
                    printstring.Append("\r\n");
                }
            }
        }

        /// <summary>
        /// /构造小票用于USB打印
        /// </summary>
        /// <param name="SellInfo"></param>
        /// <returns></returns>
        static string BuildPaymentInfoStrForUSB(SellInfo SellInfo, List<PaymentDetail> PaymentDetailList, List<SellInfoRela> SellInfoRelaList, bool IsRePrint, bool IsCheckPrinter)
        {
            tradetype DocType = SellInfo.paymethod;
            decimal Count = 0;
            printstring.Clear();
            // This variant starts with one blank line and adds no title, big-title commands or top
            // rows.
            printstring.Append("\r\n");
            if (IsRePrint)
            {
                printstring.Append("\t***重打印小票***\r\n");
            }
            if (IsCheckPrinter)
            {
                printstring.Append("\t***测试打印小票***\r\n");
            }
            printstring.Append(BaseService.GetLoginCode() + "  NO:" + SellInfo.note + "\r\n");
            printstring.Append("日期:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");

            printstring.Append("商品".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsNameLength)));
            if (Program.SysParainfo.ReceiptGoodsPrice == "1")
            {
                printstring.Append("单价".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsPriceLength)));
            }
            if (Program.SysParainfo.ReceiptGoodsCount == "1")
            {
                printstring.Append("数量".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsCountLength)));
            }
            if (Program.SysParainfo.ReceiptGoodsTotal == "1")
            {
                printstring.Append("小计".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsTotalLength)).TrimEnd());
            }
            printstring.Append("\r\n");
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            foreach (SellInfoRela sr in SellInfoRelaList)
            {
                Count += sr.count;
                switch (DocType)
                {
                    case tradetype.sale:
                        printstring.Append(sr.goodsname.SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsNameLength)));
                        if (Program.SysParainfo.ReceiptGoodsPrice == "1")
                        {
                            // Prices, counts and totals here use plain ToString rather than the
                            // format strings of BuildPaymentInfoStr. Example: a total of 25.50
                            // shows as "25.50", not "25.5".
                            printstring.Append(sr.price.ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsPriceLength)));
                        }
                        if (Program.SysParainfo.ReceiptGoodsCount == "1")
                        {
                            printstring.Append(sr.count.ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsCountLength)));
                        }
                        if (Program.SysParainfo.ReceiptGoodsTotal == "1")
                        {
                            printstring.Append(sr.total.ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsTotalLength)).TrimEnd());
                        }
                        printstring.Append("\r\n");
                        break;
                    case tradetype.retreat:
                        printstring.Append(sr.goodsname.SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsNameLength)));
                        // For refunds each amount is negated before printing. Example: a stored -3
                        // count prints as "3".
                        printstring.Append((-sr.price).ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsPriceLength)));
                        if (Program.SysParainfo.ReceiptGoodsCount == "1")
                        {
                            printstring.Append((-sr.count).ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsCountLength)));
                        }
                        if (Program.SysParainfo.ReceiptGoodsTotal == "1")
                        {
                            printstring.Append((-sr.total).ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsTotalLength)).TrimEnd());
                        }
                        printstring.Append("\r\n");
                        break;
                    default:
                        break;
                }
            }
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            // A refund negates the count and puts "-" before the total text. Example: Count -2 and
            // total 10 give "2" and "-10". With ReceiptLength 32, gapWidth = 32 - (14 + 1 + 3) =
            // 14.
            string countText = (DocType == tradetype.sale) ? Count.ToString() : (-Count).ToString();
            string totalText = (DocType == tradetype.sale) ? SellInfo.total.Value.ToString() : "-" + SellInfo.total.Value.ToString();
            int gapWidth = int.Parse(Program.SysParainfo.ReceiptLength) - (14 + countText.Length + totalText.Length);
            // The printed values repeat the text measured above, so the gap matches their widths.
            // Example: a sale with Count 3 and total 25.50 prints "3", 12 gap characters at
            // ReceiptLength 32, then "25.50".
            printstring.Append("合计数量:" + (DocType == tradetype.sale ? Count : -Count) + "".SubStringByCharRight(gapWidth) + "应付:" + (DocType == tradetype.sale ? SellInfo.total.Value.ToString() : "-" + SellInfo.total.Value.ToString()) + "\r\n");
            printstring.Append("付款:".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptTipsLength)));
            foreach (PaymentDetail pd in PaymentDetailList)
            {
                printstring.Append(EnumService.returnpaytype(Convert.ToInt32(pd.paymethod)).SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptPayLength)));
                // finaltotal is nullable, and .Value throws InvalidOperationException when a
                // payment row has no amount.
                printstring.Append(pd.finaltotal.Value.ToString().SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptAmountLength)).TrimEnd());
                printstring.Append("\r\n");
            }
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            printstring.Append("\t谢谢惠顾!\r\n");
            printstring.Append("\r\n");
            printstring.Append("\r\n");
            printstring.Append("\r\n");
            int iRows = 0;
            if (!string.IsNullOrEmpty(Program.SysParainfo.ReceiptBottomRows))
            {
                iRows = int.Parse(Program.SysParainfo.ReceiptBottomRows);
                for (int i = 0; i < iRows; i++)
                {
                    printstring.Append("\r\n");
                }
            }
            // The finished text is returned, and it also stays in the shared printstring until the
            // next build clears it.
            return printstring.ToString();
        }

        /// <summary>
        /// 打印销售小票线程
        /// </summary>
        /// <param name="SellInfo"></param>
        /// <param name="SellInfoRelaList"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void PrintPaymentInfoHandle(SellInfo SellInfo, List<PaymentDetail> PaymentDetailList, List<SellInfoRela> SellInfoRelaList, bool IsRePrint, bool PrinterCheck)
        {

            // MethodImplOptions.Synchronized on a static method locks the LptControl type. This
            // handler, PushDrawerHandle, PrintMallOrderInfo and PrintCheckAccountInfo therefore
            // never run at the same time. Any casing of "none" skips printing.
            if (Program.SysParainfo.PrinterPort.ToLower() == "none")
            {
                return;
            }

            // A "text" port never opens a handle. The receipt is built into printstring and drawn
            // through the Windows print spooler. USBPrint also applies the copy count, so this
            // return skips the loop below.
            if (Program.SysParainfo.PrinterPort.ToLower().Contains("text"))
            {
                BuildPaymentInfoStr(SellInfo, PaymentDetailList, SellInfoRelaList, IsRePrint, PrinterCheck);
                USBPrint(IsRePrint, PrinterCheck);
                return;
            }

            // For a raw port the handle is opened once and shared by every copy. For usb only
            // printerName is set.
            if (!OpenPort(Program.SysParainfo.PrinterPort))
            {
                CMessageBox.Show(Constants.ParaSetPrinterNotSetWarning);
                return;
            }

            int Copys = 1;

            if (!string.IsNullOrEmpty(Program.SysParainfo.ReceiptCopys))
            {
                // A non-numeric ReceiptCopys makes int.Parse throw. A value of 0 or below prints
                // no copies, because the loop never runs.
                Copys = int.Parse(Program.SysParainfo.ReceiptCopys);
            }

            if (IsRePrint || PrinterCheck)
            {
                // Reprints and test prints are always single, whatever ReceiptCopys says.
                Copys = 1;
            }

            for (int i = 0; i < Copys; i++)
            {
                // The receipt is rebuilt for each copy because Build clears printstring, writes
                // the top rows and big title directly, and reads the clock. Example: with
                // ReceiptCopys "2", the port receives top rows, title and body twice, in that
                // order.
                BuildPaymentInfoStr(SellInfo, PaymentDetailList, SellInfoRelaList, IsRePrint, PrinterCheck);
                Print();
            }


            // The port closes only after every copy is sent. An exception in the loop leaves it
            // open, because this method has no try.
            if (!ClosePort(Program.SysParainfo.PrinterPort))
            {
                CMessageBox.Show(Constants.ParaSetPrinterNotSetWarning);
                return;
            }
        }


        private static void printDocument_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {

        }


        /// <summary>
        /// USB小票打印
        /// </summary>
        /// <param name="IsRePrint"></param>
        /// <param name="PrinterCheck"></param>
        private static void USBPrint(bool IsRePrint, bool PrinterCheck)
        {
            // A new PrintDocument targets the default Windows printer.
            PrintDocument pd = new PrintDocument();

            // An empty title makes printDocument_PrintPage draw the content from the top of the
            // page, without the title font and without the top-row offset.
            title = "";
            // printDocument_PrintPage reads the static title and content, not this PrintDocument.
            // So both fields must be set before pd.Print is called.
            content = printstring.ToString();
            if (string.IsNullOrEmpty(content))
            {
                CMessageBox.Show("文本不能为空");
                return;
            }

            pd.BeginPrint += new PrintEventHandler(printDocument_BeginPrint);
            pd.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
            pd.EndPrint += new PrintEventHandler(printDocument_EndPrint);
            int Copys = 1;

            if (!string.IsNullOrEmpty(Program.SysParainfo.ReceiptCopys))
            {
                Copys = int.Parse(Program.SysParainfo.ReceiptCopys);
            }

            if (IsRePrint || PrinterCheck)
            {
                Copys = 1;
            }

            // Each pd.Print call prints the whole content again. Copies follow the same rule as
            // the raw-port loop, with reprints and tests forced to one.
            for (int i = 0; i < Copys; i++)
            {
                pd.Print();
            }
        }

        /// <summary>
        /// USB小票打印
        /// </summary>
        /// <param name="s_title"></param>
        /// <param name="s_content"></param>
        private static void USBPrint(string s_title, string s_content)
        {
            PrintDocument pd = new PrintDocument();
            // The static fields are overwritten for this job, and printDocument_PrintPage reads
            // them during the pd.Print call below.
            title = s_title;
            content = s_content;
            pd.BeginPrint += new PrintEventHandler(printDocument_BeginPrint);
            pd.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
            pd.EndPrint += new PrintEventHandler(printDocument_EndPrint);
            // This overload prints once, with no copy count.
            pd.Print();
        }


        /// <summary>
        /// 打印Windows打印机副本
        /// </summary>
        private static void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // The title uses 宋体 at 15 points bold and the body 宋体 at 9 points. Every line break in
            // content becomes a new drawn line.
            System.Drawing.Font titleFont = new System.Drawing.Font("宋体", 15, System.Drawing.FontStyle.Bold);
            System.Drawing.Font contentFont = new System.Drawing.Font("宋体", 9, System.Drawing.FontStyle.Regular);
            System.Drawing.Brush myBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            int iRows = 0;
            float fTop = 0;
            // HasMorePages is never set, so each Print call produces a single page, and text below
            // the page edge is not carried over to another page.
            if (!string.IsNullOrWhiteSpace(title))
            {
                if (!string.IsNullOrEmpty(Program.SysParainfo.ReceiptTopRows))
                {
                    iRows = int.Parse(Program.SysParainfo.ReceiptTopRows);
                    for (int i = 0; i < iRows; i++)
                    {
                        // Each top row moves the title down 10 units. Example: ReceiptTopRows "3"
                        // gives fTop 30, so the title is drawn at 30 and the content at 60.
                        fTop += 10;
                    }
                }
                e.Graphics.DrawString(title, titleFont, myBrush, 0, fTop);
                // The content starts 30 units below the title's top edge.
                e.Graphics.DrawString(content, contentFont, myBrush, 0, 30 + fTop);
            }
            else
            {
                // Without a title the content is drawn at the page origin, and ReceiptTopRows is
                // ignored.
                e.Graphics.DrawString(content, contentFont, myBrush, 0, 0);
            }
        }

        private static void printDocument_EndPrint(object sender, PrintEventArgs e)
        {

        }

        /// <summary>
        /// 打印销售小票
        /// </summary>
        /// <param name="SellInfo"></param>
        /// <param name="SellInfoRelaList"></param>
        public static void PrintPaymentInfo(SellInfo SellInfo, List<PaymentDetail> PaymentDetailList, List<SellInfoRela> SellInfoRelaList, bool IsRePrint, bool PrinterCheck, string PrinterName = "", string PrinterPort = "")
        {
            // The lambda captures the caller's list references, so the worker thread reads them
            // when it runs. Changes the caller makes to those lists after this call can still
            // appear on the receipt.
            Thread PrintPaymentInfoThread = new Thread((ThreadStart)delegate { PrintPaymentInfoHandle(SellInfo, PaymentDetailList, SellInfoRelaList, IsRePrint, PrinterCheck); });//创建线程
            PrintPaymentInfoThread.SetApartmentState(ApartmentState.STA);//单线程单元
            // As a background thread, it does not keep the application running if the main window
            // closes mid-print.
            PrintPaymentInfoThread.IsBackground = true;
            PrintPaymentInfoThread.Start();//开始线程
        }

        /// <summary>
        /// 打印销售小票并且推钱箱
        /// </summary>
        /// <param name="SellInfo"></param>
        /// <param name="SellInfoRelaList"></param>
        public static void PrintPaymentInfoPushDrawer(SellInfo SellInfo, List<PaymentDetail> PaymentDetailList, List<SellInfoRela> SellInfoRelaList, bool IsRePrint, bool PrinterCheck)
        {
            // The drawer handler runs on the same thread right after the print handler returns. So
            // the drawer opens only after the receipt is sent and the printer port is closed, and
            // it still runs when the printer port is "none".
            Thread PrintPaymentInfoThread = new Thread((ThreadStart)delegate { PrintPaymentInfoHandle(SellInfo, PaymentDetailList, SellInfoRelaList, IsRePrint, PrinterCheck); PushDrawerHandle(); });//创建线程
            PrintPaymentInfoThread.SetApartmentState(ApartmentState.STA);//单线程单元
            PrintPaymentInfoThread.IsBackground = true;
            PrintPaymentInfoThread.Start();//开始线程
        }

        /// <summary>
        /// 构造小票
        /// </summary>
        static void BuildMallOrderInfoStr(MallOrder order)
        {
            // The mall-order receipt reuses the shared buffer and starts by clearing whatever an
            // earlier job left in it.
            printstring.Clear();

            // The title is always the store name. The configured NoteTitle is not consulted for
            // mall orders.
            string NoteTitle = BaseService.GetLoginStoreName();

            // No "text" check is needed here, because PrintMallOrderInfo sends "text" ports to the
            // USB builder before calling this one.
            if (Program.SysParainfo.ReceiptBigTitle == "1")
            {
                string[] PrinterStartCmd = Program.SysParainfo.PrinterStartCmd.Split(',');
                string[] PrinterEndCmd = Program.SysParainfo.PrinterEndCmd.Split(',');
                if (PrinterStartCmd.Length > 0)
                {
                    string s = string.Empty;
                    foreach (string ss in PrinterStartCmd)
                    {
                        // Empty or non-numeric command items make int.Parse throw, and the
                        // exception reaches PrintMallOrderInfo with the port still open.
                        s += (char)int.Parse(ss);
                    }
                    PrintComm(s, Program.SysParainfo.PrinterPort);

                    NoteTitle = NoteTitle.SubStringByCharCenter(int.Parse(Program.SysParainfo.ReceiptLength), " ", 2);
                    Write(NoteTitle + "\r\n");
                    s = string.Empty;
                    foreach (string ss in PrinterEndCmd)
                    {
                        s += (char)int.Parse(ss);
                    }
                    PrintComm(s, Program.SysParainfo.PrinterPort);
                }
            }
            else
            {
                NoteTitle = NoteTitle.SubStringByCharCenter(int.Parse(Program.SysParainfo.ReceiptLength), " ");
                // The centered title is also prefixed with a tab here.
                printstring.Append("\t" + NoteTitle + "\r\n");
            }

            printstring.Append("\t移动商城订单\r\n");
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            // Mall receipts identify the operator by user id, where sales receipts use the login
            // code.
            printstring.Append(BaseService.GetLoginUserId() + "  NO:" + order.orderno + "\r\n");
            printstring.Append("日期:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            printstring.Append("姓名:" + order.username + "\r\n");
            printstring.Append("联系方式:" + order.contact + "\r\n");
            printstring.Append("地址:" + order.address + "\r\n");
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");

            printstring.Append("商品".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsNameLength)));
            if (Program.SysParainfo.ReceiptGoodsPrice == "1")
            {
                printstring.Append("单价".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsPriceLength)));
            }
            if (Program.SysParainfo.ReceiptGoodsCount == "1")
            {
                printstring.Append("数量".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsCountLength)));
            }
            if (Program.SysParainfo.ReceiptGoodsTotal == "1")
            {
                printstring.Append("小计".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsTotalLength)).Trim().TrimEnd());
            }
            printstring.Append("\r\n");
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            foreach (MallOrderGoods sr in order.goodsList)
            {
                // Goods names go through SubStringByCharLeft here, while the header cell above
                // uses SubStringByCharRight.
                printstring.Append(sr.goodsname.SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsNameLength)));
                if (Program.SysParainfo.ReceiptGoodsPrice == "1")
                {
                    printstring.Append(sr.price.ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsPriceLength)));
                }
                if (Program.SysParainfo.ReceiptGoodsCount == "1")
                {
                    printstring.Append(sr.goodsnum.ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsCountLength)));
                }
                if (Program.SysParainfo.ReceiptGoodsTotal == "1")
                {
                    printstring.Append(sr.totalprice.ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsTotalLength)).TrimEnd());
                }
                printstring.Append("\r\n");

            }
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            // The totals line uses eight fixed tabs instead of a width computed from
            // ReceiptLength.
            printstring.Append("合计数量:" + order.goodsnum + "\t\t\t\t\t\t\t\t" + "合计金额:" + order.orderamount + "\r\n");

            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            printstring.Append("\t谢谢惠顾!\r\n");
            printstring.Append("\r\n");
            printstring.Append("\r\n");
            printstring.Append("\r\n");
            int iRows = 0;
            if (!string.IsNullOrEmpty(Program.SysParainfo.ReceiptBottomRows))
            {
                iRows = int.Parse(Program.SysParainfo.ReceiptBottomRows);
                for (int i = 0; i < iRows; i++)
                {
                    printstring.Append("\r\n");
                }
            }
        }


        /// <summary>
        /// /构造小票用于USB打印
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        static string BuildMallOrderInfoStrForUSB(MallOrder order)
        {
            // No title is built here. PrintMallOrderInfo passes the store name to USBPrint as the
            // separate title, which is drawn in the larger font.
            printstring.Clear();
            printstring.Append("\r\n");

            printstring.Append("\t移动商城订单\r\n");
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            printstring.Append(BaseService.GetLoginUserId() + "  NO:" + order.orderno + "\r\n");
            printstring.Append("日期:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            printstring.Append("姓名:" + order.username + "\r\n");
            printstring.Append("联系方式:" + order.contact + "\r\n");
            printstring.Append("地址:" + order.address + "\r\n");
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");

            printstring.Append("商品".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsNameLength)));
            if (Program.SysParainfo.ReceiptGoodsPrice == "1")
            {
                printstring.Append("单价".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsPriceLength)));
            }
            if (Program.SysParainfo.ReceiptGoodsCount == "1")
            {
                printstring.Append("数量".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsCountLength)));
            }
            if (Program.SysParainfo.ReceiptGoodsTotal == "1")
            {
                printstring.Append("小计".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptGoodsTotalLength)).Trim().TrimEnd());
            }
            printstring.Append("\r\n");
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            foreach (MallOrderGoods sr in order.goodsList)
            {
                printstring.Append(sr.goodsname.SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsNameLength)));
                if (Program.SysParainfo.ReceiptGoodsPrice == "1")
                {
                    printstring.Append(sr.price.ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsPriceLength)));
                }
                if (Program.SysParainfo.ReceiptGoodsCount == "1")
                {
                    printstring.Append(sr.goodsnum.ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsCountLength)));
                }
                if (Program.SysParainfo.ReceiptGoodsTotal == "1")
                {
                    printstring.Append(sr.totalprice.ToString().SubStringByCharLeft(int.Parse(Program.SysParainfo.ReceiptGoodsTotalLength)).TrimEnd());
                }
                printstring.Append("\r\n");
            }
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            // A single tab separates the totals on this spooler-printed version.
            printstring.Append("合计数量:" + order.goodsnum + "\t合计金额:" + order.orderamount + "\r\n");
            printstring.Append("".SubStringByCharRight(int.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n");
            printstring.Append("\t谢谢惠顾!\r\n");
            printstring.Append("\r\n");
            printstring.Append("\r\n");
            printstring.Append("\r\n");
            int iRows = 0;
            if (!string.IsNullOrEmpty(Program.SysParainfo.ReceiptBottomRows))
            {
                iRows = int.Parse(Program.SysParainfo.ReceiptBottomRows);
                for (int i = 0; i < iRows; i++)
                {
                    printstring.Append("\r\n");
                }
            }

            // The text is returned and also left in printstring, but USBPrint(string, string)
            // reads only the returned copy.
            return printstring.ToString();
        }

        /// <summary>
        /// 打印销售小票
        /// </summary>
        /// <param name="order"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void PrintMallOrderInfo(MallOrder order)
        {
            if (Program.SysParainfo.PrinterPort.ToLower() == "none")
            {
                return;
            }
            // A "text" port has no raw port to open; like the sales receipt, the order goes
            // through the Windows print spooler, with the store name drawn as its title.
            if (Program.SysParainfo.PrinterPort.ToLower().Contains("text"))
            {
                USBPrint(BaseService.GetLoginStoreName(), BuildMallOrderInfoStrForUSB(order));
                return;
            }
            // Raw and usb ports continue here. A usb port only captures the default printer's name
            // for the later sends.
            if (!OpenPort(Program.SysParainfo.PrinterPort))
            {
                CMessageBox.Show(Constants.ParaSetPrinterNotSetWarning);
                return;
            }

            BuildMallOrderInfoStr(order);
            // A mall order prints once. ReceiptCopys is not applied.
            Print();


            // On a raw port this releases the handle opened above. A usb port always reports
            // success.
            if (!ClosePort(Program.SysParainfo.PrinterPort))
            {
                CMessageBox.Show(Constants.ParaSetPrinterNotSetWarning);
                return;
            }
        }

        /// <summary>
        /// 打印对账小票
        /// </summary>
        /// <param name="str"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void PrintCheckAccountInfo(StringBuilder str)
        {
            // The same "none", "text" and port routing as the sales receipt applies to the account
            // statement.
            if (Program.SysParainfo.PrinterPort.ToLower() == "none")
            {
                return;
            }

            // A "text" port prints the statement through the Windows print spooler; it carries its
            // own title.
            if (Program.SysParainfo.PrinterPort.ToLower().Contains("text"))
            {
                USBPrint(string.Empty, str.ToString());
                return;
            }

            if (!OpenPort(Program.SysParainfo.PrinterPort))
            {
                CMessageBox.Show(Constants.ParaSetPrinterNotSetWarning);
                return;
            }

            // The field now refers to the caller's StringBuilder. The next receipt build calls
            // Clear on that same object, emptying the caller's text as well.
            printstring = str;
            Print();


            if (!ClosePort(Program.SysParainfo.PrinterPort))
            {
                CMessageBox.Show(Constants.ParaSetPrinterNotSetWarning);
                return;
            }
        }

        /// <summary>
        /// 正式打印
        /// </summary>
        public static void Print()
        {
            // Text that is empty after trimming is refused, with a message and nothing sent. Top
            // rows or a big title already written directly by a builder have then still reached
            // the printer.
            if (printstring.ToString().Trim() == string.Empty)
            {
                CMessageBox.Show("文本不能为空");
                return;
            }

            // Adding "\n" to the StringBuilder calls its ToString and appends one more line feed
            // at the end. A failed raw write shows the printer warning and skips the cut command.
            if (!Write(printstring + "\n"))
            {
                CMessageBox.Show(Constants.ParaSetPrinterNotSetWarning);
                return;
            }
            if (Program.SysParainfo.PrinterAutoCut == "1")
            {
                string[] PrinterAutoCutCmd = Program.SysParainfo.PrinterAutoCutCmd.Split(',');
                string s = string.Empty;
                // Only a command of exactly six numbers is used. Any other count leaves s empty,
                // and PrintComm then sends zero bytes. Example: "1,2,3,4,5,6" becomes six chars,
                // each later cast to one byte.
                if (PrinterAutoCutCmd.Length == 6)
                {
                    foreach (string ss in PrinterAutoCutCmd)
                    {
                        s += (char)int.Parse(ss);
                    }
                }
                PrintComm(s, Program.SysParainfo.PrinterPort);
            }
        }

        /// <summary>
        /// This instance serves only DefaultPrinter. Print jobs each create their own
        /// PrintDocument.
        /// </summary>
        static PrintDocument fPrintDocument = new PrintDocument();
        /// <summary>
        /// This buffer is shared by every builder, Print and USBPrint. The synchronized handlers
        /// keep two jobs from filling it at once.
        /// </summary>
        static System.Text.StringBuilder printstring = new StringBuilder();
        /// <summary>
        /// title and content hand the text to printDocument_PrintPage, which has no other access to
        /// the job being printed.
        /// </summary>
        static string title = string.Empty;
        static string content = string.Empty;

        /// <summary>
        /// 获得本地打印机默认名称
        /// </summary>
        /// <returns></returns>
        public static string DefaultPrinter()
        {
            return fPrintDocument.PrinterSettings.PrinterName;
        }

        /// <summary>
        /// 获得本地打印机列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetLocalPrinters()
        {
            // The default printer comes first and is not repeated. Example: default "A" with
            // installed printers "B" and "A" gives ["A", "B"]. List<string>.Contains compares
            // case-sensitively, so names differing only in case would both stay.
            List<string> pList = new List<string>();
            pList.Add(DefaultPrinter());
            foreach (String fPrinterName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                if (!pList.Contains(fPrinterName))
                    pList.Add(fPrinterName);
            }
            return pList;
        }

    }
}
