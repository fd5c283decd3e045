/*
 * Takes a scanned payment code and charges an amount through PaymentService, either for the sale
 * held by Program.WindowPayment or, when PayFrom is "ADDMONEY", for a member top-up.
 * ButtonOK_Click checks the amount against what is still due, builds the bill number and calls
 * CallWeChat, which reads the store's payment settings, sends the charge and, on timeout or a
 * client-SN conflict, queries the order to learn its real state. A successful charge leaves the
 * order number and client SN in wxOrderNo and wxClientSN, which the click handler copies into a
 * payment detail row while updating the sale's received, due and change.
 */
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// WeChat.xaml 的交互逻辑
    /// </summary>
    public partial class WeChat : NewWindow
    {
        /// <summary>
        /// Status text for the cashier, set on load, on validation failures and after every payment
        /// attempt.
        /// </summary>
        private string m_Tips = string.Empty;
        public virtual string Tips 
        {
            get 
            {
                return this.m_Tips;
            }
            set
            {
                this.m_Tips = value;
                this.NotifyPropertyChanged("Tips");
            }
        }
        private decimal m_total;
        public virtual decimal total
        {
            get
            {
                return m_total;
            }
            set
            {
                this.m_total = value;
                NotifyPropertyChanged("total");
            }
        }

        /// <summary>
        /// "ADDMONEY" routes OK to AddMoneyPay and skips binding to the payment window on load; any
        /// other value means a sale payment.
        /// </summary>
        public string PayFrom = "";

        /// <summary>
        /// Filled only after a successful charge, from the succeeding result's OrderNo and
        /// ClientSN.
        /// </summary>
        public string wxOrderNo = "";
        public string wxClientSN = "";

        public WeChat()
        {
            InitializeComponent();
        }

        /// <summary>
        /// For sale payments Window_Loaded overwrites total with the sale's due amount, so only the
        /// top-up flow keeps the value passed here.
        /// </summary>
        public WeChat(string payFrom, decimal total)
        {
            PayFrom = payFrom;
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
                AddMoneyPay(sender, e);
                return;
            }

            if (Program.WindowPayment.sell.duein <= 0 && Program.WindowPayment.sell.duein != null)
            {
                this.Close();
            }

            // Zero or negative amounts and amounts above what is still due are rejected, with the
            // reason left in Tips.
            if (total <= 0)
            {
                Tips = Constants.PaymentHigherZero;
                return;
            }
            if (total > (Program.WindowPayment.sell.duein))
            {
                Tips = Constants.PaymentPayHigherDuein;
                return;
            }

            // 同一单第二笔起单号加序号，避免与前一笔冲突
            bool paid = CallWeChat(Program.WindowPayment.paydetail.Count > 0 ? Program.main.BillId + "_" + Program.WindowPayment.paydetail.Count : Program.main.BillId, total);

            if (paid)
            {
                PoleDisplayer.Display(total.ToString(), PoleDisplayType.Payment); 

                // Larger amounts were rejected above, so this branch means the payment equals the
                // due amount: e.g. sale total 100, received 40, due 60, paying 60 gives received
                // 100, due 0, change 0, and the row is saved with UpdatePaymentDB before the
                // window closes.
                if (total >= Program.WindowPayment.sell.duein)
                {
                    Program.WindowPayment.sell.received = Program.WindowPayment.sell.received + total;
                    // 到零
                    Program.WindowPayment.sell.duein = 0;
                    // 设置找零
                    Program.WindowPayment.sell.change = Program.WindowPayment.sell.received - Program.WindowPayment.sell.total;
                    
                    Program.WindowPayment.detail.total = total;
                    Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();

                    Program.WindowPayment.detail.paymethod = paymentmethod.WeChatPay;
                    // rowno is 1-based and set before Add, so it matches the row's position in
                    // paydetail.
                    Program.WindowPayment.detail.rowno = Program.WindowPayment.paydetail.Count + 1;
                    Program.WindowPayment.detail.wx_trade = wxOrderNo;
                    Program.WindowPayment.detail.wx_client_sn = wxClientSN;

                    Program.WindowPayment.paydetail.Add(Program.WindowPayment.detail);
                    Program.WindowPayment.UpdatePaymentDB();
                    // 重新 new对象
                    Program.WindowPayment.detail = new PaymentDetail();
                    Program.WindowPayment.detail.total = 0;
                    Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                    this.Close();
                }
                else
                {
                    // 设置实收
                    Program.WindowPayment.sell.received = Program.WindowPayment.sell.received + total; 
                    // 更改应收
                    Program.WindowPayment.sell.duein = Program.WindowPayment.sell.total - Program.WindowPayment.sell.received;
                    // 找零
                    Program.WindowPayment.sell.change = 0;

                    // 设置要付金额
                    Program.WindowPayment.detail.total = total;
                    // Partial payment: e.g. sale total 100, nothing received, paying 30 gives
                    // received 30, due 70, change 0, and the row gets rowno 1 if it is the first.
                    Program.WindowPayment.detail.paymethod = paymentmethod.WeChatPay;
                    Program.WindowPayment.detail.rowno = Program.WindowPayment.paydetail.Count + 1;
                    Program.WindowPayment.detail.wx_trade = wxOrderNo;
                    Program.WindowPayment.detail.wx_client_sn = wxClientSN;
                    
                    // The row is added without calling UpdatePaymentDB, and the window stays open
                    // for the next charge.
                    Program.WindowPayment.paydetail.Add(Program.WindowPayment.detail);

                    Program.WindowPayment.detail = new PaymentDetail();
                    // The next attempt defaults to the remaining due, and total is updated to
                    // match so the cashier can charge it directly.
                    Program.WindowPayment.detail.total = Program.WindowPayment.sell.duein;
                    Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();

                    // 继续付款
                    this.total = Program.WindowPayment.detail.total.Value;
                }
            }
        }
    
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
            TxtNow.DataContext = this;
            txtTips.DataContext = this;

            // For sale payments the amount defaults to the full due; the cast needs duein to be
            // non-null.
            if (this.PayFrom != "ADDMONEY")
            {
                this.grid.DataContext = Program.WindowPayment;

                total = (decimal)Program.WindowPayment.sell.duein;
                Program.WindowPayment.detail.bak = string.Empty;
            }
            this.Tips = Constants.WeChatCodeInput;
        }
    
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A new bill number is fetched for each top-up attempt; on success the window closes
        /// first, and PayOK runs only when AddMoney returns a positive value.
        /// </summary>
        private void AddMoneyPay(object sender, RoutedEventArgs e)
        {
            // 获取新单号
            string billNo = MemberService.GetOperBillNo();
            
            bool paid = CallWeChat(billNo, total);
            if (paid)
            {
                Close();
                if (Program.WindowMemberAddMoney.AddMoney() > 0)
                {
                    Program.WindowMemberAddMoney.PayOK();
                }
            }
        }

        /// <summary>
        /// Returns true only when the charge, the follow-up query or a retry under a new bill
        /// number succeeds; on false, Tips holds the pay message or the configuration error.
        /// </summary>
        private Boolean CallWeChat(string billNo, decimal total)
        {
            // 超过35s未支付成功，或单号冲突时，查询订单状态
            var timer = new TimeOutService(35);
            Boolean paid = false;

            // long.Parse throws if the login store id is not numeric; all three store settings
            // must be non-blank before any charge is sent.
            long storeId = long.Parse(BaseService.GetLoginStoreId());
            String woSaiStoreId = BaseService.GetWoSaiStoreId(storeId);
            String woSaiAppId = BaseService.GetWoSaiAppId(storeId);
            String woSaiAppKey = BaseService.GetWoSaiAppKey(storeId);

            if (String.IsNullOrWhiteSpace(woSaiStoreId) ||
                String.IsNullOrWhiteSpace(woSaiAppId) ||
                String.IsNullOrWhiteSpace(woSaiAppKey))
            {
                Tips = "门店未配置收款参数，无法收款";
                return false;
            }

            // The amount goes out in cents as an integer string, e.g. 12.34 gives "1234"; the
            // payment code comes from TxtPayCode.
            PaymentService.PaymentResult result = PaymentService.ShowQianBaV2_pay(billNo, Convert.ToInt32(total * 100).ToString(), TxtPayCode.Text, "", "3");

            Tips = result.Message;

            if (result.Success == false)
            {
                paid = false;

                // Only a timeout or a client-SN conflict triggers the order query; any other
                // failure returns false with the pay message shown.
                if (timer.isTimeOut()
                    || result.ErrorCode == "CLIENT_SN_CONFLICT"
                    )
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
                            // An order that was created but not paid is cancelled, and paid stays
                            // false.
                            PaymentService.ShowQianBav2_cancel(queryResult.OrderNo, "");
                        }
                        // When the earlier order under this bill number was cancelled, the
                        // conflict is resolved by retrying with a time suffix, e.g. bill "B1001"
                        // at 14:30:05 becomes "B1001_143005".
                        if (queryResult.OrderStatus == "PAY_CANCELED" && result.ErrorCode == "CLIENT_SN_CONFLICT")
                        {
                            string newBillNo = billNo + '_' + System.DateTime.Now.TimeOfDay.ToString("hhmmss");

                            var newResult = PaymentService.ShowQianBaV2_pay(newBillNo, Convert.ToInt32(total * 100).ToString(), TxtPayCode.Text, "", "3");
                            if (newResult.Success)
                            {
                                result = newResult;
                                paid = true;
                            }
                        }
                    }
                }
            }
            else
            {
                paid = true;
            }

            if (paid)
            {
                // Takes the identifiers from whichever result succeeded, the original charge, the
                // query or the retry.
                this.wxOrderNo = result.OrderNo;
                this.wxClientSN = result.ClientSN;
            }
                        
            return paid;

        }

    }
}
