/*
 * Runs the main cashier window. It holds the open bill (rows, member, salesclerk, sale or return
 * mode) and keeps the totals, the customer pole display and the second screen up to date. Scanned
 * codes go through AddGoodsByCode, and each change to the rows ends in CalculateTotalPrice.
 * Function buttons and key bindings are built from the stored shortcut settings. Each one sends
 * ShortCutCommand with the name of a public ShortCut method, such as ShortCutPay. A 30-second
 * timer checks the network on a background thread, uploads sales and refreshes the mall-order
 * count, and a serial-port scale feeds weight. ShortCutPay opens Payment, which reads the bill
 * back from this window, and clears the bill once it is paid.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// 收银主界面
    /// </summary>
    public partial class PosMain : NewWindow
    {
        #region 属性
        /// <summary>
        /// Child windows such as Member and Payment read or replace this. BuildBillItem and
        /// RepriceBillItem are passed it for member pricing.
        /// </summary>
        private memberinfo m_meminfo;
        /// <summary>
        /// 当前单据的会员，null 为散客
        /// </summary>
        public memberinfo meminfo
        {
            get { return m_meminfo; }
            set { m_meminfo = value; NotifyPropertyChanged("meminfo"); }
        }

        private ObservableCollection<BillItems> m_MBillItemsList;
        /// <summary>
        /// 购物清单
        /// </summary>
        public ObservableCollection<BillItems> MBillItemsList
        {
            get { return m_MBillItemsList; }
            set { m_MBillItemsList = value; NotifyPropertyChanged("MBillItemsList"); }
        }

        /// <summary>
        /// Backing field for CurrentBillItem. The setter keeps IsSelected true on this row only.
        /// </summary>
        private BillItems m_CurrentBillItem;
        /// <summary>
        /// 当前选中的商品行
        /// </summary>
        public BillItems CurrentBillItem
        {
            get { return m_CurrentBillItem; }
            set
            {
                // Deselects the old row before marking the new one. Setting the same row again
                // keeps it selected, and null deselects every row.
                if (m_CurrentBillItem != null && m_CurrentBillItem != value)
                {
                    m_CurrentBillItem.IsSelected = false;
                }
                m_CurrentBillItem = value;
                if (m_CurrentBillItem != null)
                {
                    m_CurrentBillItem.IsSelected = true;
                }
                NotifyPropertyChanged("CurrentBillItem");
            }
        }

        /// <summary>
        /// Payment reads this when it opens and uses the absolute value.
        /// </summary>
        private decimal m_totalprice;
        /// <summary>
        /// 合计金额，退货为负
        /// </summary>
        public decimal totalprice
        {
            get { return m_totalprice; }
            set { m_totalprice = value; NotifyPropertyChanged("totalprice"); }
        }

        private int m_ItemCount;
        /// <summary>
        /// 行数
        /// </summary>
        public int ItemCount
        {
            get { return m_ItemCount; }
            set { m_ItemCount = value; NotifyPropertyChanged("ItemCount"); }
        }

        private decimal m_TotalNum;
        /// <summary>
        /// 件数
        /// </summary>
        public decimal TotalNum
        {
            get { return m_TotalNum; }
            set { m_TotalNum = value; NotifyPropertyChanged("TotalNum"); }
        }

        private bool m_IsOnline;
        /// <summary>
        /// 是否联网
        /// </summary>
        public bool IsOnline
        {
            get { return m_IsOnline; }
            // OnlineText is derived from this flag, so its change is announced together with the
            // flag's.
            set { m_IsOnline = value; NotifyPropertyChanged("IsOnline"); NotifyPropertyChanged("OnlineText"); }
        }

        public string OnlineText
        {
            get { return m_IsOnline ? "在线" : "离线"; }
        }

        private string m_BillId;
        /// <summary>
        /// 当前单号
        /// </summary>
        public string BillId
        {
            get { return m_BillId; }
            set { m_BillId = value; NotifyPropertyChanged("BillId"); }
        }

        private tradetype m_type = tradetype.sale;
        /// <summary>
        /// 销售 / 退货模式
        /// </summary>
        public tradetype type
        {
            get { return m_type; }
            // TradeTypeText shows "退货模式" only in return mode, so it is notified together with
            // type.
            set { m_type = value; NotifyPropertyChanged("type"); NotifyPropertyChanged("TradeTypeText"); }
        }

        public string TradeTypeText
        {
            get { return m_type == tradetype.retreat ? "退货模式" : ""; }
        }

        /// <summary>
        /// ShortCutPay sets 1 while paying and 2 after a paid sale, and ResetPaymentState sets it
        /// back to 0. The value 2 stays until the next scan, recall or mode switch.
        /// </summary>
        private int m_type1;
        /// <summary>
        /// 副屏付款状态：0 无，1 付款中，2 付款完成
        /// </summary>
        public int type1
        {
            get { return m_type1; }
            set { m_type1 = value; NotifyPropertyChanged("type1"); }
        }

        private Visibility m_isshowchange = Visibility.Collapsed;
        /// <summary>
        /// 副屏付款面板是否显示
        /// </summary>
        public Visibility isshowchange
        {
            get { return m_isshowchange; }
            set { m_isshowchange = value; NotifyPropertyChanged("isshowchange"); }
        }

        private decimal m_weight;
        /// <summary>
        /// 电子秤当前重量
        /// </summary>
        public decimal weight
        {
            get { return m_weight; }
            set { m_weight = value; NotifyPropertyChanged("weight"); }
        }

        private employeeInfo m_employeeinfo;
        /// <summary>
        /// 营业员
        /// </summary>
        public employeeInfo employeeinfo
        {
            get { return m_employeeinfo; }
            set { m_employeeinfo = value; NotifyPropertyChanged("employeeinfo"); NotifyPropertyChanged("EmployeeName"); }
        }

        public string EmployeeName
        {
            get { return m_employeeinfo == null ? "" : m_employeeinfo.name; }
        }

        private bool m_Printer;
        /// <summary>
        /// 是否配置了小票打印机
        /// </summary>
        public bool Printer
        {
            get { return m_Printer; }
            set { m_Printer = value; NotifyPropertyChanged("Printer"); }
        }

        private string m_PrinterPort;
        /// <summary>
        /// 小票打印机端口
        /// </summary>
        public string PrinterPort
        {
            get { return m_PrinterPort; }
            set { m_PrinterPort = value; NotifyPropertyChanged("PrinterPort"); }
        }

        private string m_StoreName;
        public string StoreName
        {
            get { return m_StoreName; }
            set { m_StoreName = value; NotifyPropertyChanged("StoreName"); }
        }

        private string m_CashierName;
        public string CashierName
        {
            get { return m_CashierName; }
            set { m_CashierName = value; NotifyPropertyChanged("CashierName"); }
        }

        private int m_SuspendCount;
        /// <summary>
        /// 挂单数
        /// </summary>
        public int SuspendCount
        {
            get { return m_SuspendCount; }
            set { m_SuspendCount = value; NotifyPropertyChanged("SuspendCount"); }
        }

        private int m_MallOrderCount;
        /// <summary>
        /// 待接单的商城订单数
        /// </summary>
        public int MallOrderCount
        {
            get { return m_MallOrderCount; }
            set { m_MallOrderCount = value; NotifyPropertyChanged("MallOrderCount"); }
        }
        #endregion

        /// <summary>
        /// The serial number behind BillId. UpdateOrderNo saves it before fetching the next one.
        /// </summary>
        private long m_orderno;
        /// <summary>
        /// Set only in ShortCutExit. Until then Window_Closing cancels every close request and
        /// sends it to the exit confirmation.
        /// </summary>
        private bool m_exit;
        /// <summary>
        /// True while a background online check runs, so timer ticks and manual calls never start a
        /// second one at the same time.
        /// </summary>
        private bool m_checking;
        private DispatcherTimer onlineTimer = new DispatcherTimer();
        private SerialPort scalePort;
        /// <summary>
        /// Passed by reference to ReadScaleWeight on each DataReceived event, so it can carry
        /// partial scale data from one serial read to the next.
        /// </summary>
        private string scaleBuffer = "";
        private ObservableCollection<shortcutkeyinfo> shortcutkeyinfoList = new ObservableCollection<shortcutkeyinfo>();
        /// <summary>
        /// Matches digits, a point and one or two decimals. "12.5" and "3.99" match; "12", ".5" and
        /// "1.234" do not.
        /// </summary>
        private static readonly Regex TempGoodsRegex = new Regex(@"^\d+\.\d{1,2}$");

        public PosMain()
        {
            InitializeComponent();
            MBillItemsList = new ObservableCollection<BillItems>();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Parameters are loaded first because the title, the shortcut keys, the scale and the
            // expiry check all read Program.SysParainfo.
            ParaSetService.GetParaSet(Program.SysParainfo);
            if (Program.promotion == null)
            {
                // The promotion data is built only once per process and kept after that.
                Program.promotion = BaseService.BuildPromotionInfo();
            }
            InitialTopTitleWithoutTotalChange();
            RefreshBillId();
            BindShortCutKey();
            ReloadSuspendBill();
            CalculateTotalPrice();
            OpenScale();
            CheckExpiration();

            onlineTimer.Interval = TimeSpan.FromSeconds(30);
            onlineTimer.Tick += new EventHandler(onlineTimer_Tick);
            onlineTimer.Start();
            // Runs a first check at once instead of waiting 30 seconds for the first tick.
            onlineTimer_Tick(null, null);
            FocusBarCode();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!m_exit)
            {
                // The close is cancelled and ShortCutExit is queued, so the Yes/No question
                // appears after the current close request has been dealt with. Only when
                // ShortCutExit sets m_exit does Shutdown get past this check.
                e.Cancel = true;
                this.Dispatcher.BeginInvoke(new Action(ShortCutExit));
            }
        }

        #region 初始化
        private long LoginStoreId()
        {
            long storeid;
            // Returns 0 when the stored store id is not a number.
            long.TryParse(BaseService.GetLoginStoreId(), out storeid);
            return storeid;
        }

        private void RefreshBillId()
        {
            DateTime now = DateTime.Now;
            // The serial number and the bill id are both taken from the same moment, so the date
            // in the id agrees with the number.
            m_orderno = SaleService.GetOrderNo(LoginStoreId(), now);
            BillId = SaleService.BuildBillId(now, m_orderno);
        }

        /// <summary>
        /// 按保存的快捷键设置（没有则用默认设置）生成功能按钮并绑定按键
        /// </summary>
        private void BindShortCutKey()
        {
            ShortCutKeyService.BuildKeys();
            shortcutkeyinfoList.Clear();
            DbService.GetParamsForShorCutKey(BaseService.GetLoginStoreId(), Constants.SHORT_CUT_KEY, shortcutkeyinfoList);
            if (shortcutkeyinfoList.Count == 0)
            {
                // Falls back to the default keys when this store has no saved settings.
                ShortCutKeyService.GetDefaultShortCutKey(shortcutkeyinfoList);
            }
            RoutedUICommand command = (RoutedUICommand)this.FindResource("ShortCutCommand");
            Style style = (Style)this.FindResource("FunButtonStyle");
            // Removes only the bindings that use ShortCutCommand, walking backwards so that
            // RemoveAt does not shift the next index to check. Running this again after
            // ShortKeySetting therefore does not pile up duplicate keys.
            for (int i = this.InputBindings.Count - 1; i >= 0; i--)
            {
                if (this.InputBindings[i].Command == command)
                {
                    this.InputBindings.RemoveAt(i);
                }
            }
            // 条码框自带 Delete、Home、End、PageUp 等编辑键，同样的按键也绑在条码框上才先于它生效
            TxtBarCode.InputBindings.Clear();
            MainFunPanel.Children.Clear();
            MoreFunPanel.Children.Clear();
            // Ordered by Id. Ids up to 10 go to the main panel and the rest to the More panel.
            foreach (shortcutkeyinfo info in shortcutkeyinfoList.OrderBy(c => c.Id))
            {
                // CommandParameter carries "ShortCut" plus the FunEn enum name. For example, FunEn
                // Pay gives "ShortCutPay".
                string method = "ShortCut" + Enum.GetName(typeof(EnumShortKeyEN), info.FunEn);
                string keytext = "";
                if (info.ShortCutKey != Key.None)
                {
                    KeyBinding binding = new KeyBinding();
                    binding.Command = command;
                    binding.Key = info.ShortCutKey;
                    binding.CommandParameter = method;
                    this.InputBindings.Add(binding);
                    KeyBinding boxbinding = new KeyBinding();
                    boxbinding.Command = command;
                    boxbinding.Key = info.ShortCutKey;
                    boxbinding.CommandParameter = method;
                    TxtBarCode.InputBindings.Add(boxbinding);

                    string keyname = Enum.GetName(typeof(Key), info.ShortCutKey);
                    string keylabel;
                    // The label comes from Program.keys, falling back to the enum name. For
                    // example, F5 with no entry shows "(F5)".
                    if (Program.keys == null || !Program.keys.TryGetValue(keyname, out keylabel) || string.IsNullOrEmpty(keylabel))
                    {
                        keylabel = keyname;
                    }
                    keytext = "(" + keylabel + ")";
                }
                // The Pay function only relabels the fixed BtnPay button and does not get a button
                // of its own.
                if (info.FunEn == EnumShortKeyEN.Pay)
                {
                    BtnPay.Content = "付款" + keytext;
                    continue;
                }
                Button button = new Button();
                button.Command = command;
                button.CommandParameter = method;
                button.Style = style;
                // The button caption is the function's name, with the key label on a second line
                // when a key is bound.
                button.Content = Enum.GetName(typeof(EnumShortKeyCH), info.FunCh) + (keytext.Length > 0 ? "\n" + keytext : "");
                if (info.Id <= 10)
                {
                    MainFunPanel.Children.Add(button);
                }
                else
                {
                    MoreFunPanel.Children.Add(button);
                }
            }
        }

        /// <summary>
        /// 登录时保存的到期日已过则提示（不阻止使用）
        /// </summary>
        private void CheckExpiration()
        {
            string expiration = BaseService.GetSysparmKeyValue(0, Constants.EXPIRATION);
            DateTime date;
            // A date that cannot be parsed shows no tip. The tip is modeless, so the cashier can
            // keep working.
            if (DateTime.TryParse(expiration, out date) && date.Date < DateTime.Now.Date)
            {
                ExpirationTips tips = new ExpirationTips();
                tips.Owner = this;
                tips.Show();
            }
        }

        /// <summary>
        /// 每30秒检查联网；联网时上传未上传的销售并刷新商城订单数
        /// </summary>
        void onlineTimer_Tick(object sender, EventArgs e)
        {
            // Switches to a new bill id once the date has changed, but only while the bill is
            // empty, so an open bill keeps its id. This check runs even when a network check is
            // already in progress.
            if (MBillItemsList.Count == 0 && BillId != null && !BillId.StartsWith(DateTime.Now.ToString("yyyyMMdd")))
            {
                RefreshBillId();
            }
            if (m_checking)
            {
                return;
            }
            m_checking = true;
            // Both values are read on the UI thread before the worker starts. If the check fails
            // or the terminal is offline, mallcount keeps the old count.
            string storeid = BaseService.GetLoginStoreId();
            int mallcount = MallOrderCount;
            Thread thread = new Thread(() =>
            {
                bool online = false;
                try
                {
                    online = ClientSynRequest.CheckIsOnline();
                    if (online)
                    {
                        ClientSynRequest.UploadPaymentInfo();
                        mallcount = ClientSynRequest.GetMallOrderCount(storeid);
                    }
                }
                catch (Exception ex)
                {
                    Log4NetService.HandleException(ex);
                }
                // Results, and the reset of m_checking, are applied on the UI thread, which also
                // releases the guard for the next tick.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsOnline = online;
                    MallOrderCount = mallcount;
                    m_checking = false;
                }));
            });
            thread.IsBackground = true;
            thread.Start();
        }
        #endregion

        #region 电子秤
        private bool ScaleEnabled
        {
            get { return scalePort != null && scalePort.IsOpen; }
        }

        /// <summary>
        /// 按设备设置打开电子秤串口
        /// </summary>
        private void OpenScale()
        {
            // Closes any open port first, so reopening after a device-settings change does not
            // leave the old port open.
            CloseScale();
            string port = Program.SysParainfo.DigitalScalePort;
            // No port is opened when the port is empty or "none", or when the scale type is
            // "无电子秤".
            if (string.IsNullOrEmpty(port) || port.ToLower() == "none" || Program.SysParainfo.DigitalScaleType == "无电子秤")
            {
                return;
            }
            try
            {
                int baudrate;
                if (!int.TryParse(Program.SysParainfo.DigitalScaleBaudRate, out baudrate))
                {
                    // When the baud rate cannot be parsed, 2400 is used. The port is always opened
                    // as 8 data bits, no parity, 1 stop bit.
                    baudrate = 2400;
                }
                scalePort = new SerialPort(port, baudrate, Parity.None, 8, StopBits.One);
                scalePort.DataReceived += new SerialDataReceivedEventHandler(scalePort_DataReceived);
                scalePort.Open();
            }
            catch (Exception ex)
            {
                Log4NetService.HandleException(ex);
                // If opening fails, scalePort becomes null and ScaleEnabled is false, so weighed
                // goods ask for their weight by hand.
                scalePort = null;
            }
        }

        private void CloseScale()
        {
            if (scalePort != null)
            {
                try
                {
                    scalePort.DataReceived -= new SerialDataReceivedEventHandler(scalePort_DataReceived);
                    scalePort.Close();
                }
                catch (Exception ex)
                {
                    Log4NetService.HandleException(ex);
                }
                scalePort = null;
            }
            scaleBuffer = "";
            // Weight is reset so that a reading from before the close is never used for a later
            // item.
            weight = 0;
        }

        void scalePort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                string data = ((SerialPort)sender).ReadExisting();
                decimal value;
                // Runs on the serial port's thread. Only a complete reading reaches weight, and
                // that happens through the Dispatcher.
                if (SaleService.ReadScaleWeight(ref scaleBuffer, data, Program.SysParainfo, out value))
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        weight = value;
                    }));
                }
            }
            catch (Exception ex)
            {
                Log4NetService.HandleException(ex);
            }
        }
        #endregion

        #region 销售
        private void TxtBarCode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // The box is cleared before the code is handled, so it is empty for the next scan
                // even when AddGoodsByCode shows a message.
                case Key.Enter:
                    string code = TxtBarCode.Text.Trim();
                    TxtBarCode.Clear();
                    AddGoodsByCode(code);
                    e.Handled = true;
                    break;
                // Up and Down are caught in the preview stage and move the selected bill row
                // instead of the text caret.
                case Key.Up:
                    MoveCurrentBillItem(-1);
                    e.Handled = true;
                    break;
                case Key.Down:
                    MoveCurrentBillItem(1);
                    e.Handled = true;
                    break;
            }
        }

        private void MoveCurrentBillItem(int step)
        {
            if (MBillItemsList.Count == 0)
            {
                return;
            }
            // With no selected row this goes to the last row whatever the step is. The result is
            // clamped, so with 3 rows, index 0 and a step of -1 it stays at 0.
            int index = CurrentBillItem == null ? MBillItemsList.Count - 1 : MBillItemsList.IndexOf(CurrentBillItem) + step;
            index = Math.Max(0, Math.Min(MBillItemsList.Count - 1, index));
            CurrentBillItem = MBillItemsList[index];
            BillGrid.ScrollIntoView(CurrentBillItem);
        }

        private void BillGrid_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Sends focus back to the barcode box whenever the grid gets it, so scanner input
            // always lands there.
            FocusBarCode();
        }

        private void FocusBarCode()
        {
            // Deferred at Input priority so the focus is set after the current focus change has
            // finished.
            TxtBarCode.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                TxtBarCode.Focus();
            }));
        }

        /// <summary>
        /// 扫码或输入：商品条码、一品多码、条码秤条码，带小数点的金额为临时商品
        /// </summary>
        private void AddGoodsByCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return;
            }
            // Any scan starts a new sale activity, so the payment panel left from the previous
            // sale is hidden.
            ResetPaymentState();
            // Lookup order: normal product codes first, then scale barcodes, then a bare price for
            // a temporary item.
            Goods goods = SaleService.FindGoods(code);
            if (goods != null)
            {
                decimal num = 1;
                bool askweight = false;
                if (SaleService.IsWeighGoods(goods))
                {
                    if (ScaleEnabled)
                    {
                        // When a scale is connected, weighed goods are added only if the scale
                        // shows a weight above zero. Otherwise a message is shown and nothing is
                        // added.
                        if (weight <= 0)
                        {
                            CMessageBox.Show("请将商品放到电子秤上称重！");
                            return;
                        }
                        num = weight;
                    }
                    else
                    {
                        // Without a scale, the row is added with quantity 1, and the weight dialog
                        // opens with that new row already selected.
                        askweight = true;
                    }
                }
                AddGoods(goods, num, false);
                if (askweight)
                {
                    ShowDialogWindow(new Settle(EnumSettle.Number, "请输入重量"));
                }
                return;
            }

            decimal scaleweight;
            decimal amount;
            if (SaleService.ParseScaleBarcode(code, Program.SysParainfo, out goods, out scaleweight, out amount))
            {
                // 只有金额的条码按售价折算重量
                if (scaleweight == 0 && goods.Sellprice > 0)
                {
                    // Weight is worked out from the amount. For example, 12.60 / 8.40 = 1.5,
                    // rounded to 3 decimals. With a price of 0 the weight stays 0.
                    scaleweight = Math.Round(amount / goods.Sellprice, 3);
                }
                AddGoods(goods, scaleweight, true);
                return;
            }

            decimal price;
            // Parsed with the invariant culture and only a decimal point allowed, so "12.50"
            // becomes a temporary item priced 12.50 with quantity 1.
            if (TempGoodsRegex.IsMatch(code) && decimal.TryParse(code, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out price) && price > 0)
            {
                AddBillItem(SaleService.BuildTempBillItem(price, 1, type));
                return;
            }
            CMessageBox.Show("商品[" + code + "]不存在！");
        }

        /// <summary>
        /// 加入商品；开启扫码自动累加时同一商品累加数量
        /// </summary>
        private void AddGoods(Goods goods, decimal num, bool iselectscale)
        {
            // Merging into an existing row happens only when auto-accumulate is "1", the code is
            // not a scale barcode and the product is not a weighed product.
            if (Program.SysParainfo.SystemAutoAccumCount == "1" && !iselectscale && !SaleService.IsWeighGoods(goods))
            {
                // A row counts as the same only with the same Id and code, not from a scale
                // barcode, and in the current mode.
                BillItems same = MBillItemsList.FirstOrDefault(c => c.Id == goods.Id && c.GoodsCode == goods.Code && !c.IsElectScale && c.Type == type);
                if (same != null)
                {
                    // Return rows hold negative quantities, so in return mode a row at -1 becomes
                    // -2 when scanned again.
                    same.GoodsNum += type == tradetype.retreat ? -num : num;
                    same.Caluate();
                    CurrentBillItem = same;
                    BillGrid.ScrollIntoView(same);
                    UpdateBillItems(same, true);
                    CalculateTotalPrice();
                    return;
                }
            }
            // A new row is priced with the current member when one is set.
            BillItems item = SaleService.BuildBillItem(goods, type, num, meminfo);
            if (iselectscale)
            {
                item.IsElectScale = true;
            }
            AddBillItem(item);
        }

        private void AddBillItem(BillItems item)
        {
            // The row must be in the list before AddBillItems runs, because its index is taken
            // from its position in the list.
            MBillItemsList.Add(item);
            AddBillItems(item);
            CurrentBillItem = item;
            CalculateTotalPrice();
        }

        /// <summary>
        /// 已加入清单的商品行：编号、滚动到可见、客显单价、副屏加行
        /// </summary>
        public void AddBillItems(BillItems item)
        {
            // Numbered from 1, so the third row gets Index 3.
            item.Index = MBillItemsList.IndexOf(item) + 1;
            BillGrid.ScrollIntoView(item);
            PoleDisplay(item.GoodsPrice.ToString(), PoleDisplayType.Price);
            if (Program.WindowPosSecondMain != null)
            {
                // Resets the second screen's idle count and puts it back in normal mode before the
                // row and its picture are shown.
                Program.WindowPosSecondMain.idleCount = 0;
                Program.WindowPosSecondMain.setScreenMode("NORMAL");
                Program.WindowPosSecondMain.AddBillItems(item);
                Program.WindowPosSecondMain.setShowItemPic(item, true);
            }
        }

        /// <summary>
        /// 商品行修改后刷新客显与副屏；isnew 为重新扫到该商品
        /// </summary>
        public void UpdateBillItems(BillItems item, bool isnew)
        {
            if (item == null)
            {
                return;
            }
            PoleDisplay(item.GoodsPrice.ToString(), PoleDisplayType.Price);
            if (Program.WindowPosSecondMain != null)
            {
                Program.WindowPosSecondMain.idleCount = 0;
                // Only a re-scanned product brings the second screen back to normal mode and shows
                // its picture. An edit just refreshes the pole display.
                if (isnew)
                {
                    Program.WindowPosSecondMain.setScreenMode("NORMAL");
                    Program.WindowPosSecondMain.setShowItemPic(item, true);
                }
            }
        }

        /// <summary>
        /// 合计金额、行数、件数，客显总价
        /// </summary>
        public void CalculateTotalPrice()
        {
            totalprice = SaleService.GetTotal(MBillItemsList);
            ItemCount = MBillItemsList.Count;
            decimal num = 0;
            // Quantities are added as they are, so return rows count negative and weighed rows add
            // their fractional weight.
            foreach (BillItems item in MBillItemsList)
            {
                num += item.GoodsNum;
            }
            TotalNum = num;
            // An empty bill leaves the pole display unchanged.
            if (MBillItemsList.Count > 0)
            {
                PoleDisplay(totalprice.ToString(), PoleDisplayType.Total);
            }
        }

        /// <summary>
        /// 按当前会员重新计算每行价格（促销、会员价）
        /// </summary>
        public void ReloadPriceByMember()
        {
            // Totals are not updated here. Callers run CalculateTotalPrice afterwards.
            foreach (BillItems item in MBillItemsList)
            {
                SaleService.RepriceBillItem(item, meminfo);
            }
            if (CurrentBillItem != null)
            {
                UpdateBillItems(CurrentBillItem, false);
            }
        }

        private void RenumberBillItems()
        {
            for (int i = 0; i < MBillItemsList.Count; i++)
            {
                MBillItemsList[i].Index = i + 1;
            }
        }

        /// <summary>
        /// 清空当前单据
        /// </summary>
        private void ClearBill()
        {
            // The member and the salesclerk are cleared together with the rows. The trade mode is
            // left as it is.
            MBillItemsList.Clear();
            CurrentBillItem = null;
            meminfo = null;
            employeeinfo = null;
            CalculateTotalPrice();
            if (Program.WindowPosSecondMain != null)
            {
                Program.WindowPosSecondMain.InitialPanel();
            }
        }

        /// <summary>
        /// 上一单付款完成后，开始新单时收起副屏付款信息
        /// </summary>
        private void ResetPaymentState()
        {
            if (type1 != 0)
            {
                // Only when a payment state is showing is it set to 0 and the panel hidden.
                type1 = 0;
                isshowchange = Visibility.Collapsed;
            }
        }

        private void PoleDisplay(string text, PoleDisplayType displaytype)
        {
            string port = Program.SysParainfo.DisplayPort;
            // Nothing is sent when no pole-display port is set or the port is "none".
            if (string.IsNullOrEmpty(port) || port.ToLower() == "none")
            {
                return;
            }
            PoleDisplayer.Display(text, displaytype);
        }

        /// <summary>
        /// 刷新标题栏（门店、收银员、单号、营业员、模式），不改合计
        /// </summary>
        public void InitialTopTitleWithoutTotalChange()
        {
            StoreName = BaseService.GetLoginStoreName();
            CashierName = BaseService.GetLoginCode();
            // These values may have changed without their setters running, so the binding updates
            // are raised by hand.
            NotifyPropertyChanged("BillId");
            NotifyPropertyChanged("EmployeeName");
            NotifyPropertyChanged("TradeTypeText");
            NotifyPropertyChanged("OnlineText");
        }

        /// <summary>
        /// 当前单号用掉后记下流水号并生成下一单号
        /// </summary>
        public void UpdateOrderNo()
        {
            long storeid = LoginStoreId();
            DateTime now = DateTime.Now;
            // The used serial is saved before the next one is fetched, so the next bill id is
            // taken from the saved state.
            SaleService.SaveOrderNo(storeid, m_orderno, now);
            m_orderno = SaleService.GetOrderNo(storeid, now);
            BillId = SaleService.BuildBillId(now, m_orderno);
        }

        /// <summary>
        /// 刷新挂单数
        /// </summary>
        public void ReloadSuspendBill()
        {
            ObservableCollection<Billinfo> bills = new ObservableCollection<Billinfo>();
            // Only the number of held bills is kept. The list itself is thrown away.
            DbService.GetBillInfo((int)LoginStoreId(), bills);
            SuspendCount = bills.Count;
        }

        private void Total_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PaymentInfo info = new PaymentInfo();
            info.Owner = this;
            // Modeless, so the cashier can keep scanning while the payment info is shown.
            info.Show();
        }

        private void BtnMore_Click(object sender, RoutedEventArgs e)
        {
            MoreFunPanel.Visibility = MoreFunPanel.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            BtnMore.Content = MoreFunPanel.Visibility == Visibility.Visible ? "收起" : "更多功能";
        }

        private bool? ShowDialogWindow(Window window)
        {
            // Owner is set only once this window has loaded, because WPF refuses an owner that has
            // not yet been shown.
            if (this.IsLoaded)
            {
                window.Owner = this;
            }
            bool? result = window.ShowDialog();
            // Every dialog returns focus to the barcode box when it closes.
            FocusBarCode();
            return result;
        }

        private bool CheckCurrentBillItem()
        {
            if (CurrentBillItem == null)
            {
                CMessageBox.Show("请先选择商品！");
                return false;
            }
            return true;
        }
        #endregion

        #region---------------快捷键定义------------------
        /// <summary>
        /// 付款
        /// </summary>
        public void ShortCutPay()
        {
            if (MBillItemsList.Count <= 0)
            {
                CMessageBox.Show("请先录入商品！");
                return;
            }
            // Totals are recalculated before the Payment window is built, because its constructor
            // reads totalprice.
            CalculateTotalPrice();
            string billid = BillId;
            // Shows the payment panel on the second screen. Its received and change fields are
            // bound directly to the Payment window.
            type1 = 1;
            isshowchange = Visibility.Visible;
            PoleDisplay(totalprice.ToString(), PoleDisplayType.Payment);

            Payment payment = new Payment();
            Program.WindowPayment = payment;
            if (Program.WindowPosSecondMain != null)
            {
                Program.WindowPosSecondMain.txtreceived.DataContext = payment;
                Program.WindowPosSecondMain.txtchange.DataContext = payment;
            }
            ShowDialogWindow(payment);
            Program.WindowPayment = null;

            // 付款窗口保存销售后单号已推进，或已收齐；清空单据在此
            bool paid = BillId != billid
                || (payment.sell != null && payment.paydetail != null && payment.paydetail.Count > 0 && payment.sell.duein == 0);
            if (paid)
            {
                // When the payment window did not advance the bill id itself, the id is advanced
                // here before the bill is cleared.
                if (BillId == billid)
                {
                    UpdateOrderNo();
                }
                ClearBill();
                type = tradetype.sale;
                // After a paid sale the mode goes back to sale, and type1 stays 2 with the panel
                // visible until ResetPaymentState runs.
                type1 = 2;
                InitialTopTitleWithoutTotalChange();
            }
            else
            {
                // On cancel the payment state is dropped and the bill stays as it was.
                type1 = 0;
                isshowchange = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public void ShortCutNumber()
        {
            if (!CheckCurrentBillItem())
            {
                return;
            }
            ShowDialogWindow(new Settle(EnumSettle.Number, "修改数量"));
        }

        /// <summary>
        /// 改价
        /// </summary>
        public void ShortCutPriceChange()
        {
            if (!CheckCurrentBillItem() || !CheckChangePrice())
            {
                return;
            }
            ShowDialogWindow(new Settle(EnumSettle.PriceChange, "修改单价"));
        }

        /// <summary>
        /// 单品折扣
        /// </summary>
        public void ShortCutDiscount()
        {
            if (!CheckCurrentBillItem() || !CheckChangePrice())
            {
                return;
            }
            ShowDialogWindow(new Settle(EnumSettle.Discount, "单品折扣"));
        }

        private bool CheckChangePrice()
        {
            // Both the store setting and the product flag must allow it. The store needs "1", and
            // a product flagged "0" is refused.
            if (Program.SysParainfo.ChangePrice != "1")
            {
                CMessageBox.Show("门店未允许改价！");
                return false;
            }
            if (CurrentBillItem.PriceChange == "0")
            {
                CMessageBox.Show("该商品不允许改价！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除当前商品行
        /// </summary>
        public void ShortCutDelete()
        {
            if (!CheckCurrentBillItem())
            {
                return;
            }
            // The second screen is updated with the same position before renumbering, so both
            // lists stay in step.
            int index = MBillItemsList.IndexOf(CurrentBillItem);
            MBillItemsList.RemoveAt(index);
            if (Program.WindowPosSecondMain != null)
            {
                Program.WindowPosSecondMain.RemoveBillItems(index);
            }
            RenumberBillItems();
            // Selection moves to the row now at the same position, or to the new last row. For
            // example, deleting index 2 of 3 rows selects index 1, and deleting the only row
            // leaves nothing selected.
            CurrentBillItem = MBillItemsList.Count > 0 ? MBillItemsList[Math.Min(index, MBillItemsList.Count - 1)] : null;
            CalculateTotalPrice();
        }

        /// <summary>
        /// 挂单
        /// </summary>
        public void ShortCutSuspend()
        {
            if (MBillItemsList.Count <= 0)
            {
                CMessageBox.Show("当前没有可挂起的商品！");
                return;
            }
            // The rows are held with the member's code, or "" without a member, under the store
            // id. The bill is cleared only after the held bill number comes back.
            string billno = SaleService.SuspendBill(MBillItemsList, meminfo == null ? "" : meminfo.code, LoginStoreId());
            ClearBill();
            ReloadSuspendBill();
            CMessageBox.Show("挂单成功，挂单号：" + billno);
        }

        /// <summary>
        /// 取单
        /// </summary>
        public void ShortCutRecall()
        {
            // Recalling is refused while the bill has rows. Only an empty bill can receive a held
            // bill.
            if (MBillItemsList.Count > 0)
            {
                CMessageBox.Show("请先结算或挂起当前单据，再取单！");
                return;
            }
            ResetPaymentState();
            ShowDialogWindow(new SuspendBill());
            // Rows may have been added while the dialog was open, so they are renumbered and the
            // totals recalculated afterwards.
            RenumberBillItems();
            CalculateTotalPrice();
        }

        /// <summary>
        /// 会员：输入卡号或读卡
        /// </summary>
        public void ShortCutMember()
        {
            ShowDialogWindow(new MemberRead());
        }

        /// <summary>
        /// 读会员卡
        /// </summary>
        public void ShortCutReadMemCard()
        {
            memberinfo member = ICCardService.ReadCard();
            if (member == null)
            {
                return;
            }
            // A card whose status check is negative is ignored. Otherwise the member is set and
            // every row is repriced before the total is recalculated.
            if (MemberService.CheckMemberStatus(member) < 0)
            {
                return;
            }
            meminfo = member;
            ReloadPriceByMember();
            CalculateTotalPrice();
        }

        /// <summary>
        /// 会员中心
        /// </summary>
        public void ShortCutMemberCenter()
        {
            // Member clears this global when it closes.
            Program.WindowMember = new Member();
            ShowDialogWindow(Program.WindowMember);
        }

        /// <summary>
        /// 营业员
        /// </summary>
        public void ShortCutSalesclerk()
        {
            ShowDialogWindow(new Salesclerk());
        }

        /// <summary>
        /// 退货（按原单）
        /// </summary>
        public void ShortCutRejection()
        {
            Program.WindowRejection = new Rejection();
            ShowDialogWindow(Program.WindowRejection);
            // The title is refreshed afterwards because the return window may have changed what it
            // shows.
            InitialTopTitleWithoutTotalChange();
        }

        /// <summary>
        /// 交易查询
        /// </summary>
        public void ShortCutTransactionQuery()
        {
            ShowDialogWindow(new TransactionQuery());
        }

        /// <summary>
        /// 存钱
        /// </summary>
        public void ShortCutDeposit()
        {
            ShowDialogWindow(new CashierBegin(1));
        }

        /// <summary>
        /// 取款
        /// </summary>
        public void ShortCutWithdraw()
        {
            ShowDialogWindow(new CashierWithdraw());
        }

        /// <summary>
        /// 交班
        /// </summary>
        public void ShortCutHandover()
        {
            ShowDialogWindow(new CashierBegin(3));
        }

        /// <summary>
        /// 对账
        /// </summary>
        public void ShortCutCheckAccount()
        {
            ShowDialogWindow(new CheckAccount());
        }

        /// <summary>
        /// 库存查询
        /// </summary>
        public void ShortCutInventory()
        {
            ShowDialogWindow(new InventoryCheck());
        }

        /// <summary>
        /// 条码打印
        /// </summary>
        public void ShortCutBarcodePrint()
        {
            ShowDialogWindow(new BarcodePrint());
        }

        /// <summary>
        /// 商城订单
        /// </summary>
        public void ShortCutMobileMall()
        {
            ShowDialogWindow(new MobileMall());
            // Checks again at once so the mall-order count reflects any orders just handled.
            onlineTimer_Tick(null, null);
        }

        /// <summary>
        /// 设备设置
        /// </summary>
        public void ShortCutDeviceSetting()
        {
            Program.WindowDeviceSetting = new DeviceSetting();
            ShowDialogWindow(Program.WindowDeviceSetting);
            // The scale port is reopened so that new device settings take effect without a
            // restart.
            OpenScale();
        }

        /// <summary>
        /// 快捷键设置
        /// </summary>
        public void ShortCutShortKeySetting()
        {
            Program.WindowShortKeySetting = new ShortKeySetting();
            ShowDialogWindow(Program.WindowShortKeySetting);
            // Rebuilds the buttons and key bindings from the settings just saved.
            BindShortCutKey();
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public void ShortCutUpdatePwd()
        {
            ShowDialogWindow(new UpdatePwd());
        }

        /// <summary>
        /// 绑定手机：条码框中的号码，空则用登录手机号
        /// </summary>
        public void ShortCutBindMobile()
        {
            string mobile = TxtBarCode.Text.Trim();
            if (string.IsNullOrEmpty(mobile))
            {
                mobile = BaseService.GetLoginShort();
            }
            // The number must have 11 characters and pass IsHandset. The code in the barcode box
            // takes precedence over the login number.
            if (string.IsNullOrEmpty(mobile) || mobile.Length != 11 || !RegExpService.IsHandset(mobile))
            {
                CMessageBox.Show("请在条码框中输入要绑定的手机号码！");
                FocusBarCode();
                return;
            }
            CMessageBoxResult result = CMessageBox.Show("是否绑定手机号码[" + mobile + "]？", "提示", CMessageBoxButton.YesNO);
            if (result != CMessageBoxResult.Yes)
            {
                return;
            }
            // Only when the server accepts the bind is the box cleared and the SMS confirmation
            // window opened.
            if (ClientSynRequest.BindUserMobile(mobile))
            {
                TxtBarCode.Clear();
                ShowDialogWindow(new SmsBinding(mobile));
            }
        }

        /// <summary>
        /// 数据同步
        /// </summary>
        public void ShortCutSync()
        {
            ShowDialogWindow(new LogLoading(false));
            // Parameters and the held-bill count are reloaded after syncing, since the sync may
            // have changed both.
            ParaSetService.GetParaSet(Program.SysParainfo);
            ReloadSuspendBill();
        }

        /// <summary>
        /// 开钱箱
        /// </summary>
        public void ShortCutOpenDrawer()
        {
            LptControl.PushDrawer();
        }

        /// <summary>
        /// 切换销售 / 退货模式
        /// </summary>
        public void ShortCutRetreat()
        {
            // The mode can only be switched on an empty bill, so no bill ever mixes sale and
            // return rows.
            if (MBillItemsList.Count > 0)
            {
                CMessageBox.Show("请先结算或挂起当前单据，再切换退货模式！");
                return;
            }
            ResetPaymentState();
            type = type == tradetype.retreat ? tradetype.sale : tradetype.retreat;
        }

        /// <summary>
        /// 退出收银
        /// </summary>
        public void ShortCutExit()
        {
            string str = MBillItemsList.Count > 0 ? "当前单据还未结算，是否退出收银系统？" : "是否退出收银系统？";
            CMessageBoxResult result = CMessageBox.Show(str, "提示", CMessageBoxButton.YesNO);
            if (result != CMessageBoxResult.Yes)
            {
                FocusBarCode();
                return;
            }
            // m_exit is set before Shutdown so Window_Closing lets the close through. The timer
            // and the scale port are stopped first.
            m_exit = true;
            onlineTimer.Stop();
            CloseScale();
            Application.Current.Shutdown();
        }
        #endregion
    }
}
