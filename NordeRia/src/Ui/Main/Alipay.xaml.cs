/*
 * Takes a payment by scanning the customer's payment code, either for the open sale in the payment
 * window or, when PayFrom is "ADDMONEY", for a member top-up. CallAlipay sends the charge through
 * PaymentService. After a timeout or a duplicate order number, it queries the order, cancels an
 * unpaid one and may retry under a new number. For a sale, ButtonOK_Click then records the payment
 * line on Program.WindowPayment and either finishes the sale or leaves the remainder due for
 * another scan. For a top-up, AddMoneyPay closes the window and asks Program.WindowMemberAddMoney
 * to apply the money.
 */
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using System;
using System.Windows;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// Alipay.xaml 的交互逻辑
    /// </summary>
    public partial class Alipay : NewWindow
    {
        private string m_Tips = string.Empty;
        public virtual string Tips
        {
            get { return m_Tips; }
            set { m_Tips = value; NotifyPropertyChanged("Tips"); }
        }

        private decimal m_total;
        public virtual decimal total
        {
            get { return m_total; }
            set { m_total = value; NotifyPropertyChanged("total"); }
        }

        public string PayFrom = "";

        /// <summary>
        /// Set by CallAlipay only after a confirmed payment, then copied into the payment line.
        /// </summary>
        public string aliOrderNo = "";
        public string aliClientSN = "";

        public Alipay()
        {
            InitializeComponent();
        }

        public Alipay(string payFrom, decimal total)
        {
            PayFrom = payFrom;
            // Set before InitializeComponent; for a sale, Window_Loaded replaces it with the
            // amount due.
            this.total = total;
            InitializeComponent();
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            if (PayFrom == "ADDMONEY")
            {
                AddMoneyPay();
                return;
            }
            if (total <= 0)
            {
                Tips = Constants.PaymentHigherZero;
                return;
            }
            if (total > Program.WindowPayment.sell.duein)
            {
                Tips = Constants.PaymentPayHigherDuein;
                return;
            }
            // 同一单第二笔起单号加序号，避免与前一笔冲突
            string billNo = Program.WindowPayment.paydetail.Count > 0 ? Program.main.BillId + "_" + Program.WindowPayment.paydetail.Count : Program.main.BillId;
            if (!CallAlipay(billNo, total))
            {
                return;
            }
            PoleDisplayer.Display(total.ToString(), PoleDisplayType.Payment);
            // Example: with a sale total of 100, nothing received and 60 paid, received becomes
            // 60. The else branch below then sets duein to 40 and prefills the next line with 40.
            Program.WindowPayment.sell.received = Program.WindowPayment.sell.received + total;
            Program.WindowPayment.detail.total = total;
            Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
            Program.WindowPayment.detail.paymethod = paymentmethod.AliPay;
            Program.WindowPayment.detail.rowno = Program.WindowPayment.paydetail.Count + 1;
            Program.WindowPayment.detail.wx_trade = aliOrderNo;
            Program.WindowPayment.detail.wx_client_sn = aliClientSN;
            Program.WindowPayment.paydetail.Add(Program.WindowPayment.detail);
            // Paying at least the amount due finishes the sale. Change is received minus total,
            // the payments are written with UpdatePaymentDB, and the window closes.
            if (total >= Program.WindowPayment.sell.duein)
            {
                Program.WindowPayment.sell.duein = 0;
                Program.WindowPayment.sell.change = Program.WindowPayment.sell.received - Program.WindowPayment.sell.total;
                Program.WindowPayment.UpdatePaymentDB();
                Program.WindowPayment.detail = new PaymentDetail();
                Program.WindowPayment.detail.total = 0;
                Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                Close();
            }
            else
            {
                // Otherwise the window stays open with the remainder as the new amount and the
                // code box cleared for the next scan.
                Program.WindowPayment.sell.duein = Program.WindowPayment.sell.total - Program.WindowPayment.sell.received;
                Program.WindowPayment.sell.change = 0;
                Program.WindowPayment.detail = new PaymentDetail();
                Program.WindowPayment.detail.total = Program.WindowPayment.sell.duein;
                Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                // 继续付款
                total = Program.WindowPayment.detail.total.Value;
                TxtAliPayNo.Clear();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TxtNow.DataContext = this;
            txtTips.DataContext = this;
            if (PayFrom != "ADDMONEY")
            {
                grid.DataContext = Program.WindowPayment;
                // A top-up keeps the amount given to the constructor, while a sale starts from the
                // amount still due.
                total = (decimal)Program.WindowPayment.sell.duein;
            }
            Tips = Constants.WeChatCodeInput;
            TxtAliPayNo.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 会员充值
        /// </summary>
        private void AddMoneyPay()
        {
            string billNo = MemberService.GetOperBillNo();
            if (CallAlipay(billNo, total))
            {
                // The window closes before the top-up is applied, and PayOK runs only when
                // AddMoney returns a positive value.
                Close();
                if (Program.WindowMemberAddMoney.AddMoney() > 0)
                {
                    Program.WindowMemberAddMoney.PayOK();
                }
            }
        }

        /// <summary>
        /// 扫顾客付款码收款；超时或单号冲突时查询订单，未支付的撤单
        /// </summary>
        private bool CallAlipay(string billNo, decimal total)
        {
            // Started before the charge, so isTimeOut afterwards can tell whether the request ran
            // past the limit given here.
            var timer = new TimeOutService(35);
            long storeId = long.Parse(BaseService.GetLoginStoreId());
            // All three store payment settings must be non-blank, or no request is sent.
            if (String.IsNullOrWhiteSpace(BaseService.GetWoSaiStoreId(storeId)) ||
                String.IsNullOrWhiteSpace(BaseService.GetWoSaiAppId(storeId)) ||
                String.IsNullOrWhiteSpace(BaseService.GetWoSaiAppKey(storeId)))
            {
                Tips = "门店未配置收款参数，无法收款";
                return false;
            }
            // The amount is sent in cents, so 12.34 becomes "1234".
            string amount = Convert.ToInt32(total * 100).ToString();
            PaymentService.PaymentResult result = PaymentService.ShowQianBaV2_pay(billNo, amount, TxtAliPayNo.Text, "", "1");
            Tips = result.Message;
            bool paid = result.Success;
            // A failure is checked again only after a timeout or when the order number was already
            // used, since the charge may have gone through anyway.
            if (!paid && (timer.isTimeOut() || result.ErrorCode == "CLIENT_SN_CONFLICT"))
            {
                var queryResult = PaymentService.ShowQianBav2_query("", billNo);
                if (queryResult.Success)
                {
                    if (queryResult.OrderStatus == "PAID")
                    {
                        paid = true;
                        result = queryResult;
                        Tips = "本次收款成功";
                    }
                    else if (queryResult.OrderStatus == "CREATED")
                    {
                        // An order still waiting for payment is cancelled, and paid stays false.
                        PaymentService.ShowQianBav2_cancel(queryResult.OrderNo, "");
                    }
                    if (queryResult.OrderStatus == "PAY_CANCELED" && result.ErrorCode == "CLIENT_SN_CONFLICT")
                    {
                        // A used number whose order was cancelled is retried once under a new
                        // number with the time of day appended, for example "B100_143005".
                        string newBillNo = billNo + '_' + DateTime.Now.TimeOfDay.ToString("hhmmss");
                        var newResult = PaymentService.ShowQianBaV2_pay(newBillNo, amount, TxtAliPayNo.Text, "", "1");
                        Tips = newResult.Message;
                        if (newResult.Success)
                        {
                            result = newResult;
                            paid = true;
                        }
                    }
                }
            }
            if (paid)
            {
                // The order number and client serial come from whichever result confirmed payment:
                // the first charge, the query or the retry.
                aliOrderNo = result.OrderNo;
                aliClientSN = result.ClientSN;
            }
            return paid;
        }
    }
}
