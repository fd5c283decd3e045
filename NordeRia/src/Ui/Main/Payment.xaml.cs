/*
 * Settles the current sale. The constructor copies the main window's total, as an absolute value,
 * into a SellInfo whose duein is the amount still owed, and proposes that amount in TxtNow. Cash
 * and other methods are booked by AddPayment: each one appends a PaymentDetail row and lowers
 * duein. Overpayment is allowed only in cash, and the excess becomes change. Bank card,
 * stored-value and wallet payments run in child windows owned by this window. When duein reaches
 * zero, UpdatePaymentDB stores the header, lines and payment rows, prints or opens the drawer,
 * starts a background upload, advances the main order number and schedules the close. Amounts stay
 * positive while paying and are negated for returns only when saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// 收银结算
    /// </summary>
    public partial class Payment : NewWindow
    {
        #region 属性--------------------------
        /// <summary>
        /// Amounts stay positive here while payments are taken. FillSellHeader flips their sign for
        /// a return just before saving.
        /// </summary>
        private SellInfo m_sell;
        /// <summary>
        /// 销售单
        /// </summary>
        public SellInfo sell
        {
            get { return m_sell; }
            set { m_sell = value; NotifyPropertyChanged("sell"); }
        }

        /// <summary>
        /// The pending payment row, whose total is proposed in TxtNow. AddPayment appends this same
        /// object to paydetail and, after a partial payment, replaces it with a new row for the
        /// remaining amount.
        /// </summary>
        private PaymentDetail m_detail;
        /// <summary>
        /// 当前支付
        /// </summary>
        public PaymentDetail detail
        {
            get { return m_detail; }
            set { m_detail = value; NotifyPropertyChanged("detail"); }
        }

        /// <summary>
        /// Rows are numbered from 1 in the order the payments were made. A cash-change row is
        /// appended at save time when there is change.
        /// </summary>
        private ObservableCollection<PaymentDetail> m_paydetail;
        /// <summary>
        /// 已支付明细
        /// </summary>
        public ObservableCollection<PaymentDetail> paydetail
        {
            get { return m_paydetail; }
            set { m_paydetail = value; NotifyPropertyChanged("paydetail"); }
        }

        /// <summary>
        /// Keeps the main window's signed total, which is negative in return mode. sell holds the
        /// absolute value.
        /// </summary>
        private decimal m_totalprice;
        /// <summary>
        /// 打开结算时的单据金额
        /// </summary>
        public decimal totalprice
        {
            get { return m_totalprice; }
            set { m_totalprice = value; NotifyPropertyChanged("totalprice"); }
        }

        private decimal m_discount = 1;
        /// <summary>
        /// 整单折扣，如 0.85
        /// </summary>
        public decimal discount
        {
            get { return m_discount; }
            set { m_discount = value; NotifyPropertyChanged("discount"); }
        }

        /// <summary>
        /// 其他支付方式编码
        /// </summary>
        public int OtherPayMethodCode { get; set; }

        private string m_Tips = string.Empty;
        /// <summary>
        /// 提示信息
        /// </summary>
        public string Tips
        {
            get { return m_Tips; }
            set { m_Tips = value; NotifyPropertyChanged("Tips"); }
        }

        /// <summary>
        /// 销售明细
        /// </summary>
        public ObservableCollection<SellInfoRela> selllist { get; set; }

        /// <summary>
        /// 已结算保存
        /// </summary>
        private bool IsFinished = false;
        #endregion

        public Payment()
        {
            InitializeComponent();
            // The amount box accepts 0 to 9999999999 with two decimals.
            TxtNow.Minimum = 0;
            TxtNow.Maximum = 9999999999;
            TxtNow.DecimalPlaces = 2;

            totalprice = Program.main.totalprice;
            sell = new SellInfo();
            // Math.Abs makes a return bill start out positive. For example, a main total of -35.50
            // gives total 35.50, duein 35.50 and TxtNow "35.50".
            sell.original = Math.Abs(totalprice);
            sell.total = Math.Abs(totalprice);
            sell.received = 0;
            sell.change = 0;
            sell.duein = sell.total;
            paydetail = new ObservableCollection<PaymentDetail>();
            selllist = new ObservableCollection<SellInfoRela>();
            detail = new PaymentDetail();
            detail.total = sell.duein;
            TxtNow.Text = detail.total.ToString();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows the amount due on the customer pole display as soon as the window opens.
            PoleDisplayer.Display(sell.total.ToString(), PoleDisplayType.Total);
            FocusNow();
        }

        private void FocusNow()
        {
            if (!IsFinished)
            {
                // The whole amount is selected so that typing replaces the proposed amount instead
                // of adding to it.
                TxtNow.Focus();
                TxtNow.SelectAll();
            }
        }

        /// <summary>
        /// 还能继续付款
        /// </summary>
        private bool CanPay()
        {
            // Payment stays possible until the sale is saved and while something is still owed.
            return !IsFinished && sell.duein > 0;
        }

        /// <summary>
        /// 退货模式只能现金、银行卡和其他方式退款
        /// </summary>
        private bool IsRetreat()
        {
            // Sets Tips as a side effect. Callers test CanPay first with ||, so this check and its
            // tip run only when a payment would otherwise be possible.
            if (Program.main.type == tradetype.retreat)
            {
                Tips = "退货模式只能使用现金、银行卡或其他方式退款";
                return true;
            }
            return false;
        }

        #region 支付方式--------------------------
        /// <summary>
        /// 现金
        /// </summary>
        public void ShortCutCash()
        {
            // Cash is the one method with no CanPay or return-mode check here. AddPayment still
            // refuses it once the sale is finished.
            AddPayment(paymentmethod.Cash);
        }

        /// <summary>
        /// 银行卡
        /// </summary>
        public void ShortCutBankCard()
        {
            if (!CanPay())
            {
                return;
            }
            // Runs the bank card payment in a modal child window owned by this window. Afterwards
            // only the focus is restored here.
            BankCard bankcard = new BankCard();
            bankcard.Owner = this;
            bankcard.ShowDialog();
            FocusNow();
        }

        /// <summary>
        /// 微信
        /// </summary>
        public void ShortCutWeChat()
        {
            WalletPay("3");
        }

        /// <summary>
        /// 支付宝
        /// </summary>
        public void ShortCutAliPay()
        {
            WalletPay("1");
        }

        /// <summary>
        /// 储值卡
        /// </summary>
        public void ShortCutMemberPay()
        {
            if (!CanPay() || IsRetreat())
            {
                return;
            }
            // Stored-value card payment is refused in return mode by IsRetreat. Otherwise it runs
            // in a modal child window owned by this window.
            MemberPay memberpay = new MemberPay();
            memberpay.Owner = this;
            memberpay.ShowDialog();
            FocusNow();
        }

        /// <summary>
        /// 其他支付方式
        /// </summary>
        public void ShortCutOtherPay()
        {
            if (!CanPay())
            {
                return;
            }
            OtherPayMethod otherpay = new OtherPayMethod();
            otherpay.Owner = this;
            if (otherpay.ShowDialog() == true)
            {
                // The chosen method code is booked with the amount in TxtNow, under the same rules
                // as any non-cash payment.
                AddPayment((paymentmethod)OtherPayMethodCode);
            }
            FocusNow();
        }

        /// <summary>
        /// 整单优惠
        /// </summary>
        public void ShortCutSettle()
        {
            if (!CanPay() || IsRetreat())
            {
                return;
            }
            // The whole-bill discount is allowed only before any payment row exists. Changing the
            // total after a partial payment would make the amounts already received and still owed
            // disagree.
            if (paydetail.Count > 0)
            {
                Tips = "已有付款，不能再整单优惠";
                return;
            }
            PaymentSettle settle = new PaymentSettle();
            settle.Owner = this;
            if (settle.ShowDialog() == true)
            {
                // When the settle dialog returns true, sell.total is shown again on the pole
                // display.
                PoleDisplayer.Display(sell.total.ToString(), PoleDisplayType.Total);
            }
            FocusNow();
        }

        /// <summary>
        /// 支付信息
        /// </summary>
        public void ShortCutPaymentInfo()
        {
            PaymentInfo info = new PaymentInfo();
            info.Owner = this;
            info.ShowDialog();
            FocusNow();
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void ShortCutCancel()
        {
            Close();
        }

        /// <summary>
        /// 微信/支付宝：二维码支付或扫顾客付款码
        /// </summary>
        private void WalletPay(string payway)
        {
            if (!CanPay() || IsRetreat())
            {
                return;
            }
            // The QR-code setting sends both wallets through ShowQianBav2_precreate. Otherwise
            // payway "3" opens the WeChat window and any other value opens the Alipay window.
            if (Program.SysParainfo.WxPayWay == "二维码支付")
            {
                // 二维码按待付金额收款，已付时在 ShowQianBav2_precreate 中记账并保存
                PaymentService.PaymentResult result = PaymentService.ShowQianBav2_precreate(Program.main.BillId, Convert.ToInt32((decimal)sell.duein * 100).ToString(), "", payway);
                if (!result.Success)
                {
                    Tips = "支付失败：" + result.Message;
                }
            }
            else if (payway == "3")
            {
                Program.WindowWeChat = new WeChat();
                Program.WindowWeChat.Owner = this;
                Program.WindowWeChat.ShowDialog();
            }
            else
            {
                Program.WindowAlipay = new Alipay();
                Program.WindowAlipay.Owner = this;
                Program.WindowAlipay.ShowDialog();
            }
            FocusNow();
        }

        /// <summary>
        /// 按本次支付金额记一笔；只有现金可以找零
        /// </summary>
        private void AddPayment(paymentmethod method)
        {
            if (IsFinished)
            {
                return;
            }
            decimal now;
            // Text that cannot be parsed leaves now at 0, which the next check rejects with a tip.
            decimal.TryParse(TxtNow.Text.Trim(), out now);
            if (now <= 0)
            {
                Tips = Constants.PaymentHigherZero;
                return;
            }
            // Only cash may exceed the amount owed. For any other method, now must not be greater
            // than duein.
            if (method != paymentmethod.Cash && now > sell.duein)
            {
                Tips = Constants.PaymentPayHigherDuein;
                return;
            }
            PoleDisplayer.Display(now.ToString(), PoleDisplayType.Payment);
            sell.received = sell.received + now;
            detail.total = now;
            detail.paymethod = method;
            // Numbered from 1 in payment order, so the first payment is row 1.
            detail.rowno = paydetail.Count + 1;
            paydetail.Add(detail);
            // Worked example for a total of 100: paying 30 in cash leaves duein 70 and proposes 70
            // for the next payment. Then paying 100 in cash gives received 130, change 130 - 100 =
            // 30 and duein 0, and the sale is saved. A non-cash payment equal to duein finishes
            // with change 0.
            if (now >= sell.duein)
            {
                sell.change = sell.received - sell.total;
                sell.duein = 0;
                UpdatePaymentDB();
            }
            else
            {
                // 部分支付，剩余金额作为下一笔
                sell.duein = sell.total - sell.received;
                sell.change = 0;
                detail = new PaymentDetail();
                detail.total = sell.duein;
                TxtNow.Text = detail.total.ToString();
                Tips = string.Empty;
                FocusNow();
            }
        }
        #endregion

        #region 保存--------------------------
        /// <summary>
        /// 付清后保存销售单、打印小票、开钱箱、上传，单号加一，稍后关闭窗口；主界面在窗口关闭后清空
        /// </summary>
        public void UpdatePaymentDB()
        {
            // 找零记一行
            if (sell.change > 0)
            {
                // Change is stored as one extra CashChange row after the real payments and is
                // shown on the pole display.
                PaymentDetail changedetail = new PaymentDetail();
                changedetail.total = sell.change;
                changedetail.paymethod = paymentmethod.CashChange;
                changedetail.rowno = paydetail.Count + 1;
                paydetail.Add(changedetail);
                PoleDisplayer.Display(sell.change.ToString(), PoleDisplayType.Change);
            }
            // The header must be filled first: BuildSellLines reads sell.paymethod and
            // sell.CreateTime, which FillSellHeader sets.
            FillSellHeader();
            BuildSellLines();
            DbService.InsertPaymentInfo(sell);
            // The lines and the payment rows get sell.Id only after InsertPaymentInfo has run for
            // the header.
            SetLinesPaymentId();
            DbService.InsertPaymentRelaInfo(selllist);
            List<PaymentDetail> savedetail = SetDetailsPaymentId();
            DbService.InsertPaymentDetailInfo(savedetail);

            // 按设置打印小票并开钱箱
            if (Program.SysParainfo.PaymentAutoShut == "1")
            {
                LptControl.PrintPaymentInfoPushDrawer(sell, savedetail, selllist.ToList(), false, false);
            }
            else
            {
                LptControl.PushDrawer();
            }
            // The upload runs on a background thread, so a slow or missing network does not hold
            // up the checkout.
            UploadPaymentInfo(sell);

            // UpdateOrderNo changes the main window's BillId. PosMain.ShortCutPay compares BillId
            // with the value it saved beforehand to see that this sale was stored.
            Program.main.UpdateOrderNo();
            Program.main.InitialTopTitleWithoutTotalChange();
            IsFinished = true;
            Tips = Constants.PaymentSuccessful;

            // 调用者在此之后还要用到本窗口，所以关闭放到消息队列里
            int seconds;
            // A PaymentShutTime that cannot be parsed counts as 0 seconds, and negative values are
            // raised to 0. The timer fires once, stops itself and closes the window.
            int.TryParse(Program.SysParainfo.PaymentShutTime, out seconds);
            DispatcherTimer ShutTimer = new DispatcherTimer();
            ShutTimer.Interval = TimeSpan.FromSeconds(Math.Max(seconds, 0));
            ShutTimer.Tick += (s, e) =>
            {
                ShutTimer.Stop();
                Close();
            };
            ShutTimer.Start();
        }

        /// <summary>
        /// 退货单金额为负
        /// </summary>
        private void FillSellHeader()
        {
            // int.Parse throws when a login id is not numeric.
            sell.userid = int.Parse(BaseService.GetLoginUserId());
            sell.storeid = int.Parse(BaseService.GetLoginStoreId());
            sell.parentstoreid = int.Parse(BaseService.GetLoginParentStoreId());
            sell.employee = Program.main.employeeinfo != null ? Program.main.employeeinfo.id : 0;
            sell.cashier = int.Parse(BaseService.GetLoginUserId());
            sell.note = Program.main.BillId;
            // paymethod stores the trade type, sale or return. BuildSellLines and
            // SetDetailsPaymentId read it later.
            sell.paymethod = Program.main.type == tradetype.retreat ? tradetype.retreat : tradetype.sale;
            sell.membercode = Program.main.meminfo != null ? Program.main.meminfo.code : null;
            sell.IsUpdate = 0;
            sell.CreateTime = DateTime.Now;
            // Return bills are stored with negative amounts. For example, a return of 35.50 paid
            // with 40.00 cash is saved as total -35.50, received -40.00 and change -4.50.
            if (sell.paymethod == tradetype.retreat)
            {
                sell.total = sell.total * -1;
                sell.original = sell.original * -1;
                sell.received = sell.received * -1;
                sell.change = sell.change * -1;
            }
        }

        /// <summary>
        /// 销售单的可退数量等于销售数量；退货单为 0
        /// </summary>
        private void BuildSellLines()
        {
            SellInfoRela sellrela;
            // The list is cleared first, so building it again never duplicates lines.
            selllist.Clear();
            foreach (BillItems item in Program.main.MBillItemsList)
            {
                sellrela = new SellInfoRela();
                sellrela.rowno = selllist.Count + 1;
                sellrela.productid = item.Id;
                sellrela.shopcode = item.GoodsCode;
                sellrela.goodsname = item.GoodsName;
                sellrela.count = item.GoodsNum;
                // On a sale the whole quantity is recorded as still returnable. On a return that
                // quantity is 0.
                sellrela.Rcount = sell.paymethod == tradetype.sale ? item.GoodsNum : 0;
                sellrela.price = item.GoodsPrice;
                sellrela.original = item.Sellprice;
                sellrela.total = item.TotalPrice;
                sellrela.IsPromo = item.IsPromo;
                sellrela.PromoId = item.PromoId;
                sellrela.CreateTime = sell.CreateTime;
                selllist.Add(sellrela);
            }
        }

        private void SetLinesPaymentId()
        {
            foreach (SellInfoRela item in selllist)
            {
                item.PaymentId = sell.Id;
            }
        }

        /// <summary>
        /// Stamps the header's id and time on every payment row, including the change row. For a
        /// return each total is negated, and a copy of the rows is returned for saving and
        /// printing.
        /// </summary>
        private List<PaymentDetail> SetDetailsPaymentId()
        {
            foreach (PaymentDetail item in paydetail)
            {
                item.PaymentId = sell.Id;
                item.CreateTime = sell.CreateTime;
                if (sell.paymethod == tradetype.retreat)
                {
                    item.total = item.total * -1;
                }
            }
            return paydetail.ToList();
        }

        /// <summary>
        /// 后台检查网络，在线时上传本单及之前未上传的单据
        /// </summary>
        private static void UploadPaymentInfo(SellInfo sellinfo)
        {
            // The method is static and receives the sale as a parameter, so the thread uses that
            // sale object rather than this window.
            Thread UploadThread = new Thread(() =>
            {
                try
                {
                    bool online = ClientSynRequest.CheckIsOnline();
                    // IsOnline belongs to the main window, so it is set through that window's
                    // Dispatcher and not from this worker thread.
                    Program.main.Dispatcher.BeginInvoke(new Action(() => { Program.main.IsOnline = online; }));
                    if (online)
                    {
                        // Uploads this sale first, then calls the overload without arguments,
                        // which the summary says sends earlier sales not yet uploaded.
                        ClientSynRequest.UploadPaymentInfo(sellinfo);
                        ClientSynRequest.UploadPaymentInfo();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged and swallowed. The sale has already been stored
                    // locally by this point.
                    Log4NetService.HandleException(ex);
                }
            });
            UploadThread.IsBackground = true;
            UploadThread.Start();
        }
        #endregion

        #region 关闭--------------------------
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Asks for confirmation only when unsaved partial payments exist. Answering anything
            // other than Yes cancels the close. Once saved, IsFinished skips the question, so the
            // timed close goes through.
            if (!IsFinished && paydetail.Count > 0)
            {
                CMessageBoxResult result = CMessageBox.Show("已有部分付款，取消后这些付款不会保存，确定取消吗？", "提示", CMessageBoxButton.YesNO);
                if (result != CMessageBoxResult.Yes)
                {
                    e.Cancel = true;
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Drops the global reference that PosMain.ShortCutPay sets, once the window has
            // closed.
            Program.WindowPayment = null;
        }
        #endregion
    }

    /// <summary>
    /// 支付方式名称
    /// </summary>
    public class PayMethodNameConverter : IValueConverter
    {
        /// <summary>
        /// Turns a paymentmethod value into its display name for bindings. Any other kind of value
        /// is returned unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is paymentmethod))
            {
                return value;
            }
            string name = EnumService.returnpaytype((paymentmethod)value);
            // When the enum overload returns an empty name, the lookup is tried again with the
            // numeric code. This covers codes that come from the other-payment list.
            if (string.IsNullOrEmpty(name))
            {
                name = EnumService.returnpaytype((int)(paymentmethod)value);
            }
            return name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Edits in the target are never written back to the source.
            return Binding.DoNothing;
        }
    }
}
