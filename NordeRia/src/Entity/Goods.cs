/*
 * Holds one product as a bindable record that a view can list, price and select. A Goods is either
 * created empty and filled property by property, or built from a JSON object whose lower-case keys
 * map onto its properties; a missing key, and for numeric keys also blank text, leaves the
 * property at its default. Most setters call the base NotifyPropertyChanged with their own
 * property name so bound controls refresh, but the pack prices, pack code, price-change flag and
 * specification do not. The two converters at the end serve the view: one maps IsSelected to a
 * background image path, the other turns Image into a picture address.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Data;

namespace NordeRia.Entity
{
    [Serializable]
    public class Goods : NewClass
    {
        /// <summary>
        /// Display position of this record in a list; the JSON constructor never sets it, so it
        /// stays 0 until a caller assigns it.
        /// </summary>
        private int m_rowno;
        private long m_Id;
        /// <summary>
        /// Three promotion flags and an id kept as auto-properties; none raises a change
        /// notification and none is read from JSON, so a bound view is not told when they change.
        /// </summary>
        public bool promo { get; set; }
        public int PromoId { get; set; }
        public bool IsPromo { get; set; }
        /// <summary>
        /// Leaves every field at its default: 0 for numbers, false for flags and null for strings.
        /// </summary>
        public Goods() { }
        /// <summary>
        /// Copies known keys from one JSON product object and ignores any others. Only "id" is read
        /// unconditionally, so an object without it makes the indexer return null and the ToObject
        /// call throw. Text keys are copied whenever present; numeric and price keys must also have
        /// non-blank text, so an empty string is skipped and the property keeps 0. Example:
        /// {"id":7,"name":"Tea","sellprice":"","unitid":3} gives Id 7, Name "Tea", Sellprice 0 and
        /// Unitid 3, with every other property at its default.
        /// </summary>
        public Goods(JObject item)
        {
            // Read as an int and widened to the long Id, so an id outside the int range fails to
            // convert here.
            this.Id = item["id"].ToObject<int>();
            if (item["name"] != null)
            {
                this.Name = item["name"].ToString();
            }
            if (item["storeid"] != null)
            {
                // storeid is only null-checked, so a present key must hold something ToObject<int>
                // can convert.
                this.Storeid = item["storeid"].ToObject<int>();
            }
            if (item["code"] != null)
            {
                this.Code = item["code"].ToString();
            }
            if (item["helpcode"] != null)
            {
                this.Helpcode = item["helpcode"].ToString();
            }
            if (item["shortname"] != null)
            {
                this.Shortname = item["shortname"].ToString();
            }
            // The whitespace test keeps empty text away from ToObject<int>; the same guard is
            // repeated for every numeric key below.
            if (item["unitid"] != null && !String.IsNullOrWhiteSpace(item["unitid"].ToString()))
            {
                this.Unitid = item["unitid"].ToObject<int>();
            }
            if (item["unitname"] != null)
            {
                this.Unitname = item["unitname"].ToString();
            }
            // The price-change flag, valuation type and sell type are stored as the token's raw
            // text with no conversion or validation.
            if (item["changeprice"] != null)
            {
                this.ChangePrice = item["changeprice"].ToString();
            }
            if (item["valuationtype"] != null)
            {
                this.Valuationtype = item["valuationtype"].ToString();
            }
            if (item["selltype"] != null)
            {
                this.Selltype = item["selltype"].ToString();
            }
            if (item["inventory"] != null && !String.IsNullOrWhiteSpace(item["inventory"].ToString()))
            {
                this.Inventory = item["inventory"].ToObject<int>();
            }
            if (item["typeid"] != null && !String.IsNullOrWhiteSpace(item["typeid"].ToString()))
            {
                this.Typeid = item["typeid"].ToObject<int>();
            }
            if (item["brandid"] != null && !String.IsNullOrWhiteSpace(item["brandid"].ToString()))
            {
                this.Brandid = item["brandid"].ToObject<int>();
            }
            if (item["importprice"] != null && !String.IsNullOrWhiteSpace(item["importprice"].ToString()))
            {
                // Prices go through the token's text and Convert.ToDecimal, so both a JSON number
                // and a numeric string are accepted; text that is not a number throws
                // FormatException and stops the whole construction.
                this.Importprice = Convert.ToDecimal(item["importprice"].ToString());
            }
            if (item["sellprice"] != null && !String.IsNullOrWhiteSpace(item["sellprice"].ToString()))
            {
                this.Sellprice = Convert.ToDecimal(item["sellprice"].ToString());
            }
            if (item["memberprice"] != null && !String.IsNullOrWhiteSpace(item["memberprice"].ToString()))
            {
                // The JSON key memberprice fills Vipprice; the property name and the key differ.
                this.Vipprice = Convert.ToDecimal(item["memberprice"].ToString());
            }
            if (item["minprice"] != null && !String.IsNullOrWhiteSpace(item["minprice"].ToString()))
            {
                this.Minprice = Convert.ToDecimal(item["minprice"].ToString());
            }
            if (item["state"] != null && !String.IsNullOrWhiteSpace(item["state"].ToString()))
            {
                this.State = item["state"].ToObject<int>();
            }
            if (item["venderid"] != null && !String.IsNullOrWhiteSpace(item["venderid"].ToString()))
            {
                this.Venderid = item["venderid"].ToObject<int>();
            }
            if (item["packcode"] != null)
            {
                this.Packcode = item["packcode"].ToString();
            }
            if (item["packminprice"] != null && !String.IsNullOrWhiteSpace(item["packminprice"].ToString()))
            {
                // Pack prices convert straight from the token with ToObject<decimal> instead of
                // going through text as the other prices do.
                this.Packminprice = item["packminprice"].ToObject<decimal>();
            }
            if (item["packsellprice"] != null && !String.IsNullOrWhiteSpace(item["packsellprice"].ToString()))
            {
                this.PackSellprice = item["packsellprice"].ToObject<decimal>();
            }
            if (item["packvipprice"] != null && !String.IsNullOrWhiteSpace(item["packvipprice"].ToString()))
            {
                this.PackVipprice = item["packvipprice"].ToObject<decimal>();
            }
            if (item["specification"] != null && !String.IsNullOrWhiteSpace(item["specification"].ToString()))
            {
                // specification is read as an int into Specification, which is also an int.
                this.Specification = item["specification"].ToObject<int>();
            }
            if (item["image"] != null && !String.IsNullOrWhiteSpace(item["image"].ToString()))
            {
                // Image, Size and PluCode are copied only when non-blank, so an empty value leaves
                // them null rather than "".
                this.Image = item["image"].ToString();
            }
            if (item["size"] != null && !String.IsNullOrWhiteSpace(item["size"].ToString()))
            {
                this.Size = item["size"].ToString();
            }
            if (item["plucode"] != null && !String.IsNullOrWhiteSpace(item["plucode"].ToString()))
            {
                this.PluCode = item["plucode"].ToString();
            }
        }
        /// <summary>
        /// 序号
        /// </summary>
        public virtual long Id
        {
            get { return m_Id; }
            set
            {
                m_Id = value;
                // Every notifying setter passes its property name as a literal string, so renaming
                // a property also means changing that string for bindings to keep refreshing.
                NotifyPropertyChanged("Id");
            }
        }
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
        /// userid and parentstoreid are not read by the JSON constructor; they stay 0 unless a
        /// caller sets them.
        /// </summary>
        private int m_userid;
        public virtual int userid
        {
            get { return m_userid; }
            set
            {
                m_userid = value;
                NotifyPropertyChanged("userid");
            }
        }
        private string m_Name;
        public virtual string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                NotifyPropertyChanged("Name");
            }
        }
        private long m_Storeid;
        public virtual long Storeid
        {
            get { return m_Storeid; }
            set
            {
                m_Storeid = value;
                NotifyPropertyChanged("Storeid");
            }
        }
        private int m_parentstoreid;
        public virtual int parentstoreid
        {
            get { return m_parentstoreid; }
            set
            {
                m_parentstoreid = value;
                NotifyPropertyChanged("parentstoreid");
            }
        }
        private string m_Code;
        public virtual string Code
        {
            get { return m_Code; }
            set
            {
                m_Code = value;
                NotifyPropertyChanged("Code");
            }
        }
        private string m_Helpcode;
        public virtual string Helpcode
        {
            get { return m_Helpcode; }
            set
            {
                m_Helpcode = value;
                NotifyPropertyChanged("Helpcode");
            }
        }
        private string m_Shortname;
        public virtual string Shortname
        {
            get { return m_Shortname; }
            set
            {
                m_Shortname = value;
                NotifyPropertyChanged("Shortname");
            }
        }

        private bool m_ShowFullName;
        public virtual bool ShowFullName
        {
            // The getter reads the global system setting on every call and is true only when that
            // setting is exactly the text "1".
            get { return Program.SysParainfo.SystemShowGoodsFullName == "1"; }
            set
            {
                m_ShowFullName = value;
                // Raising the notification makes bound views call the getter again and so pick up
                // the current system setting.
                this.NotifyPropertyChanged("ShowFullName");
            }
        }
        /// <summary>
        /// 单位id
        /// </summary>
        private long m_Unitid;
        public virtual long Unitid
        {
            get { return m_Unitid; }
            set
            {
                m_Unitid = value;
                NotifyPropertyChanged("Unitid");
            }
        }
        private string m_Unitname;
        public virtual string Unitname
        {
            get { return m_Unitname; }
            set
            {
                m_Unitname = value;
                NotifyPropertyChanged("Unitname");
            }
        }

        private string m_Selltype; public virtual string Selltype
        {
            get { return m_Selltype; }
            set
            {
                m_Selltype = value;
                NotifyPropertyChanged("Selltype");
            }
        }
        /// <summary>
        /// Inventory is a whole-number count read from the inventory key.
        /// </summary>
        private long m_Inventory;
        public virtual long Inventory
        {
            get { return m_Inventory; }
            set
            {
                m_Inventory = value;
                NotifyPropertyChanged("Inventory");
            }
        }
        private string m_Valuationtype;
        public virtual string Valuationtype
        {
            get { return m_Valuationtype; }
            set
            {
                m_Valuationtype = value;
                NotifyPropertyChanged("Valuationtype");
            }
        }

        private long m_Typeid;
        public virtual long Typeid
        {
            get { return m_Typeid; }
            set
            {
                m_Typeid = value;
                NotifyPropertyChanged("Typeid");
            }
        }
        private long m_Brandid;
        public virtual long Brandid
        {
            get { return m_Brandid; }
            set
            {
                m_Brandid = value;
                NotifyPropertyChanged("Brandid");
            }
        }
        private decimal m_Importprice;
        public virtual decimal Importprice
        {
            get { return m_Importprice; }
            set
            {
                m_Importprice = value;
                NotifyPropertyChanged("Importprice");
            }
        }
        private decimal m_Sellprice;
        public virtual decimal Sellprice
        {
            get { return m_Sellprice; }
            set
            {
                m_Sellprice = value;
                NotifyPropertyChanged("Sellprice");
                // Also notifies FormatSellprice, whose text is built from this same field, so a
                // bound price label refreshes when Sellprice changes.
                NotifyPropertyChanged("FormatSellprice");
            }
        }
        public virtual string FormatSellprice
        {
            // Puts the currency sign before the decimal's default text, which keeps its scale:
            // 12.50m gives "￥12.50" and 3m gives "￥3".
            get { return ("￥" + m_Sellprice.ToString()); }
            // The setter does nothing, so this text changes only through Sellprice.
            set { }
        }
        private decimal m_Vipprice;
        public virtual decimal Vipprice
        {
            get { return m_Vipprice; }
            set
            {
                m_Vipprice = value;
                NotifyPropertyChanged("Vipprice");
            }
        }
        private decimal m_Minprice;
        public virtual decimal Minprice
        {
            get { return m_Minprice; }
            set
            {
                m_Minprice = value;
                NotifyPropertyChanged("Minprice");
            }
        }
        private long m_State;
        public virtual long State
        {
            get { return m_State; }
            set
            {
                m_State = value;
                NotifyPropertyChanged("State");
            }
        }
        private long m_Venderid;
        public virtual long Venderid
        {
            get { return m_Venderid; }
            set
            {
                m_Venderid = value;
                NotifyPropertyChanged("Venderid");
            }
        }
        private string m_Packcode;
        /// <summary>
        /// Packcode, ChangePrice, the pack prices and Specification use plain setters with no
        /// notification, so a bound view is not told when they change.
        /// </summary>
        public string Packcode
        {
            get { return m_Packcode; }
            set { m_Packcode = value; }
        }
        /// <summary>
        /// 是否可以改价
        /// </summary> 
        private string m_ChangePrice;
        public string ChangePrice
        {
            get { return m_ChangePrice; }
            set { m_ChangePrice = value; }
        }
        private decimal m_Packminprice;
        public decimal Packminprice
        {
            get { return m_Packminprice; }
            set { m_Packminprice = value; }
        }
        private decimal m_PackVipprice;
        public decimal PackVipprice
        {
            get { return m_PackVipprice; }
            set { m_PackVipprice = value; }
        }
        private decimal m_PackSellprice;
        public decimal PackSellprice
        {
            get { return m_PackSellprice; }
            set { m_PackSellprice = value; }
        }
        /// <summary>
        /// 规格
        /// </summary>
        private int m_Specification;
        public int Specification
        {
            get { return m_Specification; }
            set { m_Specification = value; }
        }
        /// <summary>
        ///  商品图片
        /// </summary>
        private string m_Image;
        public string Image
        {
            get { return m_Image; }
            // Image notifies on change, so a binding that passes it through
            // GoodsImageToFullImagePathConverter rebuilds the address.
            set { m_Image = value; NotifyPropertyChanged("Image"); }
        }

        private string m_Size;
        /// <summary>
        /// 标签尺寸
        /// </summary>
        public string Size
        {
            get { return m_Size; }
            set { m_Size = value; NotifyPropertyChanged("Size"); }
        }
        private string m_PluCode;
        /// <summary>
        /// PLU码
        /// </summary>
        public string PluCode
        {
            get { return m_PluCode; }
            set { m_PluCode = value; NotifyPropertyChanged("PluCode"); }
        }
        /// <summary>
        /// 选中
        /// </summary>
        private bool m_isselected;
        /// <summary>
        /// 是否已经被选择
        /// </summary>
        public bool IsSelected
        {
            get { return m_isselected; }
            // Notifying lets a binding that uses GoodsSelectStatusToBgPathConverter swap the
            // background as soon as the flag changes.
            set { m_isselected = value; NotifyPropertyChanged("IsSelected"); }
        }
    }

    /// <summary>
    /// Maps a selection flag to one of two background image paths for one-way bindings; ConvertBack
    /// throws NotSupportedException, so a two-way binding cannot write back through it.
    /// </summary>
    public class GoodsSelectStatusToBgPathConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes the bound value straight to bool, so the source must be a bool: null throws
            // NullReferenceException and any other type throws InvalidCastException.
            if ((bool)value == true)
                return "/resource/product-list-bg-active.png";
            return "/resource/product-list-bg.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Builds a picture address from an image value by putting a fixed host prefix before it and a
    /// fixed suffix after it; one-way only, as ConvertBack throws.
    /// </summary>
    public class GoodsImageToFullImagePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value gives an empty string, so the target gets no address; any other value
            // is turned into text with ToString.
            if (value == null)
                return "";
            return "http://goodspictures.example/" + value.ToString() + "@!icon";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
