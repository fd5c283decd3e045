using System;
using System.IO.Ports;
using NordeRia.Service;
using NordeRia.Controls;
using System.Threading;

namespace NordeRia.Service
{
    /// <summary>
    /// Customer pole display on a serial port. The port is opened once and kept in a static field.
    /// Settings are re-read on each call; a new port name or baud rate reopens the port.
    /// </summary>
    public class PoleDisplayer
    {
        private static SerialPort serialPort = null;
        private static readonly object portLock = new object();
        private static string DISPLAY_NAME = "";   //显示器的型号
        private static string PORT_NAME = "COM2";   //串口名称
        private static Int32 BAUD_RATE = 2400;      //波特率

        private static string text = "";            //显示文本
        private static PoleDisplayType type = PoleDisplayType.Bubble; //显示模式

        /// <summary>
        /// 显示数据
        /// </summary>
        /// <param name="text">要显示的文本</param>
        /// <param name="type">显示模式</param>
        public static void Display(string _text, PoleDisplayType _type)
        {
            // Each call writes on its own background thread, so Display returns at once and two
            // close calls may reach the port in either order; DisplayHandle lets one write at a
            // time.
            Thread thread = new Thread(() =>
            {
                DisplayHandle(_text, _type);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();

        }

        public static void DisplayHandle(string _text, PoleDisplayType _type)
        {
            // One write at a time, so a reopen never closes the port under another thread's write.
            lock (portLock)
            {
                DisplayHandleLocked(_text, _type);
            }
        }

        private static void DisplayHandleLocked(string _text, PoleDisplayType _type)
        {
            text = _text;
            type = _type;
            try
            {

                DISPLAY_NAME = Program.SysParainfo.DisplayType;//从后台参数或者本机参数中取值
                PORT_NAME = Program.SysParainfo.DisplayPort;
                // A non-numeric baud rate throws and ends in the warning box below.
                BAUD_RATE = Int32.Parse(Program.SysParainfo.DisplayBaudRate);

                // Empty or "none", in any case, turns the display off.
                if (string.IsNullOrEmpty(PORT_NAME) || "none".Equals(PORT_NAME.ToLower()))
                {
                    return;
                }

                // A changed port or baud rate (the device-setting test, a saved change) reopens the
                // port with the new values.
                if (serialPort != null && (serialPort.PortName != PORT_NAME || serialPort.BaudRate != BAUD_RATE))
                {
                    serialPort.Close();
                    serialPort = null;
                }

                if (serialPort == null)
                {
                    serialPort = new SerialPort(PORT_NAME, BAUD_RATE, Parity.None, 8);
                }
                // A port that failed to open is tried again on the next call.
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }

                if (serialPort.IsOpen)
                {
                    if (DISPLAY_NAME == "PD9000") //悦拍2D条码屏和北辰G20D长虹屏
                    {
                        serialPort.WriteLine(EnumService.returndistype(type) + ":" + text);
                    }
                    else
                    {
                        /*
                         * 
                         * 顾客显示器指令符和数据流指令
                            ESC @ ESC s n
                            ESC： ASCII码中的27，1BH
                            n：
                            取值范围：0、1、2
                          一、ESC @ ESC s 0
                            清屏显示信息操作
                            二、ESC @ ESC s 1
                            显示操作，后面开辟数据流
                            设置显示数据
                            注意：该方法必须附缀操作，除非需要显示20个有效的字符，其它时间都要加尾缀操作
                         * 
                         * */

                        char esc = (char)27;

                        serialPort.Write(esc + "@");

                        // n is the enum's numeric value written as digits. Per the notes above, 0
                        // clears and 1 shows data.
                        serialPort.Write(esc + "s" + Convert.ToInt32(type).ToString());

                        if (!string.IsNullOrEmpty(text))
                        {
                            FillStringtoDecimal();
                            // Sends ESC Q A, then the text, then a carriage return.
                            serialPort.WriteLine(esc + 'Q'.ToString() + 'A'.ToString() + text + '\r'.ToString());

                        }
                    }

                }
            }
            catch
            {
                // Runs on the background display thread for any failure, including write errors.
                CMessageBox.Show(Constants.ParaSetDisplayNotSetWarning);
            }
        }

        /// <summary>
        /// 设备固定显示8个字符
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string FillString(string text)
        {
            // Pads to 8 digits, not counting the dot, and adds a dot first when there is none. For
            // example, "12.5" becomes "12.500000" and "7" becomes "7.0000000".
            if (text.IndexOf('.') < 0)
            {
                text += ".";
            }
            string s = text.Replace(".", string.Empty);
            for (int i = 0; i < (8 - s.Length); i++)
            {
                text += "0";
            }
            return text;
        }
        /// <summary>
        /// 设备固定显示2位小数
        /// </summary>
        private static void FillStringtoDecimal()
        {
            // "12" becomes "12.00" and "1.5" becomes "1.50". Other text is sent unchanged, e.g.
            // "12.5", or anything of 7 or more characters.
            if (text.Length < 7 && text.IndexOf(".") < 0)
            {
                text += ".00";
            }
            else if (text.Length == 3 && text.IndexOf(".") > 0)
            {
                text += "0";
            }

        }


    }
}
