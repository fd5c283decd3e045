using System.IO.Ports;

namespace NordeRia.Service
{
    /// <summary>
    /// Opens COM2 at 2400 baud, writes and closes on every call. A serial port can be held by one
    /// SerialPort at a time, so this fails while PoleDisplayer has COM2 open. Exceptions reach the
    /// caller; the port is disposed either way.
    /// </summary>
    public class SerialControl
    {

        /// <summary>
        /// 显示数据
        /// </summary>
        /// <param name="data">需要显示的数据</param>
        public static void DisplayData(string data, CustomerDisplayType _displayType)
        {
            using SerialPort sp = new SerialPort();   //打开串口
            sp.PortName = "COM2";               //串口设置为COM2，此参数必须实际设置，否则出错
            sp.BaudRate = 2400;                 //波特率设置为2400，此参数必须实际设置，否则出错
            sp.StopBits = StopBits.One;         //StopBits：设置每个字节的标准停止位数。
            sp.DataBits = 8;                    //DataBits：设置每个字节的标准数据位长度（四位、五位、六位、七位或八位）。
            sp.Open();
            // Form feed (12) clears the display before each command.
            sp.WriteLine(((char)12).ToString());//进行清屏
            // The enum value is sent as its digit, e.g. Price sends "2", as in PoleDisplayer's ESC s n,
            // followed by 0x01.
            string scope = ((char)0x1b).ToString() + "s" + (int)_displayType + (char)0x01; //生成指令字符串,1b:表示ESC.
            sp.WriteLine(scope);                                                      //写入指令
            if (!string.IsNullOrEmpty(data))
            {
                sp.WriteLine(data);                                                   //写入数据
            }
            sp.Close();                                                               //关闭串口

        }

        /// <summary>
        /// 顾客显示单价
        /// </summary>
        /// <param name="price">价格</param>
        public static void ShowPrice(string price)
        {
            using SerialPort sp = new SerialPort();   //打开串口
            sp.PortName = "COM2";               //串口设置为COM2，此参数必须实际设置，否则出错
            sp.BaudRate = 2400;                 //波特率设置为2400，此参数必须实际设置，否则出错
            sp.StopBits = StopBits.One;         //StopBits：设置每个字节的标准停止位数。
            sp.DataBits = 8;                    //DataBits：设置每个字节的标准数据位长度（四位、五位、六位、七位或八位）。
            sp.Open();
            sp.WriteLine(((char)12).ToString());//进行清屏

            // Here the mode is the digit "1", as in PoleDisplayer's ESC s n.
            string scope = ((char)0x1b).ToString() + "s" + "1";//进行显示单价操作
            sp.WriteLine(scope);

            // Sends ESC QA, the price, then a carriage return; WriteLine adds its line terminator
            // after that.
            scope = ((char)0x1b).ToString() + "QA" + price + (char)0x0d;//进行显示价格操作
            sp.WriteLine(scope);
            sp.Close();//关闭串口

        }

        /// <summary>
        /// 客显指令
        /// </summary>
        public enum CustomerDisplayType
        {
            /// <summary>
            /// 清屏
            /// </summary>
            Clear = 1,
            /// <summary>
            /// 显示单价
            /// </summary>
            Price = 2,
            /// <summary>
            /// 显示本次合计
            /// </summary>
            Total = 3,
            /// <summary>
            /// 显示顾客交款金额
            /// </summary>
            Receive = 4,
            /// <summary>
            /// 显示找赎金额
            /// </summary>
            Change = 5,
        }
    }
}
