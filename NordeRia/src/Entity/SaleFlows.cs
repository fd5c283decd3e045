/*
 * Represents one sold item line: store and branch ids, a bill number, item identity and names,
 * prices, quantity and amount, discount and deduction settings, salesperson data, and two extra
 * sets of discount type, price and money. Every setter passes the property's own name to
 * NotifyPropertyChanged after storing the value. The BillItems constructor takes the bill number
 * from DbService and copies item, quantity and price values from the source, and every other
 * property keeps its default. Prices, quantity and amount are stored independently, so nothing
 * recalculates SaleMoney when SaleQty or SalePrice changes.
 */
using System;
using NordeRia.Service;

namespace NordeRia.Entity
{
    /// <summary>
    /// ??????
    /// </summary>
    [Serializable]
	public class SaleFlows : NewClass
    {
        /// <summary>
        /// ????balance???
        /// </summary>
        private long m_Id;
        /// <summary>
        /// The summary above sits on the backing field, not on this property. Id defaults to 0
        /// because neither constructor sets it.
        /// </summary>
        public virtual long Id
        {
            get { return m_Id; }
            set { m_Id = value; NotifyPropertyChanged("Id"); }
        }

        private int m_rowno;
        /// <summary>
        /// rowno (int) and RowNo (long) are two separate properties whose names differ only in
        /// case, each with its own field and notification name. Neither constructor sets either
        /// one, and writing one leaves the other unchanged. Any code that binds by name must use
        /// the exact casing.
        /// </summary>
        public virtual int rowno
        {
            get { return m_rowno; }
            set { m_rowno = value; NotifyPropertyChanged("rowno"); }
        }

        /// <summary>
        /// StoreId and BranchId are not copied from BillItems, so both constructors leave them at
        /// 0.
        /// </summary>
        private long m_StoreId;
        /// <summary>
        /// ????
        /// </summary>
        public virtual long StoreId
        {
            get { return m_StoreId; }
            set { m_StoreId = value; NotifyPropertyChanged("StoreId"); }
        }

        private long m_BranchId;
        /// <summary>
        /// ????
        /// </summary>
        public virtual long BranchId
        {
            get { return m_BranchId; }
            set { m_BranchId = value; NotifyPropertyChanged("BranchId"); }
        }

        /// <summary>
        /// Stored as a long with no range check, so any value is accepted, not only those listed in
        /// the summary.
        /// </summary>
        private long m_DataFlag;
        /// <summary>
        /// ??? 1?????? 2????ren
        /// </summary>
        public virtual long DataFlag
        {
            get { return m_DataFlag; }
            set { m_DataFlag = value; NotifyPropertyChanged("DataFlag"); }
        }

        /// <summary>
        /// Null after the parameterless constructor. The BillItems constructor gives it a
        /// zero-padded number string.
        /// </summary>
        private string m_BillNo;
        /// <summary>
        /// ????
        /// </summary>
        public virtual string BillNo
        {
            get { return m_BillNo; }
            set { m_BillNo = value; NotifyPropertyChanged("BillNo"); }
        }

        private long m_RowNo;
        /// <summary>
        /// ??
        /// </summary>
        public virtual long RowNo
        {
            get { return m_RowNo; }
            set { m_RowNo = value; NotifyPropertyChanged("RowNo"); }
        }

        private long m_ItemId;
        /// <summary>
        /// ????
        /// </summary>
        public virtual long ItemId
        {
            get { return m_ItemId; }
            set { m_ItemId = value; NotifyPropertyChanged("ItemId"); }
        }

        private string m_ItemCode;
        /// <summary>
        /// ????
        /// </summary>
        public virtual string ItemCode
        {
            get { return m_ItemCode; }
            set { m_ItemCode = value; NotifyPropertyChanged("ItemCode"); }
        }

        private string m_ColorSizeNo;
        /// <summary>
        /// ?????
        /// </summary>
        public virtual string ColorSizeNo
        {
            get { return m_ColorSizeNo; }
            set { m_ColorSizeNo = value; NotifyPropertyChanged("ColorSizeNo"); }
        }

        private decimal m_OriginalPrice;
        /// <summary>
        /// ????
        /// </summary>
        public virtual decimal OriginalPrice
        {
            get { return m_OriginalPrice; }
            set { m_OriginalPrice = value; NotifyPropertyChanged("OriginalPrice"); }
        }

        private decimal m_SalePrice;
        /// <summary>
        /// ????
        /// </summary>
        public virtual decimal SalePrice
        {
            get { return m_SalePrice; }
            set { m_SalePrice = value; NotifyPropertyChanged("SalePrice"); }
        }

        private decimal m_SaleQty;
        /// <summary>
        /// ????
        /// </summary>
        public virtual decimal SaleQty
        {
            get { return m_SaleQty; }
            set { m_SaleQty = value; NotifyPropertyChanged("SaleQty"); }
        }

