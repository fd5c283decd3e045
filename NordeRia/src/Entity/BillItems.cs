/*
 * Holds one line of a point-of-sale bill: the goods' identity, its price tiers, the quantity, the
 * line total, and display strings that the UI binds to. A line can be built empty, from a Goods
 * record (as a return, the quantity turns negative), from a stored SaleFlows record, or as a
 * temporary item with only a price and quantity. Most setters raise a change notification through
 * NewClass, and setters feeding a Format* string also raise that string's name. Setting GoodsPrice
 * or GoodsNum leaves TotalPrice as it was until Caluate runs. Two converters map a selected flag
 * to a background image and pass an index through.
 */
using System;
using System.Xml.Serialization;
using NordeRia.Service;
using System.Windows.Data;
using System.Globalization;
namespace NordeRia.Entity
{
    [Serializable]
    public class BillItems : NewClass
    {
        private bool m_isselected;
        private long m_Id;
        private string m_GoodsCode;
        private string m_GoodsName;
        private string m_Shortname;
        /// <summary>
        /// A string copied from Goods.ChangePrice or SaleFlows.PriceChange; nothing in this class
        /// reads its content.
        /// </summary>
        private string m_PriceChange;
        /// <summary>
        /// A decimal, so a quantity may be fractional; the return constructor makes it negative.
        /// </summary>
        private decimal m_GoodsNum;
        private decimal m_GoodsPrice;
        /// <summary>
        /// Recomputed only by Caluate; the constructors seed it with one unit's price or a stored
        /// amount.
        /// </summary>
        private decimal m_TotalPrice;
        private decimal m_Importprice;
        private decimal m_Sellprice;
        private decimal m_Vipprice;
        private decimal m_Minprice;
        private bool m_ShowFullName;

        /// <summary>
        /// IsPromo and promo are two separate flags copied from Goods.IsPromo and Goods.promo; this
        /// class does not relate them.
        /// </summary>
        private bool m_IsPromo=false;
        private bool m_promo;
        private Service.tradetype m_Type;
        private int m_PromoId;
        /// <summary>
        /// Backs Index; nothing in this class assigns it, so the position comes from callers.
        /// </summary>
        private int m_Index;
        private string m_GoodsImage;
        /// <summary>
        /// The setter raises no change notification, unlike most other properties here.
        /// </summary>
        public int PromoId
        {
            get { return m_PromoId; }
            set { m_PromoId = value; }
        }
        /// <summary>
        /// Leaves every value at its default, including Type at its zero value.
        /// </summary>
        public BillItems() { }
        /// <summary>
        /// Builds a one-unit sale line at the goods' sell price. A null goods leaves every value at
        /// its default. Type is not set here, so it stays at enum value 0, tradetype.sale.
        /// </summary>
        public BillItems(Goods goods)
        {
            if (goods != null)
            {
                this.Id = goods.Id;
                this.GoodsCode = goods.Code;
                this.GoodsName = goods.Name;
                this.Shortname = goods.Shortname;
                this.GoodsPrice = goods.Sellprice;
                this.TotalPrice = goods.Sellprice;
                this.Importprice = goods.Importprice;
                this.Sellprice = goods.Sellprice;
                this.Vipprice = goods.Vipprice;
                this.Minprice = goods.Minprice;
                this.IsPromo = goods.IsPromo;
                this.PromoId = goods.PromoId;
                this.promo = goods.promo;
                this.PriceChange = goods.ChangePrice;
                this.GoodsNum = 1;
                this.GoodsImage = goods.Image;
            }
        }

        /// <summary>
        /// Builds a line of the given trade type. A requested quantity of 0 becomes 1. TotalPrice
        /// starts at one unit's sell price whatever the quantity, so Caluate is needed to get price
        /// times quantity. Type is assigned even when goods is null, while everything else then
        /// stays at its default.
        /// </summary>
        public BillItems(Goods goods, Service.tradetype type, decimal goodsNum = 1)
        {
            if (goods != null)
            {
                this.Id = goods.Id;
                this.GoodsCode = goods.Code;
                this.GoodsName = goods.Name;
                this.Shortname = goods.Shortname;
                this.GoodsPrice = goods.Sellprice;
                this.TotalPrice = goods.Sellprice;
                this.Importprice = goods.Importprice;
                this.Sellprice = goods.Sellprice;
                this.Vipprice = goods.Vipprice;
                this.Minprice = goods.Minprice;
                this.IsPromo = goods.IsPromo;
                this.PromoId = goods.PromoId;
                this.PriceChange = goods.ChangePrice;
                this.promo = goods.promo;

                if (goodsNum != 0)
                {
                    this.GoodsNum = goodsNum;
                }
                else
                {
                    this.GoodsNum = 1;
                }
                switch (type)
                {
                    case Service.tradetype.retreat:
                         //退货
                        this.GoodsNum = - this.GoodsNum;
                        break;
                    // Sales and any other type keep the quantity as given.
                    case tradetype.sales:
                        break;
                    default:
                        break;
                }
                this.GoodsImage = goods.Image;
            }
            this.Type = type;
        }

