/*
 * Records a member top-up from the amount and bonus typed into the window. Cash and bank card
 * shortcuts go straight to AddMoney, which builds a membersales record and posts it as JSON to the
 * server. On success PayOK updates the bill-number counter, closes the window and reloads the
 * member. The WeChat and Alipay shortcuts first check connectivity, a positive amount and the
 * store's terminal serial and key, then either precreate a QR payment and record the top-up, or
 * hand the amount to a separate payment dialog. The paymethod field carries the chosen method from
 * each shortcut into AddMoney.
 */
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// MemberAddMoney.xaml 的交互逻辑
    /// 将会员充值相关方法统一存放于此以便业务调用
    /// </summary>
    public partial class MemberAddMoney : NewWindow
    {
        /// <summary>
        /// Parsed from the login store id when the window loads, and used to look up the payment
        /// terminal serial and key.
        /// </summary>
        private long storeid;
        private string devicecode;
        /// <summary>
        /// Holds the bill number that AddMoney takes for the record it posts.
        /// </summary>
        private string currBillNo;
        /// <summary>
        /// Payment method code written into the record. Each shortcut overwrites it before calling
        /// AddMoney, so this default only matters if AddMoney is called directly.
        /// </summary>
        private string paymethod = ((int)paymentmethod.Cash).ToString();
        private long counter;
        /// <summary>
        /// Set to the top-up amount in the QR payment paths.
        /// </summary>
        public decimal payTotal;

        public MemberAddMoney()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Window_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Binds the controls to the member window's data, so the current member and its
            // balance come from there.
            this.DataContext = Program.WindowMember;
            // long.Parse throws if the stored login store id is not numeric.
            storeid = long.Parse(BaseService.GetLoginStoreId());
            devicecode = BaseService.GetDeviceCode(storeid);
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 快捷收取现金
        /// 没有实体，无需发起查询
        /// </summary>
        public void ShortCutCash()
        {
            paymethod = ((int)paymentmethod.Cash).ToString();
            // AddMoney returns 1 on success and -1 otherwise, so PayOK runs only after the record
            // was accepted.
            if (AddMoney() > 0)
            {
                PayOK();
            }
        }
        /// <summary>
        /// 快捷收取银行卡 
        /// </summary>
        public void ShortCutBankCard()
        {
            paymethod = ((int)paymentmethod.BankCard).ToString();
            if (AddMoney() > 0)
            {
                PayOK();
            }
        }
        /// <summary>
        /// 快捷收取微信 
        /// </summary>
        public void ShortCutWeChat()
        {
            paymethod = ((int)paymentmethod.WeChatPay).ToString();
            // The method is set before the checks, so it stays WeChat even when a check returns
            // early.
            if (!Program.main.IsOnline)     //无网络
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            //检测有网络状态下的服务器网络畅通情况
            if (!ClientSynRequest.CheckIsOnline())
            {
                return;
            }

            decimal addmoney;
            // TryParse leaves 0 on unparsable text, so such input is rejected by the check below
            // along with negative amounts.
            decimal.TryParse(TxtAddMoney.Text.Trim(), out addmoney);
            if (addmoney <= 0)
            {
                CMessageBox.Show(Constants.PaymentHigherZero);
                return;
            }
            string sn = BaseService.GetWoSaiTerminalSN(storeid);
            string key = BaseService.GetWoSaiTerminalKey(storeid);
            // Both the terminal serial and key must be non-blank; otherwise no payment is taken
            // and nothing is recorded.
            if (!string.IsNullOrWhiteSpace(sn) && !string.IsNullOrWhiteSpace(key))
            {
               
                if (Program.SysParainfo.WxPayWay == "二维码支付")
                {
                    string billNo = MemberService.GetOperBillNo();
                     payTotal =addmoney;
                    // The amount goes to the precreate call in cents, for example 12.34 becomes
                    // "1234".
                    PaymentService.PaymentResult precreateResult = PaymentService.ShowQianBav2_precreate(billNo, (Convert.ToInt32(addmoney * 100)).ToString(), "", "3");
                    if (!precreateResult.Success)
                    {
                        CMessageBox.Show("支付失败：" + precreateResult.Message);
                        return;
                    }

                }
                else
                {
                // In dialog mode this method returns once the dialog closes, without calling
                // AddMoney itself.
                Program.WindowWeChat = new WeChat("ADDMONEY", addmoney);
                Program.WindowWeChat.ShowDialog();
                return;
                }
            }
            else
            {
                //没有设备信息，无法收款
                CMessageBox.Show("终端号或终端密钥无效," + Constants.PaymentSetWarning);
                return;
            }
            //二维码支付成功后记录充值
            if (AddMoney() > 0)
            {
                // Reached only when the QR precreate succeeded; the top-up is then recorded and
                // confirmed.
                PayOK();
            }

        }
        /// <summary>
        /// 快捷收取支付宝
        /// </summary>
        public void ShortCutAliPay()
        {
            // Follows the same sequence as the WeChat shortcut, with the Alipay method code, a
            // different precreate argument and the Alipay dialog.
            paymethod = ((int)paymentmethod.AliPay).ToString();
            if (!Program.main.IsOnline)     //无网络
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            //检测有网络状态下的服务器网络畅通情况
            if (!ClientSynRequest.CheckIsOnline())
            {
                return;
            }
            decimal addmoney;
            decimal.TryParse(TxtAddMoney.Text.Trim(), out addmoney);
            if (addmoney <= 0)
            {
                CMessageBox.Show(Constants.PaymentHigherZero);
                return;
            }
            string sn = BaseService.GetWoSaiTerminalSN(storeid);
            string key = BaseService.GetWoSaiTerminalKey(storeid);
            if (!string.IsNullOrWhiteSpace(sn) && !string.IsNullOrWhiteSpace(key))
            {
                if (Program.SysParainfo.WxPayWay == "二维码支付")
                {
                    string billNo = MemberService.GetOperBillNo();
                     payTotal =addmoney;
                    PaymentService.PaymentResult precreateResult = PaymentService.ShowQianBav2_precreate(billNo, (Convert.ToInt32(addmoney * 100)).ToString(), "", "1");
                    if (!precreateResult.Success)
                    {
                        CMessageBox.Show("支付失败：" + precreateResult.Message);
                        return;
                    }

                }
                else
                {
                   
                Program.WindowAlipay = new Alipay("ADDMONEY", addmoney);
                Program.WindowAlipay.ShowDialog();
                return;
                }
            }
            else
            {
                //没有设备信息，无法收款
                CMessageBox.Show("终端号或终端密钥无效," + Constants.PaymentSetWarning);
                return;
            }
            //二维码支付成功后记录充值
            if (AddMoney() > 0)
            {
                PayOK();
            }
        }
        /// <summary>
        /// 添加会员收银流水
        /// </summary>
        public int AddMoney()
        {
            // Only an amount of exactly zero is rejected here, which also covers unparsable text;
            // an empty or unparsable bonus counts as zero.
            decimal addmoney;
            decimal.TryParse(TxtAddMoney.Text.Trim(), out addmoney);
            decimal sendmoney;
            decimal.TryParse(TxtSendMoney.Text.Trim(), out sendmoney);
            if (addmoney == 0)
            {
                CMessageBox.Show(Constants.PaymentNotZero);
                return -1;
            }
            //获取会员流水
            currBillNo = MemberService.GetOperBillNo();
            //准备会员充值数数据
            membersales mer_sales = new membersales();
            mer_sales.membercode = Program.WindowMember.meminfo.code;
            mer_sales.storeid = Convert.ToInt32(BaseService.GetLoginStoreId());
            mer_sales.userid = int.Parse(BaseService.GetLoginUserId());
            mer_sales.billno = currBillNo;//销售回执号
            mer_sales.paymethod = paymethod;
            mer_sales.type = "1";
            mer_sales.ywmoney = addmoney;
            // Example: balance 100, top-up 50 and bonus 10 give realmoney 60 and nowmoney 160,
            // where the balance is the one held locally for the member.
            mer_sales.realmoney = addmoney + sendmoney;
            mer_sales.sendmoney = sendmoney;
            mer_sales.nowmoney = Program.WindowMember.meminfo.nowmoney + addmoney + sendmoney;
            mer_sales.memo = "会员充值";
            mer_sales.operatorcode = BaseService.LoginCode;//引用会员消费数据表，增加操作员信息
            string strJsonParam = JsonConvert.SerializeObject(mer_sales);
            string strUrl = Constants.SERVER_URL + "/memberinfo/ywmx.do";
            // The serialized record is sent as the single request field "json".
            string strResult = HttpUtils.request(strUrl, new string[] { "json" }, new string[] { strJsonParam });
            // An empty response counts as failure with no message. Otherwise the reply's type must
            // be "1", and any other value shows the reply's msg.
            if (!string.IsNullOrWhiteSpace(strResult))
            {
                Newtonsoft.Json.Linq.JObject jsonResult = (JObject)JsonConvert.DeserializeObject(strResult);
                string type = jsonResult["type"].ToString();
                string msg = jsonResult["msg"].ToString();
                if (!"1".Equals(type))
                {
                    CMessageBox.Show(msg);
                    return -1;
                }
            }
            else
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// 成功付款确认时调用
        /// </summary>
        /// <returns></returns>
        public void PayOK()
        {
            // Updates the bill-number counter after a successful record, so the next top-up gets a
            // new bill number.
            MemberService.GetOperBillNoCounter();
            MemberService.UpdateBillNoCounter();  //更新单据星期，如果流水号已经到月底则重置
            CMessageBox.Show(Constants.PaymentSuccessful);
            // The window closes before the member refresh, so the refresh runs after this dialog
            // is gone.
            Close();
            //更新会员信息
            if (ClientSynRequest.GetMemberinfo(Program.WindowMember.meminfo.code, Program.WindowMember.meminfo))
            {
                // The member window's button function becomes Sure only when the member data
                // reloads successfully.
                Program.WindowMember.btnfunc = EnumButtonFunc.Sure;
            }
        }
    }
}