        /// <summary>
        /// Not computed from SaleQty and SalePrice. For SaleQty 3 and SalePrice 2.50 it keeps
        /// whatever was assigned, and the BillItems constructor takes that value from TotalPrice.
        /// </summary>
        private decimal m_SaleMoney;
        /// <summary>
        /// ????
        /// </summary>
        public virtual decimal SaleMoney
        {
            get { return m_SaleMoney; }
            set { m_SaleMoney = value; NotifyPropertyChanged("SaleMoney"); }
        }

        /// <summary>
        /// Held as a long, while DeductType is a string and DeductValue a decimal. Neither
        /// constructor sets any of the three.
        /// </summary>
        private long m_DiscountType;
        /// <summary>
        /// ????
        /// </summary>
        public virtual long DiscountType
        {
            get { return m_DiscountType; }
            set { m_DiscountType = value; NotifyPropertyChanged("DiscountType"); }
        }

        private string m_DeductType;
        /// <summary>
        /// ??????
        /// </summary>
        public virtual string DeductType
        {
            get { return m_DeductType; }
            set { m_DeductType = value; NotifyPropertyChanged("DeductType"); }
        }

        private decimal m_DeductValue;
        /// <summary>
        /// ???
        /// </summary>
        public virtual decimal DeductValue
        {
            get { return m_DeductValue; }
            set { m_DeductValue = value; NotifyPropertyChanged("DeductValue"); }
        }

        private long m_SalesmanId;
        /// <summary>
        /// ???
        /// </summary>
        public virtual long SalesmanId
        {
            get { return m_SalesmanId; }
            set { m_SalesmanId = value; NotifyPropertyChanged("SalesmanId"); }
        }

        private string m_SalesmanCode;
        /// <summary>
        /// ?????
        /// </summary>
        public virtual string SalesmanCode
        {
            get { return m_SalesmanCode; }
            set { m_SalesmanCode = value; NotifyPropertyChanged("SalesmanCode"); }
        }

        private decimal m_SalesmanAmt;
        /// <summary>
        /// ???
        /// </summary>
        public virtual decimal SalesmanAmt
        {
            get { return m_SalesmanAmt; }
            set { m_SalesmanAmt = value; NotifyPropertyChanged("SalesmanAmt"); }
        }

        private string m_ItemName;
        /// <summary>
        /// ????
        /// </summary>
        public virtual string ItemName
        {
            get { return m_ItemName; }
            set { m_ItemName = value; NotifyPropertyChanged("ItemName"); }
        }

        private string m_ColorSizeName;
        /// <summary>
        /// ????
        /// </summary>
        public virtual string ColorSizeName
        {
            get { return m_ColorSizeName; }
            set { m_ColorSizeName = value; NotifyPropertyChanged("ColorSizeName"); }
        }

        /// <summary>
        /// A string rather than a bool, unlike Promo, and no particular value is enforced.
        /// </summary>
        private string m_IsDiscount;
        /// <summary>
        /// ?????
        /// </summary>
        public virtual string IsDiscount
        {
            get { return m_IsDiscount; }
            set { m_IsDiscount = value; NotifyPropertyChanged("IsDiscount"); }
        }

        private decimal m_VipPrice;
        /// <summary>
        /// ??????
        /// </summary>
        public virtual decimal VipPrice
        {
            get { return m_VipPrice; }
            set { m_VipPrice = value; NotifyPropertyChanged("VipPrice"); }
        }

        private decimal m_MinPrice;
        /// <summary>
        /// ???
        /// </summary>
        public virtual decimal MinPrice
        {
            get { return m_MinPrice; }
            set { m_MinPrice = value; NotifyPropertyChanged("MinPrice"); }
        }

        private string m_Specification;
        /// <summary>
        /// ????
        /// </summary>
        public virtual string Specification
        {
            get { return m_Specification; }
            set { m_Specification = value; NotifyPropertyChanged("Specification"); }
        }

        private string m_UnitName;
        /// <summary>
        /// ???
        /// </summary>
        public virtual string UnitName
        {
            get { return m_UnitName; }
            set { m_UnitName = value; NotifyPropertyChanged("UnitName"); }
        }

        private long m_CategoryId;
        /// <summary>
        /// ????
        /// </summary>
        public virtual long CategoryId
        {
            get { return m_CategoryId; }
            set { m_CategoryId = value; NotifyPropertyChanged("CategoryId"); }
        }

        private long m_BrandId;
        /// <summary>
        /// ???
        /// </summary>
        public virtual long BrandId
        {
            get { return m_BrandId; }
            set { m_BrandId = value; NotifyPropertyChanged("BrandId"); }
        }

