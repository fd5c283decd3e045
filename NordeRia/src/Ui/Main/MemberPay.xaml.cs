/*
 * Charges some or all of the current sale's outstanding amount to a member's stored balance,
 * working directly on the shared Program.main sales window and the Program.WindowPayment payment
 * window. ShortCutSearch and ShortCutReadCard load a member, reprice the cart and reset the
 * payment window's total and amount due. ButtonOK_Click checks the amount and password, posts a
 * deduction record to the server and, only once the server accepts it, advances the bill counter
 * and records a payment line. A payment covering the whole amount due finalises the payment and
 * closes the dialog; a partial one leaves the remainder as the next payment line.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NordeRia.Service;
using NordeRia.Entity;
using NordeRia.Utils;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// MemberPay.xaml 的交互逻辑
    /// </summary>
    public partial class MemberPay : NordeRia.Controls.NewWindow
    {

        #region '属性'
        /// <summary>
        /// Raises a property change on each set so the bound tip text shows every validation or
        /// server message.
        /// </summary>
        public virtual string Tips
        {
            get { return m_Tips; }
            set { m_Tips = value; this.NotifyPropertyChanged("Tips"); }
        }
        private string m_Tips = string.Empty;
        #endregion

        public MemberPay()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The member area binds to the sales window's member data, while the amount-due box
            // binds to the payment window's figures.
            this.gridVIP.DataContext = Program.main;
            this.TxtDuein.DataContext = Program.WindowPayment;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void ShortCutSearch()
        {
            // A blank search box does nothing; the window stays as it was.
            string searchcode = this.TxtMemberInfo.Text.Trim();
            if (!string.IsNullOrEmpty(searchcode))
            {
                memberinfo currentMember = new memberinfo();
                if (ClientSynRequest.GetMemberinfo(searchcode, currentMember))
                {
                    // A negative status result rejects the member, and the previously selected
                    // member is kept.
                    if (MemberService.CheckMemberStatus(currentMember) < 0)
                        return;

                    // A deep copy is stored, so later lookups into currentMember do not change the
                    // selected member.
                    Program.main.meminfo = currentMember.DeepClone();

                    // Member prices can change the cart total, so the payment figures below are
                    // rebuilt from the recalculated totalprice.
                    Program.main.ReloadPriceByMember();
                    Program.main.CalculateTotalPrice();
                    // The absolute value keeps the figures positive even when totalprice is
                    // negative.
                    Program.WindowPayment.TxtNow.Text = Math.Abs(Program.main.totalprice) + "";
                    Program.WindowPayment.sell.total = Math.Abs(Program.main.totalprice);
                    // Amount due is total plus change minus received; for example, total 100,
                    // change 0 and received 30 give a due of 70.
                    Program.WindowPayment.sell.duein = Program.WindowPayment.sell.total + Program.WindowPayment.sell.change - Program.WindowPayment.sell.received;
                }
            }
        }

        public void ShortCutReadCard()
        {
            // Only runs when the card read leaves a member selected; otherwise the payment figures
            // are untouched.
            Program.main.ShortCutReadMemCard();
            if (Program.main.meminfo != null)
            {
                Program.WindowPayment.TxtNow.Text = Math.Abs(Program.main.totalprice) + "";
                Program.WindowPayment.sell.total = Math.Abs(Program.main.totalprice);
                Program.WindowPayment.sell.duein = Program.WindowPayment.sell.total + Program.WindowPayment.sell.change - Program.WindowPayment.sell.received;
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            //应付不大于0，直接关闭窗口
            if (Program.WindowPayment.sell.duein <= 0)
            {
                this.Close();
                return;
            }

            decimal payTotal;//消费金额
            // Text that does not parse leaves payTotal at 0, so it is rejected by the next check.
            decimal.TryParse(this.TxtPay.Text, out payTotal);
            if (payTotal <= 0)
            {
                this.Tips = Constants.PaymentHigherZero;
                return;
            }
            // Paying more than is due is refused, so this dialog never produces change from a
            // member balance.
            if (payTotal > Program.WindowPayment.sell.duein)
            {
                this.Tips = Constants.PaymentPayHigherDuein;
                return;
            }

            if (Program.main.meminfo == null)
            {
                this.Tips = Constants.MemberInfoNullTips;
                return;
            }

            string pwd = Program.main.meminfo.pwd;
            // The password is only required when the member has a non-blank one on record.
            if (!string.IsNullOrWhiteSpace(pwd) && pwd != TxtPwd.Text.Trim())
            {
                this.Tips = Constants.MemberPwdError;
                return;
            }

            // The bill number is taken before the request, but its counter only advances after the
            // server accepts the payment.
            string headbillno = MemberService.GetOperBillNo();

            membersales membersales = new NordeRia.Entity.membersales();

            membersales.membercode = Program.main.meminfo.code;
            membersales.storeid = Convert.ToInt32(BaseService.GetLoginStoreId());
            membersales.userid = int.Parse(BaseService.GetLoginUserId());
            membersales.billno = headbillno;
            membersales.paymethod = ((int)paymentmethod.MemberPay).ToString();
            membersales.type = "3";
            // Both money fields are negative so the record reads as a deduction; with a balance of
            // 200 and a payment of 40, nowmoney becomes 160.
            membersales.ywmoney = payTotal * -1;
            membersales.realmoney = payTotal * -1;
            membersales.sendmoney = 0;
            membersales.nowmoney = Program.main.meminfo.nowmoney - payTotal;
            // The sale's bill id is stored in memo, linking this deduction to the sale.
            membersales.memo = Program.main.BillId;
            membersales.operatorcode = BaseService.GetLoginCode();
            membersales.pwd = this.TxtPwd.Text.Trim();

            string jsons = Newtonsoft.Json.JsonConvert.SerializeObject(membersales);
            string url = Constants.SERVER_URL + "/memberinfo/ywmx.do";
            string result = HttpUtils.request(url, new string[] { "json" }, new string[] { jsons });

            // An empty response leaves the dialog open without setting a tip.
            if (!string.IsNullOrWhiteSpace(result))
            {
                JObject jo = (JObject)JsonConvert.DeserializeObject(result);
                string type = jo["type"].ToString();
                string msg = jo["msg"].ToString();
                // Any type other than "1" shows the server's message and records nothing locally.
                if (!"1".Equals(type))
                {
                    this.Tips = msg;
                    return;
                }

                //消费成功，更新头表流水单的billno的counter值
                MemberService.UpdateBillNoCounter();

                //==========显示到客显
                PoleDisplayer.Display(payTotal.ToString(), PoleDisplayType.Payment);

                // Larger amounts were refused above, so this branch runs when the payment equals
                // the amount due; for example, total 100, received 30, pay 70 gives received 100,
                // due 0, change 0.
                if (payTotal >= Program.WindowPayment.sell.duein)
                {
                    Program.WindowPayment.sell.received = Program.WindowPayment.sell.received + payTotal;
                    Program.WindowPayment.sell.duein = 0;
                    Program.WindowPayment.sell.change = Program.WindowPayment.sell.received - Program.WindowPayment.sell.total;
                    Program.WindowPayment.detail.total = payTotal;
                    Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total + "";
                    Program.WindowPayment.detail.paymethod = paymentmethod.MemberPay;
                    Program.WindowPayment.detail.rowno = Program.WindowPayment.paydetail.Count + 1;
                    Program.WindowPayment.paydetail.Add(Program.WindowPayment.detail);
                    // Payments are written to the database only here, once the sale is fully paid.
                    Program.WindowPayment.UpdatePaymentDB();

                    // A fresh PaymentDetail replaces the one just added, so editing the next line
                    // cannot alter the recorded one.
                    Program.WindowPayment.detail = new PaymentDetail();
                    Program.WindowPayment.detail.total = 0;
                    Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total + "";
                    this.Close();

                    //最后重新请求同步会员余额
                    ClientSynRequest.GetMemberinfo(Program.main.meminfo.code, Program.main.meminfo);
                }
                else
                {
                    // Partial payment, e.g. total 100, received 30, pay 40: received becomes 70,
                    // due 30, and the next payment line is preset to 30.
                    Program.WindowPayment.sell.received = Program.WindowPayment.sell.received + payTotal;
                    Program.WindowPayment.sell.duein = Program.WindowPayment.sell.total - Program.WindowPayment.sell.received;
                    Program.WindowPayment.sell.change = 0;
                    Program.WindowPayment.detail.total = payTotal;
                    Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total + "";
                    Program.WindowPayment.detail.paymethod = paymentmethod.MemberPay;
                    Program.WindowPayment.detail.rowno = Program.WindowPayment.paydetail.Count + 1;
                    Program.WindowPayment.paydetail.Add(Program.WindowPayment.detail);

                    Program.WindowPayment.detail = new PaymentDetail();
                    Program.WindowPayment.detail.total = Program.WindowPayment.sell.duein;
                    Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total + "";
                }
            }
        }
    }
}