        /// <summary>
        /// Rebuilds a line from a stored sale flow. The recorded unit price, line total and
        /// quantity are kept as they are, not recomputed. Importprice, IsPromo, PromoId, GoodsImage
        /// and Type are not copied and stay at their defaults.
        /// </summary>
        public BillItems(SaleFlows flow)
        {
            if (flow != null)
            {
                this.Id = flow.ItemId;
                this.GoodsCode = flow.ItemCode;
                this.GoodsName = flow.ItemName;
                this.GoodsPrice = flow.SalePrice;
                this.TotalPrice = flow.SaleMoney;
                this.GoodsNum = flow.SaleQty;
                this.Shortname = flow.ShortName;
                this.Sellprice = flow.OriginalPrice;
                this.Vipprice = flow.VipPrice;
                this.Minprice = flow.MinPrice;
                this.PriceChange = flow.PriceChange;
                this.promo = flow.Promo;
            }
        }

        /// <summary>
        /// Builds a temporary line with the shared temp code and name. The Id is a random int from
        /// a new Random, anywhere from Int32.MinValue up to but not including Int32.MaxValue, so
        /// about half the time it is negative. GoodsNum is num as given, but TotalPrice is one
        /// unit's price until Caluate runs; Type stays at its default.
        /// </summary>
        public BillItems(decimal price, decimal num)
        {
            //添加临时商品
            this.Id = new Random().Next(Int32.MinValue, Int32.MaxValue);
            this.GoodsCode = Constants.TempShopCode;
            this.GoodsName = Constants.TempGoodsName;
            this.Shortname = Constants.TempGoodsName;
            this.GoodsPrice = price;
            this.TotalPrice=price;
            this.Sellprice = price;
            this.GoodsNum = num;
        }
        //计算合计
        public void Caluate()
        {
            // Line total is price times quantity, rounded once by the mantissa setting
            // (AmountHandleService). For example, 9.80 × 0.125 = 1.225 gives 1.23 when rounding
            // half up to the fen. A property cannot be passed by ref, so the total goes through a
            // local; assigning it back raises the change notifications.
            decimal lineTotal = this.GoodsPrice * this.GoodsNum;
            AmountHandleService.UpdateAmount(ref lineTotal);
            this.TotalPrice = lineTotal;
        }
        /// <summary>
        /// The getter returns true only when the system parameter SystemShowGoodsFullName is
        /// exactly the string "1"; any other text, such as "true", gives false.
        /// </summary>
        public virtual bool ShowFullName
        {
            get
            {
                return Program.SysParainfo.SystemShowGoodsFullName == "1";
            }
            set
            {
                this.m_ShowFullName = value;
                this.NotifyPropertyChanged("ShowFullName");
            }
        }
        public virtual bool IsPromo
        {
            get
            {
                return this.m_IsPromo;
            }
            set
            {
                this.m_IsPromo = value;
                this.NotifyPropertyChanged("IsPromo");
            }
        }
        public virtual bool promo
        {
            get
            {
                return this.m_promo;
            }
            set
            {
                this.m_promo = value;
                this.NotifyPropertyChanged("promo");
            }
        }
        //商品简称
        public virtual string Shortname
        {
            get
            {
                return this.m_Shortname;
            }
            set
            {
                this.m_Shortname = value;
                this.NotifyPropertyChanged("Shortname");
            }
        }
        public virtual int Index
        {
            get
            {
                return this.m_Index;
            }
            set
            {
                this.m_Index = value;
                this.NotifyPropertyChanged("Index");
            }
        }

