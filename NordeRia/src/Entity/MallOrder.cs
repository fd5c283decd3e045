/*
 * Holds one online order header and its line items for display, with every property raising a
 * change notification under its own name. Nothing here derives one value from another: goodsnum,
 * orderamount and the items in goodsList are each set independently by whatever fills the record.
 * The line items are MallOrderGoods objects kept in an observable collection.
 */
using System;
using System.Collections.ObjectModel;

namespace NordeRia.Entity
{
    [Serializable]
    public class MallOrder : NewClass
    {
        /// <summary>
        /// rowno is a display position assigned by the caller and is separate from the order id.
        /// </summary>
        private int m_rowno;
        public virtual int rowno
        {
            get { return m_rowno; }
            set
            {
                m_rowno = value;
                NotifyPropertyChanged("rowno");
            }
        }
        private long m_id;
        public long id
        {
            get { return m_id; }
            set
            {
                m_id = value;
                NotifyPropertyChanged("id");
            }
        }
        private string m_storeaccount;
        public string storeaccount
        {
            get { return m_storeaccount; }
            set
            {
                m_storeaccount = value;
                NotifyPropertyChanged("storeaccount");
            }
        }
        private string m_orderno;
        public string orderno
        {
            get { return m_orderno; }
            set
            {
                m_orderno = value;
                NotifyPropertyChanged("orderno");
            }
        }
        private string m_useraccount;
        public string useraccount
        {
            get { return m_useraccount; }
            set
            {
                m_useraccount = value;
                NotifyPropertyChanged("useraccount");
            }
        }
        private string m_username;
        public string username
        {
            get { return m_username; }
            set
            {
                m_username = value;
                NotifyPropertyChanged("username");
            }
        }
        /// <summary>
        /// goodsnum is stored as given and is not counted from goodsList.
        /// </summary>
        private int m_goodsnum;
        public int goodsnum
        {
            get { return m_goodsnum; }
            set
            {
                m_goodsnum = value;
                NotifyPropertyChanged("goodsnum");
            }
        }
        private string m_status;
        public string status
        {
            get { return m_status; }
            set
            {
                m_status = value;
                NotifyPropertyChanged("status");
            }
        }
        private string m_posstatus;
        public string posstatus
        {
            get { return m_posstatus; }
            set
            {
                m_posstatus = value;
                NotifyPropertyChanged("posstatus");
            }
        }
        private string m_address;
        public string address
        {
            get { return m_address; }
            set
            {
                m_address = value;
                NotifyPropertyChanged("address");
            }
        }

        private string m_contact;
        public string contact
        {
            get { return m_contact; }
            set
            {
                m_contact = value;
                NotifyPropertyChanged("contact");
            }
        }
        private string m_remark;
        public string remark
        {
            get { return m_remark; }
            set
            {
                m_remark = value;
                NotifyPropertyChanged("remark");
            }
        }
        private string m_paytype;
        public string paytype
        {
            get
            {
                return m_paytype;
            }
            set
            {
                m_paytype = value;
                NotifyPropertyChanged("paytype");
            }
        }
        private string m_ordername;
        public string ordername
        {
            get { return m_ordername; }
            set
            {
                m_ordername = value;
                NotifyPropertyChanged("ordername");
            }
        }
        /// <summary>
        /// orderamount is stored as given; it is not summed from the line items.
        /// </summary>
        private decimal m_orderamount;
        public decimal orderamount
        {
            get { return m_orderamount; }
            set
            {
                m_orderamount = value;
                NotifyPropertyChanged("orderamount");
            }
        }
        /// <summary>
        /// createtime is a DateTime, so an order whose time was never set holds DateTime.MinValue,
        /// while MallOrderGoods keeps its own createtime as a string.
        /// </summary>
        private DateTime m_createtime;
        public DateTime createtime
        {
            get { return m_createtime; }
            set
            {
                m_createtime = value;
                NotifyPropertyChanged("createtime");
            }
        }
        /// <summary>
        /// goodsList starts null; assigning a new collection notifies goodsList, while adds and
        /// removes on the existing collection are reported by ObservableCollection itself.
        /// </summary>
        private ObservableCollection<MallOrderGoods> m_goodsList;
        public ObservableCollection<MallOrderGoods> goodsList {
            get { return m_goodsList; }
            set
            {
                m_goodsList = value;
                NotifyPropertyChanged("goodsList");
            }
        }
    }
}
