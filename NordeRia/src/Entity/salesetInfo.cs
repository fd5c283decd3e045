/*
 * Holds a set of settings: six on/off switches kept as "1" or "0", two free-form values (MaxPrice
 * and MantissaMethod), and ten text values (NoteTitle, NoteShop, and NoteEnd1 to NoteEnd8).
 * Setters store values without any change notification. Every field starts as null until its
 * setter runs, so a switch that was never set reads null rather than "0".
 */
using System;
using NordeRia.Service;

namespace NordeRia.Entity
{
    /// <summary>
    /// pos设置
    /// </summary>
    [Serializable]
	public class salesetInfo : NewClass
    {
        private string m_needelescal;
        /// <summary>
        /// 是否需要秤
        /// </summary>
        public string NeedEleScal
        {
            get { return m_needelescal; }
            // Only the exact string "1" is kept as "1". Anything else, including "true", " 1",
            // "01" or null, is stored as "0". Before the first set, the getter returns null, not
            // "0". NeedBarCode, NeedCode, ChangePrice, NeedShopName and PrintTotalPrefe follow the
            // same rule.
            set { if (value == "1")m_needelescal = value; else m_needelescal = "0"; }
        }

        private string m_needbarcode;
        /// <summary>
        /// 是否扫条码
        /// </summary>
        public string NeedBarCode
        {
            get { return m_needbarcode; }
            set { if (value == "1")m_needbarcode = value; else m_needbarcode = "0"; }
        }

        private string m_needcode;
        /// <summary>
        /// 是否服装验证
        /// </summary>
        public string NeedCode
        {
            get { return m_needcode; }
            set { if (value == "1")m_needcode = value; else m_needcode = "0"; }
        }

        private string m_changeprice;
        /// <summary>
        /// 允许改价
        /// </summary>
        public string ChangePrice
        {
            get { return m_changeprice; }
            // Follows the same rule as NeedEleScal, so a caller writing "Y" or "true" stores "0".
            set { if (value == "1")m_changeprice = value; else m_changeprice = "0"; }
        }

        private string m_maxprice;
        /// <summary>
        /// 原价多少
        /// </summary>
        public string MaxPrice
        {
            get { return m_maxprice; }
            // Unlike the switches, this is stored verbatim with no check that it is a number, so a
            // value such as "abc" is kept.
            set { m_maxprice = value; }
        }

        private string m_mantissamethod;
        /// <summary>
        /// 尾数处理方式
        /// </summary>
        public string MantissaMethod
        {
            get { return m_mantissamethod; }
            // Stored verbatim, and no set of allowed values is enforced here.
            set { m_mantissamethod = value; }
        }

        private string m_needshopname;
        /// <summary>
        /// 打印门店名称
        /// </summary>
        public string NeedShopName
        {
            get { return m_needshopname; }
            set { if (value == "1")m_needshopname = value; else m_needshopname = "0"; }
        }

        private string m_printtotalprefe;
        /// <summary>
        /// 打印小票时显示为优惠金额
        /// </summary>
        public string PrintTotalPrefe
        {
            get { return m_printtotalprefe; }
            // Any value other than "1" is stored as "0", so what is read back can differ from what
            // was written: writing "2" reads back "0".
            set { if (value == "1")m_printtotalprefe = value; else m_printtotalprefe = "0"; }
        }

        private string m_notetitle;
        /// <summary>
        /// 小票标题
        /// </summary>
        public string NoteTitle
        {
            get { return m_notetitle; }
            // NoteTitle, NoteShop and NoteEnd1 to NoteEnd8 are stored exactly as given, including
            // null and any surrounding whitespace.
            set { m_notetitle = value; }
        }

        private string m_noteshop;
        /// <summary>
        /// 门店名称
        /// </summary>
        public string NoteShop
        {
            get { return m_noteshop; }
            set { m_noteshop = value; }
        }

        private string m_noteend1;
        /// <summary>
        /// 收银员
        /// </summary>
        public string NoteEnd1
        {
            get { return m_noteend1; }
            set { m_noteend1 = value; }
        }

        private string m_noteend2;
        /// <summary>
        /// 销售时间
        /// </summary>
        public string NoteEnd2
        {
            get { return m_noteend2; }
            set { m_noteend2 = value; }
        }

        private string m_noteend3;
        /// <summary>
        /// 打印时间
        /// </summary>
        public string NoteEnd3
        {
            get { return m_noteend3; }
            set { m_noteend3 = value; }
        }

        private string m_noteend4;
        /// <summary>
        /// 小票备注
        /// </summary>
        public string NoteEnd4
        {
            get { return m_noteend4; }
            set { m_noteend4 = value; }
        }

        private string m_noteend5;
        /// <summary>
        /// 存储值余额
        /// </summary>
        public string NoteEnd5
        {
            get { return m_noteend5; }
            set { m_noteend5 = value; }
        }

        private string m_noteend6;
        /// <summary>
        /// 当季累计
        /// </summary>
        public string NoteEnd6
        {
            get { return m_noteend6; }
            set { m_noteend6 = value; }
        }

        private string m_noteend7;
        /// <summary>
        /// 上期余额
        /// </summary>
        public string NoteEnd7
        {
            get { return m_noteend7; }
            set { m_noteend7 = value; }
        }

        private string m_noteend8;
        /// <summary>
        /// 应扣增减
        /// </summary>
        public string NoteEnd8
        {
            get { return m_noteend8; }
            set { m_noteend8 = value; }
        }

    }
}