        public virtual long Id
        {
            get
            {
                return this.m_Id;
            }
            set
            {
                this.m_Id = value;
                this.NotifyPropertyChanged("Id");
            }
        }
        public virtual string  PriceChange
        {
            get
            {
                return this.m_PriceChange;
            }
            set
            {
                this.m_PriceChange = value;
                this.NotifyPropertyChanged("PriceChange");
            }
        }
        public virtual string GoodsCode
        {
            get
            {
                return this.m_GoodsCode;
            }
            set
            {
                this.m_GoodsCode = value;
                this.NotifyPropertyChanged("GoodsCode");
            }
        }
        public virtual string GoodsName
        {
            get
            {
                return this.m_GoodsName;
            }
            set
            {
                this.m_GoodsName = value;
                this.NotifyPropertyChanged("GoodsName");
            }
        }
        /// <summary>
        /// Also raises FormatGoodsNum so the quantity text refreshes; TotalPrice is left unchanged.
        /// </summary>
        public virtual decimal GoodsNum
        {
            get
            {
                return this.m_GoodsNum;
            }
            set
            {
                this.m_GoodsNum = value;
                this.NotifyPropertyChanged("GoodsNum");
                this.NotifyPropertyChanged("FormatGoodsNum");
            }
        }
        /// <summary>
        /// Also raises FormatGoodsPrice; TotalPrice is left unchanged until Caluate.
        /// </summary>
        public virtual decimal GoodsPrice {
            get
            {
                return this.m_GoodsPrice;
            }
            set
            {
                this.m_GoodsPrice = value;
                this.NotifyPropertyChanged("GoodsPrice");
                this.NotifyPropertyChanged("FormatGoodsPrice");
            }
        }
        public virtual decimal Importprice
        {
            get
            {
                return this.m_Importprice;
            }
            set
            {
                this.m_Importprice = value;
                this.NotifyPropertyChanged("Importprice");
            }
        }
        /// <summary>
        /// Also raises FormatSellPrice, whose text depends on comparing Sellprice with GoodsPrice.
        /// </summary>
        public virtual decimal Sellprice
        {
            get
            {
                return this.m_Sellprice;
            }
            set
            {
                this.m_Sellprice = value;
                this.NotifyPropertyChanged("Sellprice");
                this.NotifyPropertyChanged("FormatSellPrice");
            }
        }
        /// <summary>
        /// Also raises FormatVipPrice so the member-price label refreshes.
        /// </summary>
        public virtual decimal Vipprice
        {
            get
            {
                return this.m_Vipprice;
            }
            set
            {
                this.m_Vipprice = value;
                this.NotifyPropertyChanged("Vipprice");
                this.NotifyPropertyChanged("FormatVipPrice");
            }
        }
        public virtual decimal Minprice
        {
            get
            {
                return this.m_Minprice;
            }
            set
            {
                this.m_Minprice = value;
                this.NotifyPropertyChanged("Minprice");
            }
        }
        /// <summary>
        /// Also raises FormatSellPrice, so after Caluate the original-price label is read again and
        /// picks up a GoodsPrice change made before it.
        /// </summary>
        public virtual decimal TotalPrice
        {
            get
            {
                return this.m_TotalPrice;
            }
            set
            {
                this.m_TotalPrice = value;
                this.NotifyPropertyChanged("TotalPrice");
                this.NotifyPropertyChanged("FormatTotalPrice");
                this.NotifyPropertyChanged("FormatSellPrice");
            }
        }

        /// <summary>
        /// Plain decimal ToString under the current culture; decimal keeps its scale, so 1.500
        /// shows as "1.500" and a return line shows a leading minus.
        /// </summary>
        public virtual string FormatGoodsNum
        {
            get
            {
                return this.m_GoodsNum.ToString();
            }
        }

        /// <summary>
        /// Unit-price label; for a GoodsPrice of 9.80 it gives "单价:￥9.80".
        /// </summary>
        public virtual string FormatGoodsPrice
        {
            get
            {
                return "单价:￥" + this.m_GoodsPrice.ToString();
            }
        }
        /// <summary>
        /// Empty when the line sells at list price; otherwise it shows the list price, e.g.
        /// Sellprice 12 and GoodsPrice 10 give "原价:￥12".
        /// </summary>
        public virtual string FormatSellPrice
        {
            get
            {
                
                if (this.Sellprice != this.GoodsPrice)
                {
                    return "原价:￥" + this.Sellprice.ToString();
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Falls back to Sellprice when Vipprice is 0, so a member price is always shown; a
        /// negative Vipprice is shown as it is.
        /// </summary>
        public virtual string FormatVipPrice
        {
            get
            {
                if (this.Vipprice != 0)
                {
                    return "会员价:￥" + this.Vipprice.ToString();
                }
                else
                {
                    return "会员价:￥" + this.Sellprice.ToString();
                }
            }
        }
        /// <summary>
        /// Total label; a return line's negative total shows with its minus sign.
        /// </summary>
        public virtual string FormatTotalPrice
        {
            get
            {
                return "合计:￥" + this.m_TotalPrice.ToString();
            }
        }
        public bool IsSelected
        {
            get
            {
                return m_isselected;
            }
            set
            {
                m_isselected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Set by the trade-type constructor; the other constructors leave it at the enum's zero
        /// value.
        /// </summary>
        public Service.tradetype Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
                NotifyPropertyChanged("Type");
            }
        }

        public virtual string GoodsImage
        {
            get
            {
                return this.m_GoodsImage;
            }
            set
            {
                m_GoodsImage = value;
                this.NotifyPropertyChanged("GoodsImage");
            }
        }
        #region 称重商品

        /// <summary>
        /// A public field, not a property, so assignments raise no notification and WPF bindings
        /// cannot target it; nothing in this class sets it.
        /// </summary>
        public bool IsElectScale;

        #endregion
    }
    /// <summary>
    /// Convert unboxes value as bool, so null or a non-bool value throws; true gives the hover
    /// background path, false the plain one. ConvertBack throws NotSupportedException, so the
    /// binding must be one-way.
    /// </summary>
    public class BillSelectStatusToBgPathConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return "/resource/left-list-bg-hover.png";
            }
            else
            {
                return "/resource/left-list-bg.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Returns the bound value unchanged, ignoring parameter and culture; ConvertBack is
    /// unsupported, so it works only in one-way bindings.
    /// </summary>
    public class BillIndexChangeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
