/*
 * Describes one line item with product, name, counts, prices, payment id and creation time. Most
 * setters store the value and pass the property name to NotifyPropertyChanged. Icount is the
 * exception: it is validated against Rcount and also drives the shared Program.WindowRejection
 * window whenever that window exists.
 */
using System;

namespace NordeRia.Entity
{
    [Serializable]
    public class SellInfoRela : NewClass
    {
        public SellInfoRela() { }

        /// <summary>
        /// Unlike every other property here, setting PromoId makes no NotifyPropertyChanged call.
        /// </summary>
        public int PromoId { get; set; }

        private int m_Id;
        public virtual int Id { get { return m_Id; } set { m_Id = value; NotifyPropertyChanged("Id"); } }

        private bool m_IsPromo;
        public virtual bool IsPromo { get { return m_IsPromo; } set { m_IsPromo = value; NotifyPropertyChanged("IsPromo"); } }

        private long m_productid;
        public virtual long productid { get { return m_productid; } set { m_productid = value; NotifyPropertyChanged("productid"); } }

        private int m_rowno;
        public virtual int rowno { get { return m_rowno; } set { m_rowno = value; NotifyPropertyChanged("rowno"); } }

        private string m_shopcode;
        public virtual string shopcode { get { return m_shopcode; } set { m_shopcode = value; NotifyPropertyChanged("shopcode"); } }

        private string m_goodsname;
        public virtual string goodsname { get { return m_goodsname; } set { m_goodsname = value; NotifyPropertyChanged("goodsname"); } }

        private decimal m_count;
        public virtual decimal count { get { return m_count; } set { m_count = value; NotifyPropertyChanged("count"); } }

        private decimal m_Rcount;
        public virtual decimal Rcount { get { return m_Rcount; } set { m_Rcount = value; NotifyPropertyChanged("Rcount"); } }

        private decimal m_Icount;
        /// <summary>
        /// The check reads Rcount, so Rcount must be set first; with Rcount 3, setting 5 stores 0
        /// while setting 2 stores 2.
        /// </summary>
        public virtual decimal Icount
        {
            get { return m_Icount; }
            set {
                // Only values strictly above Rcount are rejected, so a value equal to Rcount is
                // accepted, and negative values are stored as given.
                if (value > this.Rcount)
                {
                    // An over-limit value becomes 0 rather than being clamped to Rcount, and the
                    // window's tip switches to the overflow message.
                    m_Icount = 0;
                    if (Program.WindowRejection != null)
                        Program.WindowRejection.Tips = Constants.RGoodsOverFlowTips;
                }
                else 
                {
                    m_Icount = value;
                    if (Program.WindowRejection != null)
                        Program.WindowRejection.Tips = Constants.RetreatGoodsTips;
                }
                // This runs in both branches, so a rejected value still reports the reset 0.
                NotifyPropertyChanged("Icount");
                // The total is recalculated after the stored value changes, so it reflects the
                // accepted or zeroed count; with no window, only the notification happens.
                if (Program.WindowRejection != null)
                {
                    Program.WindowRejection.CalculateTotalPrice();
                }
            }
        }

        private decimal m_price;
        public virtual decimal price { get { return m_price; } set { m_price = value; NotifyPropertyChanged("price"); } }

        private decimal m_original;
        public virtual decimal original { get { return m_original; } set { m_original = value; NotifyPropertyChanged("original"); } }

        private decimal m_total;
        public virtual decimal total { get { return m_total; } set { m_total = value; NotifyPropertyChanged("total"); } }

        private int m_PaymentId;
        public virtual int PaymentId { get { return m_PaymentId; } set { m_PaymentId = value; NotifyPropertyChanged("PaymentId"); } }

        private DateTime m_CreateTime;
        public virtual DateTime CreateTime { get { return m_CreateTime; } set { m_CreateTime = value; NotifyPropertyChanged("CreateTime"); } }
    }
}
