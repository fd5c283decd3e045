/*
 * Defines a sale record and its payment lines. SellInfo holds the sale's amounts, store and staff
 * ids, notes and a sync flag, plus a list of PaymentDetail lines and a list of SellInfoRela
 * children. Each PaymentDetail carries one payment's method, amount, rate and trade references.
 * Every setter in both classes passes its property name to NotifyPropertyChanged after storing the
 * value. Nothing here adds up the payment lines or relates received, change and duein, so those
 * hold whatever callers assign.
 */
using System;
using System.Collections.Generic;
using NordeRia.Service;
using Newtonsoft.Json;

namespace NordeRia.Entity
{
    /// <summary>
    /// ????j???
    /// </summary>
	[Serializable]
    public class PaymentDetail : NewClass
    {
        /// <summary>
        /// Sets nothing itself, so rate starts at 1 and total at null from the field initializers.
        /// </summary>
        public PaymentDetail()
            : base()
        {

        }

        private int m_rowno;
        /// <summary>
        /// ??
        /// </summary>
        public virtual int rowno
        {
            get { return m_rowno; }
            set { m_rowno = value; NotifyPropertyChanged("rowno"); }
        }

        private int m_Id;
        public virtual int Id
        {
            get { return m_Id; }
            set { m_Id = value; NotifyPropertyChanged("Id"); }
        }

        /// <summary>
        /// Typed paymentmethod, while SellInfo.paymethod, which has the same name, is declared as
        /// tradetype.
        /// </summary>
        private paymentmethod m_paymethod;
        /// <summary>
        /// ????????
        /// </summary>
        public virtual paymentmethod paymethod
        {
            get { return m_paymethod; }
            set { m_paymethod = value; NotifyPropertyChanged("paymethod"); }
        }

        private int m_PaymentId;
        /// <summary>
        /// ????id
        /// </summary>
        public virtual int PaymentId
        {
            get { return m_PaymentId; }
            set { m_PaymentId = value; NotifyPropertyChanged("PaymentId"); }
        }

        /// <summary>
        /// Starts at 1, so a line whose rate is never set gives a finaltotal equal to total.
        /// </summary>
        private decimal m_rate = 1;
        /// <summary>
        /// 外币比率
        /// </summary>
        public virtual decimal rate
        {
            get { return m_rate; }
            set { m_rate = value; NotifyPropertyChanged("rate"); }
        }

        private string m_bak;
        /// <summary>
        /// 备注
        /// </summary>
        public virtual string bak
        {
            get { return m_bak; }
            set { m_bak = value; NotifyPropertyChanged("bak"); }
        }

        /// <summary>
        /// Starts as null rather than 0, unlike SellInfo's amounts, and finaltotal is then null as
        /// well.
        /// </summary>
        private decimal? m_total = null;
        /// <summary>
        /// 金额
        /// </summary>
        public virtual decimal? total
        {
            get { return m_total; }
            set { m_total = value; NotifyPropertyChanged("total"); }
        }

        /// <summary>
        /// Recomputed on each read as total times rate using lifted nullable arithmetic: total 100
        /// with rate 6.5 gives 650, and a null total gives null. Setting total or rate notifies
        /// only that property's name, not finaltotal, so anything showing finaltotal is not told
        /// that it changed.
        /// </summary>
        public virtual decimal? finaltotal
        {
            get { return m_total * m_rate; }
        }

        private DateTime m_CreateTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public virtual DateTime CreateTime
        {
            get { return m_CreateTime; }
            set { m_CreateTime = value; NotifyPropertyChanged("CreateTime"); }
        }

        /// <summary>
        /// These three trade strings are plain storage with no format check, and they stay null
        /// until set.
        /// </summary>
        private string m_wx_trade;
        /// <summary>
        /// 微信交易号
        /// </summary>
        public virtual string wx_trade
        {
            get { return m_wx_trade; }
            set { m_wx_trade = value; NotifyPropertyChanged("wx_trade"); }
        }

        private string m_wx_refund;
        /// <summary>
        /// 微信退款交易号
        /// </summary>
        public virtual string wx_refund
        {
            get { return m_wx_refund; }
            set { m_wx_refund = value; NotifyPropertyChanged("wx_refund"); }
        }

        private string m_wx_client_sn;
        /// <summary>
        /// 微信扫码得到的条码号
        /// </summary>
        public virtual string wx_client_sn
        {
            get { return m_wx_client_sn; }
            set { m_wx_client_sn = value; NotifyPropertyChanged("wx_client_sn"); }
        }

    }

    /// <summary>
    /// pos????
    /// </summary>
	[Serializable]
    public class SellInfo : NewClass
    {
        /// <summary>
        /// Only calls the base constructor, so both lists stay null and the amounts keep their
        /// initializer values.
        /// </summary>
        public SellInfo()
            : base()
        {

        }

        /// <summary>
        /// Defaults to 0, since nothing in this class assigns ids.
        /// </summary>
        private int m_Id;
        /// <summary>
        /// ????
        /// </summary>
        public virtual int Id
        {
            get { return m_Id; }
            set { m_Id = value; NotifyPropertyChanged("Id"); }
        }

        private int m_rowno;
        /// <summary>
        /// ??
        /// </summary>
        public virtual int rowno
        {
            get { return m_rowno; }
            set { m_rowno = value; NotifyPropertyChanged("rowno"); }
        }

