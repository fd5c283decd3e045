/*
 * Holds one stock row: a product's id, code and name, its unit and size, the store and the counted
 * quantity. All backing fields are declared together at the top, and the empty constructor leaves
 * numbers at 0 and strings null. Each setter stores its value and calls the base
 * NotifyPropertyChanged with the property's own lower-case name.
 */
using System;

namespace NordeRia.Entity
{
    /// <summary>
    /// 库存表 (GOODSNUMBER) Data Transfer Object
    /// </summary>
    [Serializable]
    public class inventoryinfo : NewClass
    {
        #region 字段
        /// <summary>
        /// rowno is set only by callers; nothing here derives it from the stock data.
        /// </summary>
        private int m_rowno;
        private int m_storeid;
        /// <summary>
        /// count is an int, so a fractional quantity cannot be held.
        /// </summary>
        private int m_count;
        private string m_unitname;
        private int m_unitid;
        /// <summary>
        /// The size id is kept as a string, while unitid and productid are ints.
        /// </summary>
        private string m_sizeid;
        private string m_sizename;
        private int m_productid;
        private string m_productcode;
        private string m_productname;
        #endregion

        #region 构造函数
        public inventoryinfo()
        {
        }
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

        /// <summary>
        /// 店铺
        /// </summary>
        public virtual int storeid
        {
            get { return m_storeid; }
            set
            {
                m_storeid = value;
                NotifyPropertyChanged("storeid");
            }
        }

        /// <summary>
        /// 库存数量
        /// </summary>
        public virtual int count
        {
            get { return m_count; }
            set
            {
                m_count = value;
                NotifyPropertyChanged("count");
            }
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        public virtual string unitname
        {
            get { return m_unitname; }
            set
            {
                m_unitname = value;
                NotifyPropertyChanged("unitname");
            }
        }

        /// <summary>
        /// 单位ID
        /// </summary>
        public virtual int unitid
        {
            get { return m_unitid; }
            set
            {
                m_unitid = value;
                NotifyPropertyChanged("unitid");
            }
        }

        /// <summary>
        /// 规格ID
        /// </summary>
        public virtual string sizeid
        {
            get { return m_sizeid; }
            set
            {
                m_sizeid = value;
                NotifyPropertyChanged("sizeid");
            }
        }

        /// <summary>
        /// 规格名称
        /// </summary>
        public virtual string sizename
        {
            get { return m_sizename; }
            set
            {
                m_sizename = value;
                NotifyPropertyChanged("sizename");
            }
        }

        /// <summary>
        /// 商品ID
        /// </summary>
        public virtual int productid
        {
            get { return m_productid; }
            set
            {
                m_productid = value;
                NotifyPropertyChanged("productid");
            }
        }

        /// <summary>
        /// 商品编码
        /// </summary>
        public virtual string productcode
        {
            get { return m_productcode; }
            set
            {
                m_productcode = value;
                NotifyPropertyChanged("productcode");
            }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        public virtual string productname
        {
            get { return m_productname; }
            set
            {
                m_productname = value;
                NotifyPropertyChanged("productname");
            }
        }


        #endregion
    }
}
