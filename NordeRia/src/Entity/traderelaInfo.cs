/*
 * Records one trade line as a serializable entity. It holds identifiers (Id, internalid,
 * selllogid, sellnoteid, productid) and timestamps, plus shop code, product, type, brand, vendor
 * and unit details. It also holds a whole-number count and decimal price, total, profit, cost and
 * rate fields. Every setter stores its value and then passes the property name to
 * NotifyPropertyChanged, so each assignment produces one notification. The class has no access
 * modifier, so it is internal to its assembly. It computes nothing: all amounts are stored exactly
 * as assigned.
 */
using System;

namespace NordeRia.Entity
{
    [Serializable]
    class traderelaInfo : NewClass
    {
        /// <summary>
        /// Leaves every field at its default: numbers 0, strings null and both DateTime fields
        /// DateTime.MinValue.
        /// </summary>
        public traderelaInfo() { }

        private int m_Id;
        public virtual int Id { get { return m_Id; } set { m_Id = value; NotifyPropertyChanged("Id"); } }

        /// <summary>
        /// internalid is held as a string, separate from the integer Id; neither setter checks or
        /// links the other.
        /// </summary>
        private string m_internalid;
        public virtual string internalid { get { return m_internalid; } set { m_internalid = value; NotifyPropertyChanged("internalid"); } }

        private int m_userid;
        public virtual int userid { get { return m_userid; } set { m_userid = value; NotifyPropertyChanged("userid"); } }

        private string m_note;
        public virtual string note { get { return m_note; } set { m_note = value; NotifyPropertyChanged("note"); } }

        private int m_selllogid;
        public virtual int selllogid { get { return m_selllogid; } set { m_selllogid = value; NotifyPropertyChanged("selllogid"); } }

        /// <summary>
        /// createtime and updatetime are plain DateTime values kept exactly as assigned, and
        /// nothing here updates updatetime when other properties change.
        /// </summary>
        private DateTime m_createtime;
        public virtual DateTime createtime { get { return m_createtime; } set { m_createtime = value; NotifyPropertyChanged("createtime"); } }

        private DateTime m_updatetime;
        public virtual DateTime updatetime { get { return m_updatetime; } set { m_updatetime = value; NotifyPropertyChanged("updatetime"); } }

        private string m_shopcode;
        public virtual string shopcode { get { return m_shopcode; } set { m_shopcode = value; NotifyPropertyChanged("shopcode"); } }

        private int m_protypeid;
        public virtual int protypeid { get { return m_protypeid; } set { m_protypeid = value; NotifyPropertyChanged("protypeid"); } }

        /// <summary>
        /// Product name.
        /// </summary>
        private string m_poductname;
        /// <summary>
        /// The property keeps the spelling poductname, and that same string is passed to
        /// NotifyPropertyChanged, so renaming it means changing both together.
        /// </summary>
        public virtual string poductname { get { return m_poductname; } set { m_poductname = value; NotifyPropertyChanged("poductname"); } }

        private string m_standardname;
        public virtual string standardname { get { return m_standardname; } set { m_standardname = value; NotifyPropertyChanged("standardname"); } }

        private int m_unitid;
        public virtual int unitid { get { return m_unitid; } set { m_unitid = value; NotifyPropertyChanged("unitid"); } }

        private string m_unitname;
        public virtual string unitname { get { return m_unitname; } set { m_unitname = value; NotifyPropertyChanged("unitname"); } }

        /// <summary>
        /// count is an int here, so fractional quantities cannot be stored, unlike the decimal
        /// count in SellInfoRela.
        /// </summary>
        private int m_count;
        public virtual int count { get { return m_count; } set { m_count = value; NotifyPropertyChanged("count"); } }

        private decimal m_baseprice;
        public virtual decimal baseprice { get { return m_baseprice; } set { m_baseprice = value; NotifyPropertyChanged("baseprice"); } }

        private decimal m_sellprice;
        public virtual decimal sellprice { get { return m_sellprice; } set { m_sellprice = value; NotifyPropertyChanged("sellprice"); } }

        private decimal m_total;
        /// <summary>
        /// total is stored as given; nothing here derives it from count and sellprice, so whoever
        /// fills the object must keep them consistent.
        /// </summary>
        public virtual decimal total { get { return m_total; } set { m_total = value; NotifyPropertyChanged("total"); } }

        private int m_brandid;
        public virtual int brandid { get { return m_brandid; } set { m_brandid = value; NotifyPropertyChanged("brandid"); } }

        private string m_brandname;
        public virtual string brandname { get { return m_brandname; } set { m_brandname = value; NotifyPropertyChanged("brandname"); } }

        private string m_Bak;
        public virtual string Bak { get { return m_Bak; } set { m_Bak = value; NotifyPropertyChanged("Bak"); } }

        private int m_productid;
        public virtual int productid { get { return m_productid; } set { m_productid = value; NotifyPropertyChanged("productid"); } }

        /// <summary>
        /// profit and sellcost are likewise independent stored values, with no relation enforced to
        /// baseprice, sellprice or total.
        /// </summary>
        private decimal m_profit;
        public virtual decimal profit { get { return m_profit; } set { m_profit = value; NotifyPropertyChanged("profit"); } }

        private decimal m_sellcost;
        public virtual decimal sellcost { get { return m_sellcost; } set { m_sellcost = value; NotifyPropertyChanged("sellcost"); } }

        private string m_typename;
        public virtual string typename { get { return m_typename; } set { m_typename = value; NotifyPropertyChanged("typename"); } }
        
        private int m_venderid;
        public virtual int venderid{ get { return m_venderid; } set { m_venderid = value; NotifyPropertyChanged("venderid"); } }

        private string m_venname;
        public virtual string venname { get { return m_venname; } set { m_venname = value; NotifyPropertyChanged("venname"); } }

        /// <summary>
        /// rate is a raw decimal with no range check in its setter.
        /// </summary>
        private decimal m_rate;
        public virtual decimal rate { get { return m_rate; } set { m_rate = value; NotifyPropertyChanged("rate"); } }

        /// <summary>
        /// sellnoteid is a string, distinct from the integer selllogid; the two are set
        /// independently.
        /// </summary>
        private string m_sellnoteid;
        public virtual string sellnoteid { get { return m_sellnoteid; } set { m_sellnoteid = value; NotifyPropertyChanged("sellnoteid"); } }
    }
}
