/*
 * Handles three point-of-sale dialogs that work on shared state reached through Program. BankCard
 * records a card payment against Program.WindowPayment's sale: it checks the amount against
 * sell.duein, updates received, duein and change, appends the current PaymentDetail to paydetail
 * and starts a fresh detail. BarcodePrint loads per-store print settings when shown, then renders
 * a barcode bitmap for each item in Program.main.MBillItemsList. It prints these in rows of
 * PrintColNum labels, and its PrintPage handler draws whatever the row buffers hold at each Print
 * call. CashierBegin sends a cash-drawer amount and operation type through
 * ClientSynRequest.CashierOperation and saves the returned id as a system parameter.
 */
namespace NordeRia.Ui.Main
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Data.SQLite;
    using Newtonsoft.Json;
    using Dapper;
    using NordeRia.Service;
    using NordeRia.Entity;
    using NordeRia.Controls;


    //银行卡支付
    public partial class BankCard : NewWindow
    {
        //待支付
        private decimal m_total;
        public virtual decimal total
        {
            get { return m_total; }
            set
            {
                m_total = value;
                NotifyPropertyChanged("total");
            }
        }
        //提示信息
        private string m_Tips = string.Empty;
        public virtual string Tips
        {
            get { return m_Tips; }
            set
            {
                m_Tips = value;
                NotifyPropertyChanged("Tips");
            }
        }

        public BankCard()
        {
            InitializeComponent();
        }

        //确定支付
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order and stop at the first failure, setting Tips: the amount must be
            // above zero, must not exceed what is still due, and a non-blank card code must be
            // present in detail.bak.
            if (Program.WindowPayment.sell.duein <= 0)
            {
                this.Close();
            }
            if (total <= 0)
            {
                this.Tips = Constants.PaymentHigherZero;
                return;
            }
            if (total > Program.WindowPayment.sell.duein)
            {
                this.Tips = Constants.PaymentPayHigherDuein;
                return;
            }
            if (string.IsNullOrEmpty(Program.WindowPayment.detail.bak) || Program.WindowPayment.detail.bak.Trim() == string.Empty)
            {
                this.Tips = Constants.BankCardCodeInput;
                return;
            }
            //pole displayer
            PoleDisplayer.Display(this.total.ToString(), PoleDisplayType.Payment);
            //实收支付
            if (total >= Program.WindowPayment.sell.duein)
            {
                //小票
                Program.WindowPayment.sell.received = Program.WindowPayment.sell.received + total;
                Program.WindowPayment.sell.duein = 0;
                Program.WindowPayment.sell.change = Program.WindowPayment.sell.received - Program.WindowPayment.sell.total;
                Program.WindowPayment.detail.total = total;
                Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                Program.WindowPayment.detail.paymethod = paymentmethod.BankCard;
                Program.WindowPayment.detail.rowno = (Program.WindowPayment.paydetail.Count + 1);
                // rowno is the count before adding plus one, so rows are numbered from 1 in the
                // order they are added.
                Program.WindowPayment.paydetail.Add(Program.WindowPayment.detail);
                Program.WindowPayment.UpdatePaymentDB();

                // A new PaymentDetail is created after adding so the object just stored in
                // paydetail is not changed by later payments.
                Program.WindowPayment.detail = new PaymentDetail();
                Program.WindowPayment.detail.total = 0;
                Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                Close();
            }
            //部分支付
            else
            {
                //小票
                Program.WindowPayment.sell.received = Program.WindowPayment.sell.received + total;
                Program.WindowPayment.sell.duein = Program.WindowPayment.sell.total - Program.WindowPayment.sell.received;
                Program.WindowPayment.sell.change = 0;
                Program.WindowPayment.detail.total = total;
                Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                Program.WindowPayment.detail.paymethod = paymentmethod.BankCard;
                Program.WindowPayment.detail.rowno = (Program.WindowPayment.paydetail.Count + 1);
                Program.WindowPayment.paydetail.Add(Program.WindowPayment.detail);

                Program.WindowPayment.detail = new PaymentDetail();
                Program.WindowPayment.detail.total = Program.WindowPayment.sell.duein;
                Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();

                this.total = (decimal)Program.WindowPayment.detail.total;
            }
        }
        //窗口载入
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Controls inside grid bind to Program.WindowPayment's members, while the tips text
            // and the amount bind to this window.
            this.DataContext = this;
            grid.DataContext = Program.WindowPayment;
            txtTips.DataContext = this;
            TxtNow.DataContext = this;

            // The amount starts as the full sum still due. The card code is cleared so a code left
            // from an earlier payment cannot pass the check in ButtonOK_Click.
            this.total       = (decimal)Program.WindowPayment.sell.duein;
            Program.WindowPayment.detail.bak        = string.Empty;
            this.Tips        = Constants.BankCardCodeInput;
        }
        //窗口关闭
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }


    //条码打印
    public partial class BarcodePrint : NewWindow
    {
        #region Fields & .ctor
        private List<string> m_PrintType;
        public virtual List<string> PrintType
        {
            get { return m_PrintType; }
            set
            {
                m_PrintType = value;
                NotifyPropertyChanged("PrintType");
            }
        }
        private List<string> m_LocalPrinters;
        public virtual List<string> LocalPrinters
        {
            get { return m_LocalPrinters; }
            set
            {
                m_LocalPrinters = value;
                NotifyPropertyChanged("LocalPrinters");
            }
        }
        private string m_SelectPrintType;
        public virtual string SelectPrintType
        {
            get { return m_SelectPrintType; }
            set
            {
                m_SelectPrintType = value;
                NotifyPropertyChanged("SelectPrintType");
            }
        }
        private string m_SelectPrinter;
        public virtual string SelectPrinter
        {
            get { return m_SelectPrinter; }
            set
            {
                m_SelectPrinter = value;
                NotifyPropertyChanged("SelectPrinter");
            }
        }
        /// <summary>
        /// Default of three labels per row, used until InitData replaces it with the saved value.
        /// </summary>
        private int m_PrintColNum = 3;
        public virtual int PrintColNum
        {
            get { return m_PrintColNum; }
            set
            {
                m_PrintColNum = value;
                NotifyPropertyChanged("PrintColNum");
            }
        }
        private string m_PrintNum;
        public virtual string PrintNum
        {
            get { return m_PrintNum; }
            set
            {
                m_PrintNum = value;
                NotifyPropertyChanged("PrintNum");
            }
        }
        private string m_PrintPrice;
        public virtual string PrintPrice
        {
            get { return m_PrintPrice; }
            set
            {
                m_PrintPrice = value;
                NotifyPropertyChanged("PrintPrice");
            }
        }
        ZXing.Common.EncodingOptions options;
        ZXing.BarcodeWriter writer;
        System.Drawing.Printing.PrintDocument printdocument;
        /// <summary>
        /// BitmapBuffer and ItemsBuffer are parallel lists, one entry per label to print.
        /// FinalPrint reads them by the same index.
        /// </summary>
        private List<System.Drawing.Bitmap> BitmapBuffer;

        /// <summary>
        /// Set to each item in turn while bitmaps are built, so after a print run it holds the last
        /// item.
        /// </summary>
        public BillItems billitem = new BillItems(); //临时用于传值用
        private List<BillItems> ItemsBuffer;

        /// <summary>
        /// Holds one row of labels. FinalPrint fills it before each Print call, and
        /// printdocument_PrintPage draws from it.
        /// </summary>
        private List<System.Drawing.Bitmap> PrtBitmapBuffer;
        private List<BillItems> PrtItemsBuffer;
        public BarcodePrint()
        {
            InitializeComponent();
            this.Loaded += Window_Loaded;
        }
        #endregion

        #region function
        //初始化
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化select
            PrintType = new List<string>();
            // These seven names are the values ShortCutPrint's switch maps to ZXing formats.
            PrintType.Add("EAN8");
            PrintType.Add("EAN13");
            PrintType.Add("EAN128");
            PrintType.Add("Code39");
            PrintType.Add("Code128");
            PrintType.Add("UPCVersionA");
            PrintType.Add("Interleaved20f5");
            //本地打印机列表
            LocalPrinters = LptControl.GetLocalPrinters();

            // printdocument is created only here, so ShortCutPrint and FinalPrint need the window
            // to have loaded first.
            printdocument = new System.Drawing.Printing.PrintDocument();
            printdocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(printdocument_PrintPage);
            this.InitData();
        }
        /// <summary>
        /// Reads the saved settings for the logged-in store. long.Parse throws if the store id is
        /// not numeric. A missing type falls back to EAN13 and a missing printer to the system
        /// default.
        /// </summary>
        void InitData()
        {
            string storeId = BaseService.GetLoginStoreId();
            SelectPrintType = BaseService.GetSysparmKeyValue(long.Parse(storeId), Constants.BarcodePrintType);
            if(string.IsNullOrWhiteSpace(SelectPrintType))
                SelectPrintType = "EAN13";

            SelectPrinter = BaseService.GetSysparmKeyValue(long.Parse(storeId), Constants.BarcodePrinter);
            if(string.IsNullOrWhiteSpace(SelectPrinter))
                SelectPrinter = LptControl.DefaultPrinter();  

            string numcol = BaseService.GetSysparmKeyValue(long.Parse(storeId), Constants.BarcodePrintColNum);
            int n;
            int.TryParse(numcol, out n);
            // A missing, unparsable, zero or negative column count becomes 3. For example "abc"
            // makes TryParse set n to 0, so 3 is used.
            if (n <= 0)
                n = 3;
            PrintColNum = n;

            PrintNum = BaseService.GetSysparmKeyValue(long.Parse(storeId), Constants.BarcodePrintNum);
            PrintPrice = BaseService.GetSysparmKeyValue(long.Parse(storeId), Constants.BarcodePrintPrice);
        }
        /// <summary>
        /// Writes the five current settings back for the store. It runs only after a print run gets
        /// through FinalPrint.
        /// </summary>
        void SavePara()
        {
            string storeId = BaseService.GetLoginStoreId();
            CompareSynVersion.UpdateSysParams(new List<Sysparms>() { 
                new Sysparms(long.Parse(storeId), Constants.BarcodePrintType, SelectPrintType),
                new Sysparms(long.Parse(storeId), Constants.BarcodePrinter, SelectPrinter),
                new Sysparms(long.Parse(storeId), Constants.BarcodePrintColNum, PrintColNum.ToString()),
                new Sysparms(long.Parse(storeId), Constants.BarcodePrintNum, PrintNum), 
                new Sysparms(long.Parse(storeId), Constants.BarcodePrintPrice, PrintPrice)});
        }
        void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
        //热键打印
        public void ShortCutPrint()
        {
            if (Program.main.MBillItemsList.Count <= 0)
            {
                CMessageBox.Show("请选择需要打印的商品！");
                return;
            }
            if (string.IsNullOrWhiteSpace(SelectPrintType))
            {
                CMessageBox.Show("请选择条码类型！");
                return;
            }
            if (string.IsNullOrWhiteSpace(SelectPrinter))
            {
                CMessageBox.Show("请选择打印机！");
                return;
            }
            int printnum;
            // PrintNum is the copy count per item. A value of zero or less passes this check but
            // adds no labels in the loop below.
            if (!int.TryParse(PrintNum, out printnum))
            {
                CMessageBox.Show("请输入打印份数！");
                return;
            }
            // The checkbox's trigger only shows the saved value, so its state is read here.
            PrintPrice = chkPrtPrice.IsChecked == true ? "1" : "0";

            //设置打印机
            printdocument.PrinterSettings.PrinterName = SelectPrinter;

            BitmapBuffer = new List<System.Drawing.Bitmap>();
            ItemsBuffer = new List<BillItems>();
            foreach (BillItems bi in Program.main.MBillItemsList)
            {
                billitem = bi;
                string barcontent = billitem.GoodsCode;
                options = new ZXing.Common.EncodingOptions
                {
                    Width = this.pictureBox.Width,
                    Height = this.pictureBox.Height
                };
                writer = new ZXing.BarcodeWriter();
                // EAN128 and Code128 both map to CODE_128, Interleaved20f5 maps to ITF, and any
                // other text falls back to EAN_13.
                switch (SelectPrintType)
                {
                    case "EAN8": writer.Format = ZXing.BarcodeFormat.EAN_8; break;
                    case "EAN13": writer.Format = ZXing.BarcodeFormat.EAN_13; break;
                    case "EAN128": writer.Format = ZXing.BarcodeFormat.CODE_128; break;
                    case "Code39": writer.Format = ZXing.BarcodeFormat.CODE_39; break;
                    case "Code128": writer.Format = ZXing.BarcodeFormat.CODE_128; break;
                    case "UPCVersionA": writer.Format = ZXing.BarcodeFormat.UPC_A; break;
                    case "Interleaved20f5": writer.Format = ZXing.BarcodeFormat.ITF; break;
                    default: writer.Format = ZXing.BarcodeFormat.EAN_13; break;
                }
                writer.Options = options;
                try
                {
                    // If writer.Write throws, for example on a code the chosen format cannot
                    // encode, the item is skipped. If only the Save throws, its copies are already
                    // in the buffers.
                    System.Drawing.Bitmap bitmap = writer.Write(barcontent);
                    this.pictureBox.Image = bitmap;
                    // Each bitmap is added once per copy. Example: 3 items with printnum 2 give 6
                    // labels, with each item's copies next to each other.
                    for (int j = 1; j <= printnum; j++)
                    {
                        BitmapBuffer.Add(bitmap);
                        ItemsBuffer.Add(billitem);
                    }
                    // The same file name is used for every item, so BARCODE.png ends up holding
                    // the last item's bitmap.
                    string fname = System.Environment.CurrentDirectory + "\\BARCODE.png";
                    bitmap.Save(fname, System.Drawing.Imaging.ImageFormat.Png);
                }
                catch (System.Exception ex)
                {
                    continue;
                }
            }
            FinalPrint();
        }
        //最终打印
        public void FinalPrint()
        {
            int j = 0;
            PrtBitmapBuffer = new List<System.Drawing.Bitmap>();
            PrtItemsBuffer = new List<BillItems>();
            foreach (System.Drawing.Bitmap bp in BitmapBuffer)
            {
                PrtBitmapBuffer.Add(bp);
                PrtItemsBuffer.Add(ItemsBuffer[j]);
                // j counts labels taken so far and also indexes ItemsBuffer, keeping each item
                // with its bitmap. Each full row of PrintColNum labels is printed, then the row
                // buffers are emptied. Example: 7 labels with 3 columns print at j = 3 and j = 6,
                // and the single remaining label prints after the loop.
                j++;

                //打印
                if ((j % this.PrintColNum) == 0)
                {
                    try
                    {
                        printdocument.Print(); 
                    }
                    catch (System.Exception ex)
                    {
                        // A failed row stops printing; the window stays open and nothing is saved.
                        CMessageBox.Show("打印失败：" + ex.Message);
                        return;
                    }
                    PrtBitmapBuffer.Clear();
                    PrtItemsBuffer.Clear();
                }
            }
            if (PrtBitmapBuffer.Count > 0)
            {
                printdocument.Print();
            }
            // Settings are saved and DialogResult set only after every row has printed.
            this.SavePara();
            this.DialogResult = true;
            this.Close();
        }
        //打印
        private void printdocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            using System.Drawing.Font font = new System.Drawing.Font("宋体", 10, System.Drawing.FontStyle.Regular);
            using System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            // pos is the x position of the current label. Each label after the first moves right
            // by the label width plus 18. Example: width 150 gives x positions 13, 181 and 349.
            // The handler never sets HasMorePages, so each Print call produces one page.
            int i = 0, pos = 13;
            foreach (System.Drawing.Bitmap bp in PrtBitmapBuffer)
            {
                if (i > 0)
                    pos = pos + this.pictureBox.Width + 18;  
                try
                {
                    e.Graphics.DrawImage(bp, pos, 3);
                }
                catch (Exception ex)
                {
                }
                string goodsname = PrtItemsBuffer[i].GoodsName;
                // The "####.00" format has no required digit before the point: 12.5 gives "12.50",
                // while 0.5 gives ".50".
                string sellprice = PrtItemsBuffer[i].Sellprice.ToString("####.00");
                if (PrintPrice == "1")
                {
                    // With price shown, the price is placed near the right edge of the label,
                    // estimating 6 units per character. The name starts at the left edge, both
                    // below the bitmap. Example: width 150 and "12.50" give 150 - 30 - 5 = 115.
                    int rpos = this.pictureBox.Width - sellprice.Length * 6 - 5;
                    e.Graphics.DrawString(sellprice, font, brush, pos + rpos, this.pictureBox.Height + 8);
                    e.Graphics.DrawString(goodsname, font, brush, pos, this.pictureBox.Height + 8);
                }
                else
                {
                    // Without price, the name is roughly centred, estimating 9 units per
                    // character. Example: width 150 and a 4-character name give rpos 114, so the
                    // name starts 57 units into the label.
                    int rpos = (this.pictureBox.Width < goodsname.Length * 9) ? this.pictureBox.Width : this.pictureBox.Width - goodsname.Length * 9;
                    e.Graphics.DrawString(goodsname, font, brush, pos + rpos/2, this.pictureBox.Height + 8);
                }
                i++;
            }
        }
        #endregion
    }

    //收银登陆
    public partial class CashierBegin : NewWindow
    {
        #region Fields & .ctor
        private int m_CurAmount;
        public int CurAmount
        {
            get { return m_CurAmount; }
            set
            {
                m_CurAmount = value;
                NotifyPropertyChanged("CurAmount");
            }
        }

        //入账方式，1实时存钱，2实时提现，3交班对账
        private int m_Stype;
        public int Stype
        {
            get { return m_Stype; }
            set
            {
                m_Stype = value;
                NotifyPropertyChanged("Stype");
            }
        }

        /// <summary>
        /// type selects the operation sent to the server and, for 3, the labels shown on load.
        /// </summary>
        public CashierBegin(int type)
        {
            InitializeComponent();
            this.Stype = type;
        }
        #endregion

        #region function
        //热键开钱箱
        public void ShortCutOpenDrawer()
        {
            LptControl.PushDrawer();
        } 
        //初始化
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
            if (this.Stype == 3)
            {
                xCashierName.Text = "交班钱箱余额";
                xCashierTitle.Text = "交班对账";
            }
        }
        //保存交班信息
        void BtnShortCutOK_Click(object sender, RoutedEventArgs e)
        {
            // Only positive amounts are accepted, for every type.
            if (this.CurAmount <= 0)
            {
                CMessageBox.Show(Constants.CashierWithdrawWarning);
                return;
            }
            string cashierInterId = BaseService.GetCashierInterId();
            // The success message is shown whether or not an id comes back. The id is saved only
            // when it is non-empty, under store id 0 rather than the login store.
            string enterid = ClientSynRequest.CashierOperation(cashierInterId, this.CurAmount, this.Stype);
            if (!string.IsNullOrEmpty(enterid))
            {
                Sysparms entersys = new Sysparms(0, Constants.CashierEnterId, enterid);
                CompareSynVersion.SaveSysParams(entersys);
            }
            CMessageBox.Show(Constants.SaveSuccessful);
            this.Close();
        }
        //交班取消
        void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