        /// <summary>
        /// First of two parallel sets, this one and the ones ending in 2, each holding a discount
        /// type, sale price and sale money alongside the main DiscountType, SalePrice and
        /// SaleMoney. Neither constructor writes them, so they stay 0 until set.
        /// </summary>
        private long m_BakDiscountType;
        /// <summary>
        /// ??1
        /// </summary>
        public virtual long BakDiscountType
        {
            get { return m_BakDiscountType; }
            set { m_BakDiscountType = value; NotifyPropertyChanged("BakDiscountType"); }
        }

        private decimal m_BakSalePrice;
        /// <summary>
        /// ??1
        /// </summary>
        public virtual decimal BakSalePrice
        {
            get { return m_BakSalePrice; }
            set { m_BakSalePrice = value; NotifyPropertyChanged("BakSalePrice"); }
        }

        private decimal m_BakSaleMoney;
        /// <summary>
        /// ??1
        /// </summary>
        public virtual decimal BakSaleMoney
        {
            get { return m_BakSaleMoney; }
            set { m_BakSaleMoney = value; NotifyPropertyChanged("BakSaleMoney"); }
        }

        private long m_BakDiscountType2;
        /// <summary>
        /// ??2
        /// </summary>
        public virtual long BakDiscountType2
        {
            get { return m_BakDiscountType2; }
            set { m_BakDiscountType2 = value; NotifyPropertyChanged("BakDiscountType2"); }
        }

        private decimal m_BakSalePrice2;
        /// <summary>
        /// ??2
        /// </summary>
        public virtual decimal BakSalePrice2
        {
            get { return m_BakSalePrice2; }
            set { m_BakSalePrice2 = value; NotifyPropertyChanged("BakSalePrice2"); }
        }

        private decimal m_BakSaleMoney2;
        /// <summary>
        /// ??2
        /// </summary>
        public virtual decimal BakSaleMoney2
        {
            get { return m_BakSaleMoney2; }
            set { m_BakSaleMoney2 = value; NotifyPropertyChanged("BakSaleMoney2"); }
        }

        /// <summary>
        /// Neither constructor sets it, so it stays DateTime.MinValue until assigned.
        /// </summary>
        private DateTime m_CreateTime;
        /// <summary>
        /// ????
        /// </summary>
        public virtual DateTime CreateTime
        {
            get { return m_CreateTime; }
            set { m_CreateTime = value; NotifyPropertyChanged("CreateTime"); }
        }

        private string m_PriceChange;
        /// <summary>
        /// ???
        /// </summary>
        public virtual string PriceChange
        {
            get { return m_PriceChange; }
            set { m_PriceChange = value; NotifyPropertyChanged("PriceChange"); }
        }

        /// <summary>
        /// Unlike every other property here, this one is not virtual, so a subclass cannot override
        /// it.
        /// </summary>
        private bool m_Promo;
        /// <summary>
        /// ????
        /// </summary>
        public bool Promo
        {
            get { return m_Promo; }
            set { m_Promo = value; NotifyPropertyChanged("Promo"); }
        }

        /// <summary>
        /// Filled only by the BillItems constructor from Shortname, and null otherwise.
        /// </summary>
        private string m_ShortName;
        public virtual string ShortName
        {
            get { return m_ShortName; }
            set { m_ShortName = value; NotifyPropertyChanged("ShortName"); }
        }

        /// <summary>
        /// Leaves every property at its type default and does not touch DbService.
        /// </summary>
        public SaleFlows() : base() { }

        /// <summary>
        /// Builds a line from a BillItems entry. A null info is accepted and yields the same
        /// defaults as the parameterless constructor, with no bill number and no database call.
        /// </summary>
        public SaleFlows(BillItems info)
            : base()
        {
            if (info != null)
            {
                // Queries DbService for the current highest bill number each time a line is built,
                // adds 1, and left-pads the result with zeros to at least four characters. A
                // maximum of 41 gives "0042", and 12345 gives "12346" because PadLeft never
                // shortens. The number is fixed at construction, so later changes to the stored
                // maximum do not update it.
                this.BillNo = (DbService.GetMaxBillNo() + 1).ToString().PadLeft(4, '0');
                // Every assignment in this block goes through a property setter, so each one calls
                // NotifyPropertyChanged with its name during construction.
                this.ItemId = info.Id;
                this.ItemCode = info.GoodsCode;
                this.ItemName = info.GoodsName;
                // The field names on the two sides differ: GoodsNum becomes SaleQty, GoodsPrice
                // becomes SalePrice and TotalPrice becomes SaleMoney. Each is copied as given,
                // with no recomputation.
                this.SaleQty = info.GoodsNum;
                this.SalePrice = info.GoodsPrice;
                this.SaleMoney = info.TotalPrice;

                this.ShortName = info.Shortname;
                // Sellprice becomes OriginalPrice and is kept beside SalePrice, so both values
                // remain on the line.
                this.OriginalPrice = info.Sellprice;
                this.VipPrice = info.Vipprice;
                this.MinPrice = info.Minprice;
                this.Promo = info.promo;
                this.PriceChange = info.PriceChange;
            }
        }
    }
}
