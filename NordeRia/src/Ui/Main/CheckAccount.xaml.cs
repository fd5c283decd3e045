/*
 * A WPF window that lets the logged-in cashier reconcile an account over a date range and builds a
 * plain-text statement for a receipt printer. Window_Loaded creates the bound collections and a
 * default query covering the last day, then makes the window its own DataContext. BtnCheck_Click
 * copies any picked dates into that query and asks DbService to fill the withdrawal, sale and
 * payment-detail collections. It then reloads the payment-method list and calls PrintPaymentInfo
 * to rebuild printstring. ShortCutPrint sends whatever printstring holds at that moment to
 * LptControl, so it prints the statement from the most recent check.
 */
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// CheckAccount.xaml 的交互逻辑
    /// </summary>
    public partial class CheckAccount : NewWindow
    {
        #region 变量

        /// <summary>
        /// Text of the statement. It is rebuilt from scratch on each PrintPaymentInfo call, and
        /// ShortCutPrint prints it.
        /// </summary>
        private string m_printstring;

        /// <summary>
        /// These collections stay null until Window_Loaded creates them, so BtnCheck_Click and the
        /// print methods depend on the window having loaded first.
        /// </summary>
        private ObservableCollection<SellInfo> m_SellInfoList;
        /// <summary>
        /// The field is public as well as the property below. Writing the field directly skips
        /// NotifyPropertyChanged, so bindings would not see the new collection.
        /// </summary>
        public ObservableCollection<PaymentDetail> m_PaymentDetailList;
        private ObservableCollection<withdrawinfo> m_withdrawinfoList;
        private tradequeryInfo m_queryinfo;
        
        /// <summary>
        /// Each setter below raises NotifyPropertyChanged with the property's own name, so bindings
        /// on this window refresh when the whole value is replaced.
        /// </summary>
        public virtual String printstring
        {
            get
            {
                return m_printstring;
            }
            set
            {
                m_printstring = value;
                NotifyPropertyChanged("printstring");
            }
        }

        public ObservableCollection<SellInfo> SellInfoList
        {
            get
            {
                return m_SellInfoList;
            }
            set
            {
                m_SellInfoList = value;
                NotifyPropertyChanged("SellInfoList");
            }
        }

        public ObservableCollection<PaymentDetail> PaymentDetailList
        {
            get
            {
                return m_PaymentDetailList;
            }
            set
            {
                m_PaymentDetailList = value;
                NotifyPropertyChanged("PaymentDetailList");
            }
        }

        public ObservableCollection<withdrawinfo> withdrawinfoList
        {
            get
            {
                return m_withdrawinfoList;
            }
            set
            {
                m_withdrawinfoList = value;
                NotifyPropertyChanged("withdrawinfoList");
            }
        }

        public tradequeryInfo queryinfo
        {
            get
            {
                return m_queryinfo;
            }
            set
            {
                m_queryinfo = value;
                NotifyPropertyChanged("queryinfo");
            }
        }

        /// <summary>
        /// The configured payment methods that PrintPaymentInfo walks. It starts empty and is
        /// replaced on each check, so before the first check no per-method lines can be printed.
        /// </summary>
        public List<payMethod> paymethodList = new List<payMethod>();

        #endregion
        public CheckAccount()
        {
            InitializeComponent();
        }

        private void BtnCheck_Click(object sender, RoutedEventArgs e)
        {
            // A date picked in a DatePicker comes back through the binding in the culture's own
            // format, so both bounds are written again as "yyyy-MM-dd HH:mm:ss" before the query.
            // A picked date is midnight, so the end bound runs to the end of that day.
            if (DateMin.SelectedDate != null)
            {
                queryinfo.mindate = DateMin.SelectedDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (DateMax.SelectedDate != null)
            {
                queryinfo.maxdate = DateMax.SelectedDate.Value.Date.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // The window's own collection objects are passed in rather than reassigned.
            // PrintPaymentInfo and the count test below therefore read whatever these calls leave
            // in them.
            DbService.GetWithDraw(this.withdrawinfoList, queryinfo);
            DbService.GetPaymentInfo(null, SellInfoList, queryinfo,true);

            DbService.GetPaymentDetailInfo(null, PaymentDetailList, queryinfo);
            // This must run before PrintPaymentInfo, because that method iterates paymethodList to
            // decide which payment methods appear on the statement.
            paymethodList = DbService.QueryPayMethods();

            // The statement is rebuilt even when nothing was found. In that case it holds the
            // no-record block from the else branch of PrintPaymentInfo.
            PrintPaymentInfo();
            // The message box appears only when both sales and withdrawals are empty. Payment
            // details alone do not count here.
            if (SellInfoList.Count < 1 && withdrawinfoList.Count < 1)
            {
                CMessageBox.Show(Constants.CheckAccountNoRecord);
            }
        }

        /// <summary>
        /// Nothing is queried again here. If no check has run since loading, printstring is the
        /// empty string set in Window_Loaded.
        /// </summary>
        public void ShortCutPrint()
        {
            LptControl.PrintCheckAccountInfo(new System.Text.StringBuilder(printstring));
        }

        /// <summary>
        /// Collections and the query object are created before DataContext is set, so the first
        /// binding pass finds non-null sources.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            printstring = string.Empty;
            SellInfoList = new ObservableCollection<SellInfo>();
            withdrawinfoList = new ObservableCollection<withdrawinfo>();
            PaymentDetailList = new ObservableCollection<PaymentDetail>();
            queryinfo = new tradequeryInfo();
            // int.Parse throws if the stored login user id is not a whole number.
            queryinfo.userid = int.Parse(BaseService.GetLoginUserId());
            queryinfo.UserCode = BaseService.GetLoginCode();
            // Default range: maxdate is the moment of loading and mindate exactly 24 hours
            // earlier. BtnCheck_Click replaces a bound only when its DatePicker has a date, so a
            // cleared picker keeps the previous bound.
            queryinfo.maxdate = DateTime.Now.AddDays(0.0).ToString("yyyy-MM-dd HH:mm:ss");
            queryinfo.mindate = DateTime.Now.AddDays(-1.0).ToString("yyyy-MM-dd HH:mm:ss");
            // The window binds to itself, so XAML paths such as SellInfoList resolve against the
            // properties above.
            this.DataContext = this;
        }

        /// <summary>
        /// Builds the same statement as PrintPaymentInfo, but from a fixed set of paymentmethod
        /// enum pairs. Each pair has a separate sale value and return value, rather than coming
        /// from paymethodList. Return sums are added to the outflow exactly as stored, with no sign
        /// change.
        /// </summary>
        public void PrintPaymentInfo_bak()
        {
            #region
            // Counts are held as decimal? so that they can be added to the decimal? results of the
            // LINQ counts below.
            decimal? incomeCount = 0;//收入总笔数
            decimal? outCount = 0;//支出总笔数
            decimal? incomeAmount = 0;//收入总金额
            decimal? outAmount = 0;//支出总金额

            printstring = string.Empty;

            // The detailed statement is produced only when at least one sale exists. Withdrawals
            // alone lead to the no-record block.
            if (SellInfoList.Count > 0)
            {
                printstring += "\t收银对账单" + "\r\n";
                // The separator width comes from the ReceiptLength setting, and Int32.Parse throws
                // if that setting is not numeric.
                printstring += string.Empty.SubStringByCharRight(Int32.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n";
                printstring += "营业门店:" + BaseService.GetLoginStoreName() + "\r\n";
                printstring += "收银员:" + queryinfo.UserCode.ToString() + "\r\n";
                printstring += "对账日期:" + (System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "\r\n";
                // First and last times are the first and last items of SellInfoList, so they are
                // the earliest and latest only if the list was filled in time order.
                printstring += "首笔时间:" + SellInfoList[0].CreateTime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";
                printstring += "末笔时间:" + SellInfoList[SellInfoList.Count - 1].CreateTime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";
                printstring += "单数:" + SellInfoList.Count.ToString() + "\r\n";

                // Sum over decimal? skips nulls and yields 0 for an empty set, so later .Value
                // calls on these sums have a value.
                decimal? cash = PaymentDetailList.Where(c => c.paymethod == paymentmethod.Cash).ToList().Sum(c => c.finaltotal);

                decimal?  cashcount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.Cash).ToList().Count;
                decimal? cashreturn = PaymentDetailList.Where(c => c.paymethod == paymentmethod.CashReturn).ToList().Sum(c => c.finaltotal);
                decimal? cashreturncount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.CashReturn).ToList().Count;

                // A method's heading is printed only if it has at least one sale or return row.
                // Methods with no rows leave no trace on the statement.
                if ((cashcount > 0) || (cashreturncount > 0))
                {
                    printstring += "现金:" + "\r\n";
                }
                if (cashcount > 0)
                {  
                    printstring += "销售笔数：" + cashcount + "\t金额：" + cash.Value.ToString("#0.00") + "\r\n";
                    incomeCount = incomeCount + cashcount;
                    incomeAmount = incomeAmount + cash.Value;
                }
                if (cashreturncount > 0)
                {
                    printstring += "退货笔数：" + cashreturncount + "\t金额：" + cashreturn.Value.ToString("#0.00") + "\r\n";
                    outCount = outCount + cashreturncount;
                    outAmount = outAmount + cashreturn.Value;
                }

                decimal? bankcard = PaymentDetailList.Where(c => c.paymethod == paymentmethod.BankCard).ToList().Sum(c => c.finaltotal);
                decimal? bankcardcount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.BankCard).ToList().Count;
                decimal? bankcardreturn = PaymentDetailList.Where(c => c.paymethod == paymentmethod.BankCardReturn).ToList().Sum(c => c.finaltotal);
                decimal? bankcardreturncount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.BankCardReturn).ToList().Count;
                if ((bankcardcount > 0) || (bankcardreturncount > 0))
                {
                    printstring += "银行卡:" + "\r\n";
                }
                if (bankcardcount > 0)
                {
                    printstring += "销售笔数：" + bankcardcount + "\t金额：" + bankcard.Value.ToString("#0.00") + "\r\n";
                    incomeCount = incomeCount + bankcardcount;
                    incomeAmount = incomeAmount + bankcard.Value;
                }
                if (bankcardreturncount > 0)
                {
                    printstring += "退货笔数：" + bankcardreturncount + "\t金额：" + bankcardreturn.Value.ToString("#0.00") + "\r\n";
                    outCount = outCount + bankcardreturncount;
                    outAmount = outAmount + bankcardreturn.Value;
                }

                decimal? member = PaymentDetailList.Where(c => c.paymethod == paymentmethod.MemberPay).ToList().Sum(c => c.finaltotal);

                decimal? membercount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.MemberPay).ToList().Count;
                decimal? memberreturn = PaymentDetailList.Where(c => c.paymethod == paymentmethod.MemberPayReturn).ToList().Sum(c => c.finaltotal);
                decimal? memberreturncount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.MemberPayReturn).ToList().Count;
                if ((membercount > 0) || (memberreturncount > 0))
                {
                    printstring += "储值卡:" + "\r\n";
                }
                if (membercount > 0)
                {
                    printstring += "销售笔数：" + membercount + "\t金额：" + member.Value.ToString("#0.00") + "\r\n";
                    incomeCount = incomeCount + membercount;
                    incomeAmount = incomeAmount + member.Value;
                }
                if (memberreturncount > 0)
                {
                    printstring += "退货笔数：" + memberreturncount + "\t金额：" + memberreturn.Value.ToString("#0.00") + "\r\n";
                    outCount = outCount + memberreturncount;
                    outAmount = outAmount + memberreturn.Value;
                }

                decimal? aliPay = PaymentDetailList.Where(c => c.paymethod == paymentmethod.AliPay).ToList().Sum(c => c.finaltotal);
                decimal? aliPayCount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.AliPay).ToList().Count;
                decimal? aliPayReturn = PaymentDetailList.Where(c => c.paymethod == paymentmethod.AliPayReturn).ToList().Sum(c => c.finaltotal);
                decimal? aliPayReturnCount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.AliPayReturn).ToList().Count;
                if ((aliPayCount > 0) || (aliPayReturnCount > 0))
                {
                    printstring += "支付宝:" + "\r\n";
                }
                if (aliPayCount > 0)
                {
                    printstring += "销售笔数：" + aliPayCount + "\t金额：" + aliPay.Value.ToString("#0.00") + "\r\n";
                    incomeCount = incomeCount + aliPayCount;
                    incomeAmount = incomeAmount + aliPay.Value;
                }
                if (aliPayReturnCount > 0)
                {
                    printstring += "退货笔数：" + aliPayReturnCount + "\t金额：" + aliPayReturn.Value.ToString("#0.00") + "\r\n";
                    outCount = outCount + aliPayReturnCount;
                    outAmount = outAmount + aliPayReturn.Value;
                }

                decimal? wePat = PaymentDetailList.Where(c => c.paymethod == paymentmethod.WeChatPay).ToList().Sum(c => c.finaltotal);
                decimal? weCount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.WeChatPay).ToList().Count;
                decimal? weReturn = PaymentDetailList.Where(c => c.paymethod == paymentmethod.WeChatPayReturn).ToList().Sum(c => c.finaltotal);
                decimal? weReturnCount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.WeChatPayReturn).ToList().Count;
                if ((weCount > 0) || (weReturnCount > 0))
                {
                    printstring += "微信支付:" + "\r\n";
                }
                if (weCount > 0)
                {
                    printstring += "销售笔数：" + weCount + "\t金额：" + wePat.Value.ToString("#0.00") + "\r\n";
                    incomeCount = incomeCount + weCount;
                    incomeAmount = incomeAmount + wePat.Value;
                }
                if (weReturnCount > 0)
                {
                    printstring += "退货笔数：" + weReturnCount + "\t金额：" + weReturn.Value.ToString("#0.00") + "\r\n";
                    outCount = outCount + weReturnCount;
                    outAmount = outAmount + weReturn.Value;
                }
                //找零
                decimal? change = PaymentDetailList.Where(c => c.paymethod == paymentmethod.CashChange).ToList().Sum(c => c.finaltotal);
                // Change rows count as outflow in both count and amount, alongside returns and
                // withdrawals.
                decimal? changeCount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.CashChange).ToList().Count;
                if (changeCount > 0)
                {
                    printstring += "找零:" + "\r\n";
                    printstring += "找零笔数：" + changeCount + "\t金额：" + change.Value.ToString("#0.00") + "\r\n";
                    outCount = outCount + changeCount;
                    outAmount = outAmount + change.Value;
                }

                //提款
                decimal? withdrawsum = withdrawinfoList.Sum(c => c.amount);
                // Withdrawals come from their own list, not from PaymentDetailList, and are always
                // treated as outflow.
                decimal? withdrawnum = withdrawinfoList.Count;
                if (withdrawnum > 0)
                {
                    printstring += "提款:" + "\r\n";
                    printstring += "提款笔数：" + withdrawnum.Value + "\t金额：" + withdrawsum.Value.ToString("#0.00") + "\r\n";
                    outCount = outCount + withdrawnum;
                    outAmount = outAmount + withdrawsum.Value;
                }


                printstring += string.Empty.SubStringByCharRight(Int32.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n";
                // Total count is income rows plus outflow rows. Change and withdrawals are
                // included in the outflow rows.
                printstring += "收支合计" + "\t总笔数：" + (incomeCount + outCount) + "\r\n";
                printstring += "收入笔数：" + incomeCount + "\t金额：" + incomeAmount.Value.ToString("#0.00") + "\r\n";
                printstring += "支出笔数：" + outCount + "\t金额：" + outAmount.Value.ToString("#0.00") + "\r\n";
                // Net amount is income minus outflow. For example, 100 in sales against 20
                // returned, 5 change and 30 withdrawn gives 45.00.
                printstring += "合计金额：" + (incomeAmount.Value - outAmount.Value).ToString("#0.00") + "\r\n";

                printstring += "\r\n";
                // Cash left in the drawer. With the same numbers, 100 - 20 - 5 - 30 = 45.00.
                decimal? caculate = cash - cashreturn - change - withdrawsum;
                // Change and withdrawals enter this test by amount (greater than 0), while cash
                // sales and returns enter by count.
                if ((cashcount > 0) || (cashreturncount > 0) || (change > 0) || (withdrawsum > 0))
                {
                    printstring += "人民币现金金额：" + caculate.Value.ToString("#0.00") + "\r\n";
                }
                decimal? caculatebank = bankcard - bankcardreturn;
                if ((bankcardcount > 0) || (bankcardreturncount > 0))
                {
                    printstring += "银行卡金额：" + caculatebank.Value.ToString("#0.00") + "\r\n";
                }
                decimal? caculateAli = aliPay - aliPayReturn;
                if ((aliPayCount > 0) || (aliPayReturnCount > 0))
                {
                    printstring += "支付宝金额：" + caculateAli.Value.ToString("#0.00") + "\r\n";
                }
                decimal? caculatewe = wePat - weReturn;
                if ((weCount > 0) || (weReturnCount > 0))
                {
                    printstring += "微信支付金额：" + caculatewe.Value.ToString("#0.00") + "\r\n";
                }

                printstring += string.Empty.SubStringByCharRight(Int32.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n";
                printstring += "\t完成" + "\r\n";
                printstring += "\r\n";
                printstring += "\r\n";
                printstring += "\r\n";
            }
            else
            {
                printstring += string.Empty.SubStringByCharRight(Int32.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n";
                printstring += "\t无收银记录！" + "\r\n";
                printstring += string.Empty.SubStringByCharRight(Int32.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n";
                printstring += "\r\n";
                printstring += "\r\n";
                printstring += "\r\n";

            }
            #endregion
        }

        /// <summary>
        /// Builds printstring from the payment methods in paymethodList, matching each detail row
        /// by the integer value of its paymethod against pay.code. A row's sign picks its side: a
        /// positive finaltotal is a sale and a negative one is a return. Change and withdrawals are
        /// handled afterwards, as in PrintPaymentInfo_bak.
        /// </summary>
        public void PrintPaymentInfo()
        {
            #region
            decimal? incomeCount = 0;//收入总笔数
            decimal? outCount = 0;//支出总笔数
            decimal? incomeAmount = 0;//收入总金额
            decimal? outAmount = 0;//支出总金额

            printstring = string.Empty;
            // Net-amount lines for the non-cash methods. They are collected during the loop and
            // appended after the totals, so they print below the cash line.
            string otherMethodLines = string.Empty;

            // Stays 0 when cash has no rows, which leaves the drawer figure to change and
            // withdrawals.
            decimal? cashNet = 0;

            // The detailed statement needs at least one sale record. With none, only the no-record
            // block is written, even if withdrawals exist.
            if (SellInfoList.Count > 0)
            {

                printstring += "\t收银对账单" + "\r\n";
                printstring += string.Empty.SubStringByCharRight(Int32.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n";
                printstring += "营业门店:" + BaseService.GetLoginStoreName() + "\r\n";
                printstring += "收银员:" + queryinfo.UserCode.ToString() + "\r\n";
                printstring += "对账日期:" + (System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "\r\n";
                printstring += "首笔时间:" + SellInfoList[0].CreateTime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";
                printstring += "末笔时间:" + SellInfoList[SellInfoList.Count - 1].CreateTime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";
                printstring += "单数:" + SellInfoList.Count.ToString() + "\r\n";
                // Methods are printed in paymethodList order, and a method with no detail rows is
                // skipped entirely.
                foreach (var pay in paymethodList)
                {
                    // This counts every row for the method, including rows whose finaltotal is
                    // exactly 0. Such rows fall into neither the sale nor the return split below.
                    decimal? tempcount = PaymentDetailList.Where(c => Convert.ToInt32(c.paymethod) == pay.code).ToList().Count;
                    if (tempcount > 0)
                    {
                        // Split by sign, for example rows 50, 30 and -10 give 2 sales totalling 80
                        // and 1 return of -10.
                        decimal? temppaysum = PaymentDetailList.Where(c => Convert.ToInt32(c.paymethod) == pay.code && c.finaltotal > 0).ToList().Sum(c => c.finaltotal);
                        decimal? temppaycount = PaymentDetailList.Where(c => Convert.ToInt32(c.paymethod) == pay.code && c.finaltotal > 0).ToList().Count;
                        decimal? temppaybacksum = PaymentDetailList.Where(c => Convert.ToInt32(c.paymethod) == pay.code && c.finaltotal < 0).ToList().Sum(c => c.finaltotal);
                        decimal? temppaybackcount = PaymentDetailList.Where(c => Convert.ToInt32(c.paymethod) == pay.code && c.finaltotal < 0).ToList().Count;
                        // Returns are stored negative, so the sum is turned positive before being
                        // printed and added to outAmount. In the example -10 becomes 10, giving a
                        // net of 80 - 10 = 70.
                        temppaybacksum = Math.Abs(Convert.ToDecimal(temppaybacksum));
                        // Reached when every row of the method has finaltotal 0. The method then
                        // gets no heading and adds nothing to the totals.
                        if ((temppaycount < 1) && (temppaybackcount < 1))
                        {
                            continue;
                        }
                        // Trim removes padding from the configured method name before it is used
                        // as a heading and as a prefix in otherMethodLines.
                        printstring += pay.name.Trim() + ":" + "\r\n";
                        if (temppaycount > 0)
                        {
                            printstring += "销售笔数：" + temppaycount + "\t金额：" + temppaysum.Value.ToString("#0.00") + "\r\n";
                            incomeCount = incomeCount + temppaycount;
                            incomeAmount = incomeAmount + temppaysum.Value;
                        }
                        if (temppaybackcount > 0)
                        {
                            printstring += "退货笔数：" + temppaybackcount + "\t金额：" + temppaybacksum.Value.ToString("#0.00") + "\r\n";
                            outCount = outCount + temppaybackcount;
                            outAmount = outAmount + temppaybacksum.Value;
                        }
                        // Cash's net is held back in cashNet so that change and withdrawals can be
                        // taken off it later. The nets of the other methods are collected in
                        // otherMethodLines and printed after the totals.
                        decimal? temppay = temppaysum.Value - temppaybacksum.Value;
                        // Cash is found by its enum value, not by its name in the list. Its net is
                        // never added to otherMethodLines.
                        if (pay.code == Convert.ToInt32(paymentmethod.Cash))
                        {
                            cashNet = temppay;
                        }
                        else
                        {
                            otherMethodLines = otherMethodLines + pay.name.Trim() + "金额：" + temppay.Value.ToString("#0.00") + "\r\n";
                        }

                    }

                }


                //找零
                decimal? change = PaymentDetailList.Where(c => c.paymethod == paymentmethod.CashChange).ToList().Sum(c => c.finaltotal);
                // Change is matched by the CashChange enum value, not through paymethodList. Its
                // sum is added to outAmount as stored.
                decimal? changeCount = PaymentDetailList.Where(c => c.paymethod == paymentmethod.CashChange).ToList().Count;
                if (changeCount > 0)
                {
                    printstring += "找零:" + "\r\n";
                    printstring += "找零笔数：" + changeCount + "\t金额：" + change.Value.ToString("#0.00") + "\r\n";
                    outCount = outCount + changeCount;
                    outAmount = outAmount + change.Value;
                }

                //提款
                decimal? withdrawsum = withdrawinfoList.Sum(c => c.amount);
                // Withdrawal amounts come from withdrawinfoList and are always counted as outflow.
                decimal? withdrawnum = withdrawinfoList.Count;
                if (withdrawnum > 0)
                {
                    printstring += "提款:" + "\r\n";
                    printstring += "提款笔数：" + withdrawnum.Value + "\t金额：" + withdrawsum.Value.ToString("#0.00") + "\r\n";
                    outCount = outCount + withdrawnum;
                    outAmount = outAmount + withdrawsum.Value;
                }


                printstring += string.Empty.SubStringByCharRight(Int32.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n";
                // Total count is income rows plus outflow rows. Outflow includes return rows,
                // change rows and withdrawals.
                printstring += "收支合计" + "\t总笔数：" + (incomeCount + outCount) + "\r\n";
                printstring += "收入笔数：" + incomeCount + "\t金额：" + incomeAmount.Value.ToString("#0.00") + "\r\n";
                printstring += "支出笔数：" + outCount + "\t金额：" + outAmount.Value.ToString("#0.00") + "\r\n";
                // For example, sales of 80 against returns of 10, change of 5 and withdrawals of
                // 30 give 80 - 45 = 35.00.
                printstring += "合计金额：" + (incomeAmount.Value - outAmount.Value).ToString("#0.00") + "\r\n";


                printstring += "\r\n";
                // Cash in the drawer: with cashNet 70, change 5 and withdrawals 30 this is 35.00.
                decimal? cashInDrawer = cashNet - change - withdrawsum;
                // The line is skipped when cash's net is zero or negative and there is no positive
                // change or withdrawal.
                if ((cashNet > 0) || (change > 0) || (withdrawsum > 0))
                {
                    printstring += "人民币现金金额：" + cashInDrawer.Value.ToString("#0.00") + "\r\n";
                }

                // Net lines for the other methods, one per method that had sale or return rows, in
                // paymethodList order.
                printstring += otherMethodLines;

                printstring += string.Empty.SubStringByCharRight(Int32.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n";
                printstring += "\t完成" + "\r\n";
                printstring += "\r\n";
                printstring += "\r\n";
                printstring += "\r\n";
            }
            else
            {
                // The no-record block keeps the separator and the trailing blank lines so that the
                // printed layout matches the detailed statement.
                printstring += string.Empty.SubStringByCharRight(Int32.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n";
                printstring += "\t无收银记录！" + "\r\n";
                printstring += string.Empty.SubStringByCharRight(Int32.Parse(Program.SysParainfo.ReceiptLength), "-") + "\r\n";
                printstring += "\r\n";
                printstring += "\r\n";
                printstring += "\r\n";

            }

            #endregion

        }
    }

}
