/*
 * Holds one trade header as a serializable record that derives from NewClass. Each virtual
 * property stores its value in a private field and then calls NotifyPropertyChanged with a string
 * spelled exactly like the property, so a rename must change both. The setters do no validation
 * and derive no values: store, employee, member, payment and timestamp fields are all set
 * independently by callers.
 */
using System;

namespace NordeRia.Entity
{
    /// <summary>
    /// One trade header. It has no access modifier, so it is internal to this assembly.
    /// </summary>
    [Serializable]
    class tradeInfo : NewClass
    {

        /// <summary>
        /// Sets nothing, so until assigned the int fields and total are 0, the strings are null and
        /// the DateTime fields are DateTime.MinValue.
        /// </summary>
        public tradeInfo() { }

        private int m_Id;
        public virtual int Id { get { return m_Id; } set { m_Id = value; NotifyPropertyChanged("Id"); } }

        private string m_internalid;
        /// <summary>
        /// internalid is a string, separate from the int Id above; nothing here ties the two
        /// together.
        /// </summary>
        public virtual string internalid { get { return m_internalid; } set { m_internalid = value; NotifyPropertyChanged("internalid"); } }

        private int m_userid;
        public virtual int userid { get { return m_userid; } set { m_userid = value; NotifyPropertyChanged("userid"); } }

        private string m_storename;
        public virtual string storename { get { return m_storename; } set { m_storename = value; NotifyPropertyChanged("storename"); } }

        private string m_storecode;
        public virtual string storecode { get { return m_storecode; } set { m_storecode = value; NotifyPropertyChanged("storecode"); } }

        private int m_storeid;
        /// <summary>
        /// storeid, storename and storecode are set one at a time, so a partial update can leave
        /// them describing different stores.
        /// </summary>
        public virtual int storeid { get { return m_storeid; } set { m_storeid = value; NotifyPropertyChanged("storeid"); } }

        private string m_note;
        public virtual string note { get { return m_note; } set { m_note = value; NotifyPropertyChanged("note"); } }

        private DateTime m_createtime;
        public virtual DateTime createtime { get { return m_createtime; } set { m_createtime = value; NotifyPropertyChanged("createtime"); } }

        private DateTime m_updatetime;
        /// <summary>
        /// No setter touches updatetime, so changing another field leaves it stale unless the
        /// caller sets it too.
        /// </summary>
        public virtual DateTime updatetime { get { return m_updatetime; } set { m_updatetime = value; NotifyPropertyChanged("updatetime"); } }

        /// <summary>
        /// Whole-number count, unlike the decimal count on sale lines.
        /// </summary>
        private int m_count;
        public virtual int count { get { return m_count; } set { m_count = value; NotifyPropertyChanged("count"); } }

        private int m_paymethod;
        /// <summary>
        /// paymethod and paytype are separate ints, and setting one leaves the other unchanged.
        /// </summary>
        public virtual int paymethod { get { return m_paymethod; } set { m_paymethod = value; NotifyPropertyChanged("paymethod"); } }

        /// <summary>
        /// A decimal amount, kept apart from the int count above.
        /// </summary>
        private decimal m_total;
        public virtual decimal total { get { return m_total; } set { m_total = value; NotifyPropertyChanged("total"); } }

        private int m_employee;
        public virtual int employee { get { return m_employee; } set { m_employee = value; NotifyPropertyChanged("employee"); } }

        private string m_employeename;
        public virtual string employeename { get { return m_employeename; } set { m_employeename = value; NotifyPropertyChanged("employeename"); } }

        private string m_employeecode;
        /// <summary>
        /// employee, employeename and employeecode are independent fields, as are cashier and the
        /// member pair below, with no consistency check.
        /// </summary>
        public virtual string employeecode { get { return m_employeecode; } set { m_employeecode = value; NotifyPropertyChanged("employeecode"); } }

        private int m_cashier;
        public virtual int cashier { get { return m_cashier; } set { m_cashier = value; NotifyPropertyChanged("cashier"); } }

        private int m_memberid;
        public virtual int memberid { get { return m_memberid; } set { m_memberid = value; NotifyPropertyChanged("memberid"); } }

        private string m_membercode;
        /// <summary>
        /// membercode is not derived from memberid; each must be assigned.
        /// </summary>
        public virtual string membercode { get { return m_membercode; } set { m_membercode = value; NotifyPropertyChanged("membercode"); } }

        /// <summary>
        /// 备用 (spare) text.
        /// </summary>
        private string m_bak;
        public virtual string bak {get{return m_bak;}set{m_bak=value;NotifyPropertyChanged("bak");}}

        private int m_paytype;
        public virtual int paytype { get { return m_paytype; } set { m_paytype = value; NotifyPropertyChanged("paytype"); } }
    }
}
