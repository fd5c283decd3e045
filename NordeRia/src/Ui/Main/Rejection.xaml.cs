/*
 * Looks up a past sale by its receipt number, lets the cashier step to the neighbouring numbers,
 * refunds the chosen quantities and writes a return record with negative amounts. Window_Loaded
 * builds the bound collections and queryinfo, then Search fills SellInfo, its item lines
 * (SellInfoRelaList) and payment lines (paydetail) through DbService. ShortCutR returns the
 * quantities set in Icount and refunds them through the first payment line; ShortCutRAll takes
 * every remaining quantity and refunds each payment line through SetPaymentDetail. Both then lower
 * Rcount and call UpdatePaymentDB, which inserts the header, then the lines and then the payment
 * rows, so the latter two can take the header's Id. refundDetails and wxRefundDone carry results
 * from the refund step into UpdatePaymentDB.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using NordeRia.Service;
using System.Collections.ObjectModel;
using NordeRia.Entity;
using NordeRia.Controls;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using log4net;
using NordeRia.Utils;
using System.Windows.Controls.Primitives;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// 商品退货
    /// </summary>
    public partial class Rejection : NewWindow
    {
        #region 属性--------------------------
        public SellInfo m_SellInfo;
        /// <summary>
        /// The receipt on screen; Search and the two step methods replace it with what
        /// DbService.GetPaymentInfo returns for queryinfo.
        /// </summary>
        public virtual SellInfo SellInfo
        {
            get { return m_SellInfo; }
            set { m_SellInfo = value; NotifyPropertyChanged("SellInfo"); }
        }

        private string m_Tips;
        public string Tips
        {
            get { return m_Tips; }
            set { m_Tips = value; NotifyPropertyChanged("Tips"); }
        }

        /// <summary>
        /// Header of the return record. It is created once on load, and FillSellHeader overwrites
        /// it for each return; its Id is read only after DbService.InsertPaymentInfo.
        /// </summary>
        public SellInfo sell { get; set; }
        /// <summary>
        /// Item lines of the loaded sale: Rcount is the quantity still returnable, and Icount is
        /// the quantity chosen for the current return.
        /// </summary>
        public ObservableCollection<SellInfoRela> SellInfoRelaList { get; set; }
        /// <summary>
        /// Negative copies of the chosen lines, built by BuildSellLines and inserted as the lines
        /// of the return record.
        /// </summary>
        public ObservableCollection<SellInfoRela> selllist { get; set; }
        /// <summary>
        /// Lookup key: note holds the receipt number as a string of digits, and userid holds the
        /// login user.
        /// </summary>
        public tradequeryInfo queryinfo { get; set; }

        /// <summary>
        /// Amount of the current return: CalculateTotalPrice writes the positive sum here, and it
        /// is turned negative before the record is saved.
        /// </summary>
        private PaymentDetail m_detail;
        public PaymentDetail detail
        {
            get { return m_detail; }
            set { m_detail = value; NotifyPropertyChanged("detail"); }
        }
        /// <summary>
        /// Payment lines of the loaded sale; the refund methods read their amounts and gateway
        /// numbers.
        /// </summary>
        private ObservableCollection<PaymentDetail> m_paydetail;
        public ObservableCollection<PaymentDetail> paydetail
        {
            get { return m_paydetail; }
            set { m_paydetail = value; NotifyPropertyChanged("paydetail"); }
        }
        #endregion
        public Rejection()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            detail = new PaymentDetail();
            paydetail = new ObservableCollection<PaymentDetail>();
            SellInfo = new SellInfo();
            sell = new SellInfo();
            SellInfoRelaList = new ObservableCollection<SellInfoRela>();
            selllist = new ObservableCollection<SellInfoRela>();
            queryinfo = new tradequeryInfo();
            // int.Parse throws a FormatException if the login user id is not numeric.
            queryinfo.userid = int.Parse(BaseService.GetLoginUserId());
            // The window opens on the receipt number that DbService.GetMaxPaymentNote returns; if
            // that is empty, Search loads nothing.
            queryinfo.note = DbService.GetMaxPaymentNote();
            // Set after every collection exists, so the bindings never see null. NewWindow set it
            // already on load, so it is cleared first or the bindings would keep the nulls.
            DataContext = null;
            DataContext = this;
            Tips = Constants.RetreatGoodsTips;
            Search();
        }

        private void Search()
        {
            // With no receipt number the lists stay empty, so neither return shortcut does
            // anything.
            if (string.IsNullOrEmpty(queryinfo.note))
            {
                return;
            }
            SellInfo = DbService.GetPaymentInfo(null, queryinfo);
            // A return record cannot be returned again, so its items and payment lines are not
            // loaded, and the lines of the last receipt are cleared.
            if (SellInfo.paymethod == tradetype.retreat)
            {
                SellInfoRelaList.Clear();
                paydetail.Clear();
                return;
            }
            if (SellInfo.paymethod == tradetype.sale)
            {
                // Item lines are fetched by the sale's Id, and payment lines by its receipt
                // number.
                DbService.GetPaymentRelaInfo(SellInfo.Id.ToString(), SellInfoRelaList);
                DbService.GetPaymentDetailInfo(paydetail, SellInfo.note, true);
            }
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Search();
        }

        /// <summary>
        /// Steps to the next receipt number: the digits are parsed, one is added, and zeros are
        /// padded back to the old length, so "000123" becomes "000124". "999" becomes "1000", one
        /// digit longer. Int64.Parse throws on any non-digit character.
        /// </summary>
        public void ShortCutDel1()
        {
            if (String.IsNullOrWhiteSpace(queryinfo.note))
            {
                return;
            }
            int length = queryinfo.note.Length;
            string note = queryinfo.note;
            note = (Int64.Parse(note) + 1).ToString();
            queryinfo.note = note.PadLeft(length, '0');
            SellInfo = DbService.GetPaymentInfo(null, queryinfo);
            if (SellInfo.paymethod == tradetype.retreat)
            {
                SellInfoRelaList.Clear();
                paydetail.Clear();
                // The amount of the previous return is reset as well, so it is not shown against
                // this receipt.
                detail.total = 0;
                return;
            }
            if (SellInfo.paymethod == tradetype.sale)
            {
                DbService.GetPaymentRelaInfo(SellInfo.Id.ToString(), SellInfoRelaList);
                DbService.GetPaymentDetailInfo(paydetail, SellInfo.note, true);
            }else{
                SellInfoRelaList.Clear();
                paydetail.Clear();
                detail.total = 0;
            }

        }

        /// <summary>
        /// Steps to the previous receipt number in the same way as ShortCutDel1, with one taken off
        /// instead: "0100" becomes "0099".
        /// </summary>
        public void ShortCutAdd1()
        {
            if (String.IsNullOrWhiteSpace(queryinfo.note))
            {
                return;
            }
            int length = queryinfo.note.Length;
            string note = queryinfo.note;
            note = (Int64.Parse(note) - 1).ToString();
            queryinfo.note = note.PadLeft(length, '0');
            SellInfo = DbService.GetPaymentInfo(null, queryinfo);
            if (SellInfo.paymethod == tradetype.retreat)
            {
                SellInfoRelaList.Clear();
                paydetail.Clear();
                detail.total = 0;
                return;
            }
            if (SellInfo.paymethod == tradetype.sale)
            {
                DbService.GetPaymentRelaInfo(SellInfo.Id.ToString(), SellInfoRelaList);
                DbService.GetPaymentDetailInfo(paydetail, SellInfo.note, true);
            }else{
                SellInfoRelaList.Clear();
                paydetail.Clear();
                detail.total = 0;
            }

        }

        /// <summary>
        /// Partial return of the Icount quantities. The whole amount is refunded through the first
        /// payment line only, whatever methods the sale was paid with.
        /// </summary>
        public void ShortCutR()
        {
            if (SellInfoRelaList.Count > 0)
            {
                bool hasReturnable = false;
                foreach (SellInfoRela item in SellInfoRelaList)
                {
                    // One line with a remaining quantity is enough to allow a return.
                    if (item.Rcount > 0)
                    {
                        hasReturnable = true;
                    }
                }
                if (!hasReturnable)
                {
                    CMessageBox.Show("当前单据已经全部退货完成！不能再进行退货！");
                    return;
                }
                // For example, 2 items at 3.50 and 1 at 10.00 give 17.00.
                CalculateTotalPrice();
                // A zero total means no Icount was set, so there is nothing to return.
                if (detail.total == 0)
                {
                    CMessageBox.Show(Constants.ReturnAmountIsZeroWarning);
                    return;
                }
                string showstr = "销售单号：" + SellInfo.note + "，应退金额：" + detail.total.ToString() + " ,是否确定退货？";
                CMessageBoxResult result = CMessageBox.Show(showstr, "提示", CMessageBoxButton.YesNO);
                if (result == CMessageBoxResult.Yes)
                {
                    PaymentDetail paymentdetail;
                    if (paydetail.Count > 0)
                    {
                        foreach (PaymentDetail item in paydetail)
                        {
                            // A null result means the refund was refused and a message was shown,
                            // so nothing is saved and no Rcount changes.
                            paymentdetail = FinalRejection(Convert.ToDecimal(detail.total), item);
                            if (paymentdetail == null)
                            {
                                return;
                            }
                            // detail now holds the negative amount, which FillSellHeader copies
                            // into the return record.
                            detail.total = paymentdetail.total;
                            detail.paymethod = paymentdetail.paymethod;
                            detail.wx_refund = paymentdetail.wx_refund;
                            break;
                        }

                    }
                    else
                    {
                        CMessageBox.Show("没有支付明细，不能退货");
                        return;
                    }
                    // Rcount is lowered only after the refund succeeded: Rcount 5 with Icount 2
                    // leaves 3, and each changed line is written at once.
                    foreach (SellInfoRela item in SellInfoRelaList)
                    {
                        if (item.Icount != 0)
                        {
                            item.Rcount = item.Rcount - item.Icount;
                            DbService.UpdatePaymentRelaInfoRcount(item);
                        }
                    }
                    // refundDetails is empty on this path, so UpdatePaymentDB saves detail as the
                    // single payment row.
                    UpdatePaymentDB();
                    LptControl.PushDrawer();
                    // The return record took BillId in FillSellHeader, so the number advances only
                    // after the save.
                    Program.main.UpdateOrderNo();
                    Program.main.InitialTopTitleWithoutTotalChange();
                    // The payment lines are reloaded from the database, and then Icount is zeroed,
                    // so the next return starts with nothing chosen.
                    DbService.GetPaymentDetailInfo(paydetail, SellInfo.note, true);
                    InitialSellInfoRelaList();
                    CMessageBox.Show("退货成功！");
                }
            }
        }

        /// <summary>
        /// Clears every chosen quantity after a return.
        /// </summary>
        private void InitialSellInfoRelaList()
        {
            foreach (SellInfoRela item in SellInfoRelaList)
            {
                if (item.Icount != 0)
                {
                    item.Icount = 0;
                }
            }
        }

        /// <summary>
        /// Whole-sale return: every line's remaining quantity, with each payment line refunded by
        /// what is left of its own amount.
        /// </summary>
        public void ShortCutRAll()
        {
            if (SellInfoRelaList.Count > 0)
            {
                bool hasReturnable = false;
                foreach (SellInfoRela item in SellInfoRelaList)
                {
                    // Each line's Icount becomes all that is left: a line sold 5 times with 2
                    // already returned gets Icount 3.
                    if (item.Rcount != 0)
                    {
                        hasReturnable = true;
                        item.Icount = item.Rcount;
                    }
                }
                if (!hasReturnable)
                {
                    CMessageBox.Show("当前单据已经全部退货完成！不能再进行退货！");
                    return;
                }
                // The amount in the prompt is price × remaining quantity, still positive at this
                // point.
                CalculateTotalPrice();
                string showstr = "销售单号：" + SellInfo.note + "，应退金额：" + detail.total.ToString() + " ,是否确定退货？";
                CMessageBoxResult result = CMessageBox.Show(showstr, "提示", CMessageBoxButton.YesNO);
                if (result == CMessageBoxResult.Yes)
                {
                    // -1 means a refund failed, and no return record is written.
                    int res = SetPaymentDetail();
                    if (res < 0)
                    {
                        return;
                    }
                    foreach (SellInfoRela item in SellInfoRelaList)
                    {
                        if (item.Icount != 0)
                        {
                            item.Rcount = item.Rcount - item.Icount;
                            DbService.UpdatePaymentRelaInfoRcount(item);
                        }
                    }
                    // FillSellHeader copies this value, so the header gets the negative amount:
                    // 17.00 becomes -17.00.
                    detail.total = detail.total * -1;
                    UpdatePaymentDB();
                    // Cleared so that a later return writes gateway refund numbers only if it made
                    // a gateway refund itself.
                    wxRefundDone = false;
                    LptControl.PushDrawer();
                    Program.main.UpdateOrderNo();
                    Program.main.InitialTopTitleWithoutTotalChange();
                    DbService.GetPaymentDetailInfo(paydetail, SellInfo.note, true);
                    InitialSellInfoRelaList();
                    CMessageBox.Show("退货成功！");
                }
            }
        }

        /// <summary>
        /// Sums price × Icount as nullable decimals: a null price or count makes the running total
        /// null, and it stays null for the rest of the loop.
        /// </summary>
        public void CalculateTotalPrice()
        {
            decimal? total = 0;
            foreach (SellInfoRela item in SellInfoRelaList)
            {
                decimal? price = item.price;
                decimal? count = item.Icount;
                total = total + price * count;
            }
            detail.total = total;
        }

        /// <summary>
        /// Negative payment rows made by SetPaymentDetail. UpdatePaymentDB inserts them and then
        /// empties the list.
        /// </summary>
        private List<PaymentDetail> refundDetails = new List<PaymentDetail>();

        /// <summary>
        /// Set by FinalRejection after a gateway refund succeeds; it tells UpdatePaymentDB and
        /// SetPaymentDetail to write paydetail's refund numbers back.
        /// </summary>
        bool wxRefundDone = false;

        /// <summary>
        /// Runs after the header insert so every payment row points at the new return record.
        /// </summary>
        private void SetDetailsPaymentId()
        {
            detail.PaymentId = sell.Id;
            foreach (PaymentDetail item in refundDetails)
            {
                item.PaymentId = sell.Id;
            }
        }

        /// <summary>
        /// sell is created once per window and reused. Every return overwrites these fields. total,
        /// original and received are all the negative refund, so a reprint has an original to show.
        /// </summary>
        private void FillSellHeader()
        {
            // All login ids go through int.Parse and throw if any is not numeric.
            sell.userid = int.Parse(BaseService.GetLoginUserId());
            sell.storeid = int.Parse(BaseService.GetLoginStoreId());
            sell.parentstoreid = int.Parse(BaseService.GetLoginParentStoreId());
            sell.employee = SellInfo.employee;
            sell.cashier = int.Parse(BaseService.GetLoginUserId());
            // RelaNote links the return to the sale, and note takes the next bill number from the
            // main window.
            sell.RelaNote = SellInfo.note;
            sell.note = Program.main.BillId;
            sell.paymethod = tradetype.retreat;
            sell.membercode = SellInfo.membercode;
            sell.bak = SellInfo.bak;
            sell.total = detail.total;
            sell.original = detail.total;
            sell.received = detail.total;
        }

        /// <summary>
        /// Only lines with Icount above zero are copied. Count is negated and total is recomputed
        /// from it: Icount 2 at 3.50 gives count -2 and total -7.00. Rcount 0 keeps the return line
        /// from being returned again.
        /// </summary>
        private void BuildSellLines()
        {
            SellInfoRela sellrela;
            selllist.Clear();
            foreach (SellInfoRela item in SellInfoRelaList)
            {

                if (item.Icount > 0)
                {
                    sellrela = new SellInfoRela();
                    sellrela.productid = item.productid;
                    sellrela.count = item.Icount * -1;
                    sellrela.shopcode = item.shopcode;
                    sellrela.goodsname = item.goodsname;
                    sellrela.IsPromo = item.IsPromo;
                    sellrela.PromoId = item.PromoId;
                    sellrela.price = item.price;
                    sellrela.original = item.original;
                    sellrela.total = sellrela.count * sellrela.price;
                    sellrela.PaymentId = sell.Id;
                    sellrela.Rcount = 0;
                    selllist.Add(sellrela);
                }
            }
        }

        /// <summary>
        /// Reassigns PaymentId after the header insert. BuildSellLines copied sell.Id before it.
        /// </summary>
        private void SetLinesPaymentId()
        {
            foreach (SellInfoRela item in selllist)
            {
                item.PaymentId = sell.Id;
            }
        }

        /// <summary>
        /// The order matters: the lines are built and the header is filled before the header
        /// insert, and the Ids are set after it, before the lines and payment rows are inserted.
        /// </summary>
        public void UpdatePaymentDB()
        {
            BuildSellLines();
            FillSellHeader();
            DbService.InsertPaymentInfo(sell);
            SetLinesPaymentId();
            DbService.InsertPaymentRelaInfo(selllist);
            SetDetailsPaymentId();
            // ShortCutRAll leaves one row per refunded payment line here; otherwise detail is
            // saved as the single row.
            if (refundDetails.Count > 0)
            {
                DbService.InsertPaymentDetailInfo(refundDetails);
                refundDetails.Clear();
            }
            else
            {
                DbService.InsertPaymentDetailInfo(detail);
            }
            ///////////////////更新收钱吧退款/////////////////
            if (wxRefundDone)
            {
                DbService.UpdatePaymentDetailWxRefund(paydetail);
            }
        }

       

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        

        /// <summary>
        /// Refunds each payment line in turn and stops at the first failure with -1. Otherwise it
        /// returns 1. On a failure the lines already refunded are dropped, and the refund numbers
        /// the gateway gave are saved onto the original lines, so a retry does not refund them
        /// through the gateway again.
        /// </summary>
        private int SetPaymentDetail()
        {
            PaymentDetail paymentdetail;
            // Earlier partial returns refunded price × returned count through the first payment
            // line, so that much is taken off the lines in turn and only the rest is refunded.
            decimal refunded = 0;
            // Amount already refunded by earlier partial returns: a line priced 10 with count 3
            // and Rcount 1 adds 20.
            foreach (SellInfoRela rela in SellInfoRelaList)
            {
                refunded = refunded + rela.price * (rela.count - rela.Rcount);
            }
            foreach (PaymentDetail item in paydetail)
            {
                // The line's amount is finaltotal, or total when finaltotal is exactly 0. A null
                // finaltotal gives 0 through Convert.ToDecimal. For example, finaltotal 0 with
                // total 50 gives 50, and finaltotal 30 gives 30.
                decimal total = Convert.ToDecimal((item.finaltotal == 0 && item.finaltotal != null) ? item.total : item.finaltotal);
                // With lines of 50 and 30 and 60 already refunded, the first line takes 50 and is
                // skipped; the second takes 10 and refunds 20.
                decimal taken = Math.Max(0, Math.Min(total, refunded));
                if (taken > 0)
                {
                    total = total - taken;
                    refunded = refunded - taken;
                    if (total == 0)
                    {
                        continue;
                    }
                }
                paymentdetail = FinalRejection(total, item);
                if (paymentdetail == null)
                {
                    refundDetails.Clear();
                    if (wxRefundDone)
                    {
                        DbService.UpdatePaymentDetailWxRefund(paydetail);
                    }
                    return -1;
                }
                refundDetails.Add(paymentdetail);
            }
            return 1;
        }
        /// <summary>
        /// Refunds total through the payment method of d and returns a negative payment row, or
        /// null when the refund was refused. AliPay and WeChatPay go through the gateway, member
        /// pay goes through the server, and any other method makes no outside call.
        /// </summary>
        public PaymentDetail FinalRejection(decimal total, PaymentDetail d)
        {
            string wx_refund = string.Empty;
            PaymentDetail paymentdetail = null;
            bool isRefund = true;
            if (d.paymethod == paymentmethod.AliPay || d.paymethod == paymentmethod.WeChatPay)
            {
                if (!string.IsNullOrEmpty(d.wx_trade))
                {
                    // A line that already has a refund number is not sent again but still yields a
                    // negative row, which lets a retry after a partial failure complete.
                    if (!string.IsNullOrEmpty(d.wx_trade) && string.IsNullOrEmpty(d.wx_refund))
                    {
                        // The amount is sent in cents: 17.50 becomes "1750". The request number is
                        // the current time to the second.
                        string money = Convert.ToInt32(total * 100).ToString();
                        string reqNo = DateTime.Now.ToString("yyyyMMddHHmmss");
                        PaymentService.PaymentResult payres = PaymentService.ShowQianBav2_refund(d.wx_trade, reqNo, money);
                        if (payres.Success)
                        {
                            wxRefundDone = true;
                            // The number is stored on the paydetail line itself, so
                            // UpdatePaymentDB can write it back.
                            d.wx_refund = payres.OrderNo;
                            wx_refund = payres.OrderNo;
                        }
                        else
                        {
                            CMessageBox.Show("收钱吧退款失败，不能退款！");
                            isRefund = false;
                        }
                    }
                }
            }
            else if (d.paymethod == paymentmethod.MemberPay)
            {
                // The member refund is posted as JSON in the form field "json". The reply succeeds
                // when its "type" is "1"; otherwise its "msg" is shown. An empty reply counts as a
                // failure.
                int storeid = int.Parse(BaseService.GetLoginStoreId());
                membersales membersale = new membersales();
                membersale.membercode = SellInfo.membercode;
                membersale.storeid = storeid;
                membersale.billno = SellInfo.note;
                membersale.memo = "会员退款";
                membersale.operatorcode = BaseService.LoginCode;
                membersale.type = "3";
                membersale.ywmoney = total;
                membersale.realmoney = total;
                string memstr = JsonConvert.SerializeObject(membersale);
                string url = Constants.SERVER_URL + "/memberinfo/ywDel.do";
                string re = NordeRia.Utils.HttpUtils.request(url, new string[] { "json" }, new string[] { memstr });
                if (!string.IsNullOrWhiteSpace(re))
                {
                    JObject jb = (JObject)JsonConvert.DeserializeObject(re);
                    string typeStr = jb["type"].ToString();
                    string msgStr = jb["msg"].ToString();
                    if (!"1".Equals(typeStr))
                    {
                        CMessageBox.Show(msgStr);
                        isRefund = false;
                    }
                }
                else
                {
                    CMessageBox.Show("储值卡退款失败，不能退款！");
                    isRefund = false;
                }
            }
            // Methods matched by neither branch keep isRefund true, so they get a row with no
            // outside call.
            if (isRefund)
            {
                paymentdetail = new PaymentDetail();
                // The refund is stored as a negative amount: 20 becomes -20.
                paymentdetail.total = total * -1;
                paymentdetail.paymethod = d.paymethod;
                if (!string.IsNullOrEmpty(wx_refund))
                {
                    paymentdetail.wx_refund = wx_refund;
                }
            }
            return paymentdetail;
        }
    }
}
