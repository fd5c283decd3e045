/*
 * Holds the record that binds a goods item to a barcode scale: goods code and names, prices, unit,
 * weighing mode, barcode type, tare and packing values, a customer account and eight spare text
 * fields. It can be built empty or from a Goods record; that constructor fills only the
 * goods-derived fields and takes the barcode type from the system parameters. Row number, ids,
 * branch_no, partno, branchid, usedate, tare, packing, account and the spare fields stay at their
 * defaults for the caller to fill. Every setter raises a change notification named after its
 * property.
 */
using System;

namespace NordeRia.Entity
{
    /// <summary>
    /// 商品机型绑定秤
    /// </summary>
    [Serializable]
    public class goodsbranchInfo : NewClass
    {
        /// <summary>
        /// 序号
        /// </summary>
        ///		
        private int m_rowno;
        /// <summary>
        /// A display sequence number kept apart from Id; nothing in this class assigns it.
        /// </summary>
        public virtual int rowno
        {
            get { return m_rowno; }
            set { m_rowno = value; this.NotifyPropertyChanged("rowno"); }
        }

        /// <summary>
        /// Id
        /// </summary>
        ///		
        private int m_Id;
        public virtual int Id
        {
            get { return m_Id; }
            set { m_Id = value; this.NotifyPropertyChanged("Id"); }
        }

        /// <summary>
        /// 码盒编号
        /// </summary>
        ///		
        private string m_branch_no;
        /// <summary>
        /// Not set by the Goods constructor, so it stays null until assigned; the same holds for
        /// partno and branchid.
        /// </summary>
        public virtual string branch_no
        {
            get { return m_branch_no; }
            set { m_branch_no = value; this.NotifyPropertyChanged("branch_no"); }
        }

        /// <summary>
        /// 外码
        /// </summary>
        ///		
        private string m_partno;
        public virtual string partno
        {
            get { return m_partno; }
            set { m_partno = value; this.NotifyPropertyChanged("partno"); }
        }

        /// <summary>
        /// 内码
        /// </summary>
        ///		
        private string m_branchid;
        public virtual string branchid
        {
            get { return m_branchid; }
            set { m_branchid = value; this.NotifyPropertyChanged("branchid"); }
        }

        /// <summary>
        /// 商品码
        /// </summary>
        ///		
        private string m_item_no;
        public virtual string item_no
        {
            get { return m_item_no; }
            set { m_item_no = value; this.NotifyPropertyChanged("item_no"); }
        }

        /// <summary>
        /// 称重方式(0计重1计件)
        /// </summary>
        ///		
        private string m_weighing;
        /// <summary>
        /// Copied straight from Goods.Valuationtype by the Goods constructor. Nothing here checks
        /// that it is "0" (by weight) or "1" (by count).
        /// </summary>
        public virtual string weighing
        {
            get { return m_weighing; }
            set { m_weighing = value; this.NotifyPropertyChanged("weighing"); }
        }

        /// <summary>
        /// 发布日期
        /// </summary>
        ///		
        private string m_usedate;
        /// <summary>
        /// Stored as text, so no date parsing takes place here.
        /// </summary>
        public virtual string usedate
        {
            get { return m_usedate; }
            set { m_usedate = value; this.NotifyPropertyChanged("usedate"); }
        }