        /// <summary>
        /// Null until assigned. The setter notifies only when the list itself is replaced, because
        /// adding or removing items on a List&lt;T&gt; raises no notification.
        /// </summary>
        private List<PaymentDetail> m_paydetail;
        /// <summary>
        /// 支付方式
        /// </summary>
        public virtual List<PaymentDetail> paydetail
        {
            get { return m_paydetail; }
            set { m_paydetail = value; NotifyPropertyChanged("paydetail"); }
        }

        /// <summary>
        /// The five nullable amounts (total, original, received, change, duein) start at 0 rather
        /// than null, so they read as 0 on a new record. They can still be set to null, and each is
        /// set separately with no arithmetic linking them.
        /// </summary>
        private decimal? m_total = 0;
        /// <summary>
        /// ??????
        /// </summary>
        public virtual decimal? total
        {
            get { return m_total; }
            set { m_total = value; NotifyPropertyChanged("total"); }
        }

        private decimal? m_original = 0;
        /// <summary>
        /// ??????
        /// </summary>
        public virtual decimal? original
        {
            get { return m_original; }
            set { m_original = value; NotifyPropertyChanged("original"); }
        }

        private decimal? m_received = 0;
        /// <summary>
        /// 实收
        /// </summary>
        public virtual decimal? received
        {
            get { return m_received; }
            set { m_received = value; NotifyPropertyChanged("received"); }
        }

        private decimal? m_change = 0;
        /// <summary>
        /// 找零
        /// </summary>
        public virtual decimal? change
        {
            get { return m_change; }
            set { m_change = value; NotifyPropertyChanged("change"); }
        }

        private decimal? m_duein = 0;
        /// <summary>
        /// 应收
        /// </summary>
        public virtual decimal? duein
        {
            get { return m_duein; }
            set { m_duein = value; NotifyPropertyChanged("duein"); }
        }

        /// <summary>
        /// These ids are int, unlike the long ids in SaleFlows. parentstoreid is stored separately
        /// from storeid, and no check links the two.
        /// </summary>
        private int m_userid;
        /// <summary>
        /// ???id
        /// </summary>
        public virtual int userid
        {
            get { return m_userid; }
            set { m_userid = value; NotifyPropertyChanged("userid"); }
        }

        private int m_storeid;
        /// <summary>
        /// 门店号
        /// </summary>
        public virtual int storeid
        {
            get { return m_storeid; }
            set { m_storeid = value; NotifyPropertyChanged("storeid"); }
        }

        private int m_parentstoreid;
        /// <summary>
        /// 上级商户号
        /// </summary>
        public virtual int parentstoreid
        {
            get { return m_parentstoreid; }
            set { m_parentstoreid = value; NotifyPropertyChanged("parentstoreid"); }
        }

        private int m_employee;
        /// <summary>
        /// employee
        /// </summary>
        public virtual int employee
        {
            get { return m_employee; }
            set { m_employee = value; NotifyPropertyChanged("employee"); }
        }

        private int m_cashier;
        /// <summary>
        /// ????
        /// </summary>
        public virtual int cashier
        {
            get { return m_cashier; }
            set { m_cashier = value; NotifyPropertyChanged("cashier"); }
        }

        private string m_note;
        /// <summary>
        /// ??
        /// </summary>
        public virtual string note
        {
            get { return m_note; }
            set { m_note = value; NotifyPropertyChanged("note"); }
        }

        /// <summary>
        /// Typed tradetype, unlike PaymentDetail.paymethod. It holds one value for the whole
        /// record, while each PaymentDetail carries its own paymentmethod.
        /// </summary>
        private tradetype m_paymethod;
        /// <summary>
        /// ????
        /// </summary>
        public virtual tradetype paymethod
        {
            get { return m_paymethod; }
            set { m_paymethod = value; NotifyPropertyChanged("paymethod"); }
        }

        /// <summary>
        /// Stored as given, and both empty and null values are accepted.
        /// </summary>
        private string m_membercode;
        /// <summary>
        /// ????
        /// </summary>
        public virtual string membercode
        {
            get { return m_membercode; }
            set { m_membercode = value; NotifyPropertyChanged("membercode"); }
        }

        private string m_bak;
        /// <summary>
        /// 备注
        /// </summary>
        public virtual string bak
        {
            get { return m_bak; }
            set { m_bak = value; NotifyPropertyChanged("bak"); }
        }

        /// <summary>
        /// An int with no range enforced, and 0 until set.
        /// </summary>
        private int m_IsUpdate;
        /// <summary>
        /// 是否同步
        /// </summary>
        public virtual int IsUpdate
        {
            get { return m_IsUpdate; }
            set { m_IsUpdate = value; NotifyPropertyChanged("IsUpdate"); }
        }

        private string m_RelaNote;
        /// <summary>
        /// 关联单号
        /// </summary>
        public virtual string RelaNote
        {
            get { return m_RelaNote; }
            set { m_RelaNote = value; NotifyPropertyChanged("RelaNote"); }
        }

        /// <summary>
        /// Stays DateTime.MinValue until assigned, since no constructor sets it.
        /// </summary>
        private DateTime m_CreateTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public virtual DateTime CreateTime
        {
            get { return m_CreateTime; }
            set { m_CreateTime = value; NotifyPropertyChanged("CreateTime"); }
        }

        /// <summary>
        /// Null until assigned, like paydetail. Replacing the list notifies, but changing its
        /// contents does not.
        /// </summary>
        private List<SellInfoRela> m_relaList;
        /// <summary>
        /// 子表集合
        /// </summary>
        public virtual List<SellInfoRela> relaList
        {
            get { return m_relaList; }
            set { m_relaList = value; NotifyPropertyChanged("relaList"); }
        }
    }

}
