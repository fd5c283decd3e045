/*
 * Holds one line item of an online order as a bindable record; all backing fields are declared
 * first and each property setter stores its value and notifies under the property's own name.
 */
using System;

namespace NordeRia.Entity
{
    [Serializable]
    public class MallOrderGoods : NewClass
    {
        #region 字段

        private int m_rowno;
        private long m_id;
        /// <summary>
        /// orderno is plain text; the item holds no reference to an order object.
        /// </summary>
        private string m_orderno;
        private string m_usercode;
        private string m_goodsno;
        private string m_goodsname;
        private int m_goodsnum;
        private decimal m_price;
        /// <summary>
        /// totalprice is stored apart from price and goodsnum; nothing here multiplies them, so
        /// changing either leaves totalprice as it was until a caller sets it.
        /// </summary>
        private decimal m_totalprice;
        /// <summary>
        /// createtime is kept as text, unlike the DateTime in MallOrder, so no date parsing or
        /// formatting happens here.
        /// </summary>
        private string m_createtime;

        #endregion
        #region 公共属性
        public virtual int rowno
        {
            get { return m_rowno; }
            set
            {
                m_rowno = value;
                NotifyPropertyChanged("rowno");
            }
        }
        public long id
        {
            get { return m_id; }
            set
            {
                m_id = value;
                NotifyPropertyChanged("id");
            }
        }
        public string orderno
        {
            get { return m_orderno; }
            set
            {
                m_orderno = value;
                NotifyPropertyChanged("orderno");
            }
        }
        public string goodsno
        {
            get { return m_goodsno; }
            set
            {
                m_goodsno = value;
                NotifyPropertyChanged("goodsno");
            }
        }
        public string usercode
        {
            get { return m_usercode; }
            set
            {
                m_usercode = value;
                NotifyPropertyChanged("usercode");
            }
        }
        public string goodsname
        {
            get { return m_goodsname; }
            set
            {
                m_goodsname = value;
                NotifyPropertyChanged("goodsname");
            }
        }
        public int goodsnum
        {
            get { return m_goodsnum; }
            set
            {
                m_goodsnum = value;
                NotifyPropertyChanged("goodsnum");
            }
        }
        public decimal price
        {
            get { return m_price; }
            set
            {
                m_price = value;
                NotifyPropertyChanged("price");
            }
        }
        public decimal totalprice
        {
            get { return m_totalprice; }
            set
            {
                m_totalprice = value;
                NotifyPropertyChanged("totalprice");
            }
        }
        public string createtime
        {
            get { return m_createtime; }
            set
            {
                m_createtime = value;
                NotifyPropertyChanged("createtime");
            }
        }

        #endregion
    }
}