        /// <summary>
        /// 条码类型
        /// </summary>
        ///		
        private string m_bartype;
        public virtual string bartype
        {
            get { return m_bartype; }
            set { m_bartype = value; this.NotifyPropertyChanged("bartype"); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        ///		
        private string m_unit;
        public virtual string unit
        {
            get { return m_unit; }
            set { m_unit = value; this.NotifyPropertyChanged("unit"); }
        }

        /// <summary>
        /// 自重
        /// </summary>
        ///		
        private decimal m_tare;
        /// <summary>
        /// A decimal that defaults to 0 and is not set from Goods; this class fixes no unit for it.
        /// </summary>
        public virtual decimal tare
        {
            get { return m_tare; }
            set { m_tare = value; this.NotifyPropertyChanged("tare"); }
        }

        /// <summary>
        /// 包装类型
        /// </summary>
        ///		
        private string m_packtype;
        public virtual string packtype
        {
            get { return m_packtype; }
            set { m_packtype = value; this.NotifyPropertyChanged("packtype"); }
        }

        /// <summary>
        /// 包装重量
        /// </summary>
        ///		
        private decimal m_packweight;
        /// <summary>
        /// A decimal, while packerror below is a string; nothing here compares them.
        /// </summary>
        public virtual decimal packweight
        {
            get { return m_packweight; }
            set { m_packweight = value; this.NotifyPropertyChanged("packweight"); }
        }

        /// <summary>
        /// 包装误差
        /// </summary>
        ///		
        private string m_packerror;
        public virtual string packerror
        {
            get { return m_packerror; }
            set { m_packerror = value; this.NotifyPropertyChanged("packerror"); }
        }

        /// <summary>
        /// 客方账号
        /// </summary>
        ///		
        private string m_account;
        public virtual string account
        {
            get { return m_account; }
            set { m_account = value; this.NotifyPropertyChanged("account"); }
        }

        /// <summary>
        /// 保留字段1
        /// </summary>
        ///		
        private string m_other1;
        /// <summary>
        /// other1 to other8 are spare strings; nothing in this class reads or writes them.
        /// </summary>
        public virtual string other1
        {
            get { return m_other1; }
            set { m_other1 = value; this.NotifyPropertyChanged("other1"); }
        }

        /// <summary>
        /// 保留字段2
        /// </summary>
        ///		
        private string m_other2;
        public virtual string other2
        {
            get { return m_other2; }
            set { m_other2 = value; this.NotifyPropertyChanged("other2"); }
        }

        /// <summary>
        /// 保留字段3
        /// </summary>
        ///		
        private string m_other3;
        public virtual string other3
        {
            get { return m_other3; }
            set { m_other3 = value; this.NotifyPropertyChanged("other3"); }
        }

        /// <summary>
        /// 保留字段4
        /// </summary>
        ///		
        private string m_other4;
        public virtual string other4
        {
            get { return m_other4; }
            set { m_other4 = value; this.NotifyPropertyChanged("other4"); }
        }

        /// <summary>
        /// 保留字段5
        /// </summary>
        ///		
        private string m_other5;
        public virtual string other5
        {
            get { return m_other5; }
            set { m_other5 = value; this.NotifyPropertyChanged("other5"); }
        }

        /// <summary>
        /// 保留字段6
        /// </summary>
        ///		
        private string m_other6;
        public virtual string other6
        {
            get { return m_other6; }
            set { m_other6 = value; this.NotifyPropertyChanged("other6"); }
        }

        /// <summary>
        /// 保留字段7
        /// </summary>
        ///		
        private string m_other7;
        public virtual string other7
        {
            get { return m_other7; }
            set { m_other7 = value; this.NotifyPropertyChanged("other7"); }
        }

        /// <summary>
        /// 保留字段8
        /// </summary>
        ///		
        private string m_other8;
        public virtual string other8
        {
            get { return m_other8; }
            set { m_other8 = value; this.NotifyPropertyChanged("other8"); }
        }

        private string m_name;
        /// <summary>
        /// 名称
        /// </summary>	
        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; this.NotifyPropertyChanged("name"); }
        }

        private string m_shortname;
        /// <summary>
        /// 简称
        /// </summary>	
        public virtual string shortname
        {
            get { return m_shortname; }
            set { m_shortname = value; this.NotifyPropertyChanged("shortname"); }
        }

        private decimal m_sellprice;
        /// <summary>
        /// 单价
        /// </summary>	
        public virtual decimal sellprice
        {
            // Copied from Goods.Sellprice as a decimal, with no rounding.
            get { return m_sellprice; }
            set { m_sellprice = value; this.NotifyPropertyChanged("sellprice"); }
        }

        private string m_importprice;
        /// <summary>
        /// 进货价
        /// </summary>	
        public virtual string importprice
        {
            // A string, unlike sellprice; the Goods constructor fills it with decimal ToString
            // under the current culture, so 3.50 becomes "3.50", or "3,50" under a comma-decimal
            // culture.
            get { return m_importprice; }
            set { m_importprice = value; this.NotifyPropertyChanged("importprice"); }
        }

        private string m_helpcode;
        /// <summary>
        /// 助记码
        /// </summary>	
        public virtual string helpcode
        {
            get { return m_helpcode; }
            set { m_helpcode = value; this.NotifyPropertyChanged("helpcode"); }
        }

        /// <summary>
        /// Leaves every value at its default, with strings null and decimals 0.
        /// </summary>
        public goodsbranchInfo() { }

        /// <summary>
        /// goods is not null-checked, so a null argument throws NullReferenceException on the first
        /// read. Each assignment goes through its setter and raises one notification. bartype comes
        /// from Program.SysParainfo.DigitalScaleBarCodeType, the same for every goods item, not
        /// from the goods itself.
        /// </summary>
        public goodsbranchInfo(Goods goods)
        {
            item_no = goods.Code;
            name = goods.Name;
            shortname = goods.Shortname;
            sellprice = goods.Sellprice;
            unit = goods.Unitname;
            importprice = goods.Importprice.ToString();
            helpcode = goods.Helpcode;
            weighing = goods.Valuationtype;
            bartype = Program.SysParainfo.DigitalScaleBarCodeType;
        }

        
    }
}
