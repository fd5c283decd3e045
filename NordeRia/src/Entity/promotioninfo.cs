/*
 * Describes a promotion and its product lines, holding every value as a string, including ids,
 * prices, discounts, dates and times. promotioninfo carries the header: owner and store ids, name,
 * model, notes, start and end dates and times, memberfor, effectday, audit and status fields, and
 * a relaList of promotioninfolist items. Each promotioninfolist names a promotion and a store and
 * gives one product's id, code, name, prices and discount. Every setter stores the value and then
 * passes the property's name to NotifyPropertyChanged. No setter parses, trims or checks its
 * input, so any conversion is left to the code that reads these objects.
 */
using System;
using System.Collections.Generic;
using NordeRia.Entity;
using Newtonsoft.Json;
using NordeRia.Service;

namespace NordeRia.Entity
{
    /// <summary>
    /// ?????j????
    /// </summary>
    [Serializable]
    public class promotioninfo : NewClass
    {
        /// <summary>
        /// ????id
        /// </summary>
        private string m_id;
        /// <summary>
        /// Unlike the other entity classes, none of these properties is virtual, and the summaries
        /// sit on the private fields rather than on the properties.
        /// </summary>
        public string id
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
                // Each setter passes a literal name that matches its property, so renaming a
                // property without changing that literal leaves the two out of step.
                NotifyPropertyChanged("id");
            }
        }
        /// <summary>
        /// usersid
        /// </summary>
        private string m_userid;
        /// <summary>
        /// Set independently of storeid, and both are plain strings.
        /// </summary>
        public string userid
        {
            get
            {
                return m_userid;
            }
            set
            {
                m_userid = value;
                NotifyPropertyChanged("userid");
            }
        }
        /// <summary>
        /// ??????
        /// </summary>
        private List<promotioninfolist> m_relaList;
        /// <summary>
        /// Null until assigned. The setter notifies only when the whole list is replaced, since
        /// adding items to the List&lt;T&gt; raises nothing. Nothing ties the items' promotionid,
        /// storeid or userid to this header's id, storeid or userid, because each is set on its
        /// own.
        /// </summary>
        public List<promotioninfolist> relaList
        {
            get
            {
                return m_relaList;
            }
            set
            {
                m_relaList = value;
                NotifyPropertyChanged("relaList");
            }
        }
        /// <summary>
        /// ??????
        /// </summary>
        private string m_name;
        /// <summary>
        /// Held separately from each line's promotionname, so setting one does not change the
        /// other.
        /// </summary>
        public string name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                NotifyPropertyChanged("name");
            }
        }
        /// <summary>
        /// ??id???pos???id??????
        /// </summary>
        private string m_storeid;
        /// <summary>
        /// A string here, while SellInfo uses an int storeid and SaleFlows a long StoreId, so
        /// comparing across them needs a conversion. As strings, "12" and "012" are different
        /// values.
        /// </summary>
        public string storeid
        {
            get
            {
                return m_storeid;
            }
            set
            {
                m_storeid = value;
                NotifyPropertyChanged("storeid");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_storecode;
        /// <summary>
        /// storecode and storename are kept beside storeid with no check that all three describe
        /// the same store.
        /// </summary>
        public string storecode
        {
            get
            {
                return m_storecode;
            }
            set
            {
                m_storecode = value;
                NotifyPropertyChanged("storecode");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_storename;
        public string storename
        {
            get
            {
                return m_storename;
            }
            set
            {
                m_storename = value;
                NotifyPropertyChanged("storename");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_model;
        /// <summary>
        /// Free text, and no set of allowed values is checked.
        /// </summary>
        public string model
        {
            get
            {
                return m_model;
            }
            set
            {
                m_model = value;
                NotifyPropertyChanged("model");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_note;
        /// <summary>
        /// note, remark and bak are three separate free-text strings, and none is copied into
        /// another.
        /// </summary>
        public string note
        {
            get
            {
                return m_note;
            }
            set
            {
                m_note = value;
                NotifyPropertyChanged("note");
            }
        }
        /// <summary>
        /// ???????
        /// </summary>
        private string m_startTime;
        /// <summary>
        /// startTime, endTime, startDate and endDate are four independent strings with no parsing.
        /// Nothing checks that an end comes after its start or that a value is a valid date or
        /// time. The format, and the culture used to read it, are fixed only by whoever fills them.
        /// </summary>
        public string startTime
        {
            get
            {
                return m_startTime;
            }
            set
            {
                m_startTime = value;
                NotifyPropertyChanged("startTime");
            }
        }
        /// <summary>
        /// ?????????
        /// </summary>
        private string m_endTime;
        public string endTime
        {
            get
            {
                return m_endTime;
            }
            set
            {
                m_endTime = value;
                NotifyPropertyChanged("endTime");
            }
        }
        /// <summary>
        /// ??????
        /// </summary>
        private string m_startDate;
        public string startDate
        {
            get
            {
                return m_startDate;
            }
            set
            {
                m_startDate = value;
                NotifyPropertyChanged("startDate");
            }
        }
        /// <summary>
        /// ????????
        /// </summary>
        private string m_endDate;
        public string endDate
        {
            get
            {
                return m_endDate;
            }
            set
            {
                m_endDate = value;
                NotifyPropertyChanged("endDate");
            }
        }
        /// <summary>
        /// ?????
        /// </summary>
        private string m_memberfor;
        /// <summary>
        /// Held as text, with no fixed set of values enforced here.
        /// </summary>
        public string memberfor
        {
            get
            {
                return m_memberfor;
            }
            set
            {
                m_memberfor = value;
                NotifyPropertyChanged("memberfor");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_effectday;
        /// <summary>
        /// Text rather than a number or a list, and its layout is not checked.
        /// </summary>
        public string effectday
        {
            get
            {
                return m_effectday;
            }
            set
            {
                m_effectday = value;
                NotifyPropertyChanged("effectday");
            }
        }
        /// <summary>
        /// ??
        /// </summary>
        private string m_remark;
        public string remark
        {
            get
            {
                return m_remark;
            }
            set
            {
                m_remark = value;
                NotifyPropertyChanged("remark");
            }
        }
        /// <summary>
        /// ??
        /// </summary>
        private string m_bak;
        public string bak
        {
            get
            {
                return m_bak;
            }
            set
            {
                m_bak = value;
                NotifyPropertyChanged("bak");
            }
        }
        /// <summary>
        /// ??????
        /// </summary>
        private string m_createtime;
        /// <summary>
        /// createtime, updatetime and audittime are stored as given. No DateTime is built from
        /// them, so an empty or badly formed value is kept as is.
        /// </summary>
        public string createtime
        {
            get
            {
                return m_createtime;
            }
            set
            {
                m_createtime = value;
                NotifyPropertyChanged("createtime");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_updatetime;
        public string updatetime
        {
            get
            {
                return m_updatetime;
            }
            set
            {
                m_updatetime = value;
                NotifyPropertyChanged("updatetime");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_audittime;
        public string audittime
        {
            get
            {
                return m_audittime;
            }
            set
            {
                m_audittime = value;
                NotifyPropertyChanged("audittime");
            }
        }
        /// <summary>
        /// ???
        /// </summary>
        private string m_createby;
        /// <summary>
        /// createby and auditby hold whatever text is given and are not checked against any user
        /// id.
        /// </summary>
        public string createby
        {
            get
            {
                return m_createby;
            }
            set
            {
                m_createby = value;
                NotifyPropertyChanged("createby");
            }
        }
        /// <summary>
        /// ???
        /// </summary>
        private string m_auditby;
        public string auditby
        {
            get
            {
                return m_auditby;
            }
            set
            {
                m_auditby = value;
                NotifyPropertyChanged("auditby");
            }
        }
        /// <summary>
        /// 1????0???2??
        /// </summary>
        private string m_status;
        /// <summary>
        /// Any string is accepted, including null or values other than "1", "0" and "2". Callers
        /// must compare the exact text.
        /// </summary>
        public string status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
                NotifyPropertyChanged("status");
            }
        }
        /// <summary>
        /// 1????2???
        /// </summary>
        private string m_auditstatus;
        /// <summary>
        /// Kept apart from status, so the two are read independently and changing one does not
        /// change the other.
        /// </summary>
        public string auditstatus
        {
            get
            {
                return m_auditstatus;
            }
            set
            {
                m_auditstatus = value;
                NotifyPropertyChanged("auditstatus");
            }
        }


    }
    /// <summary>
    /// ???????j??
    /// </summary>
    [Serializable]
    public class promotioninfolist : NewClass
    {
        /// <summary>
        /// usersid
        /// </summary>
        private string m_userid;
        /// <summary>
        /// Each line holds its own userid and storeid strings rather than referencing the header
        /// object, so a line's copies can differ from the header's.
        /// </summary>
        public string userid
        {
            get
            {
                return m_userid;
            }
            set
            {
                m_userid = value;
                NotifyPropertyChanged("userid");
            }
        }
        /// <summary>
        /// ??id???pos???id??????
        /// </summary>
        private string m_storeid;
        public string storeid
        {
            get
            {
                return m_storeid;
            }
            set
            {
                m_storeid = value;
                NotifyPropertyChanged("storeid");
            }
        }
        /// <summary>
        /// ??id??id
        /// </summary>
        private string m_promotionid;
        /// <summary>
        /// A string key that is not checked against any promotioninfo.id, so a line can be created
        /// without a header.
        /// </summary>
        public string promotionid
        {
            get
            {
                return m_promotionid;
            }
            set
            {
                m_promotionid = value;
                NotifyPropertyChanged("promotionid");
            }
        }
        /// <summary>
        /// ??mingcheng
        /// </summary>
        private string m_promotionname;
        /// <summary>
        /// Stored per line and not looked up from promotionid.
        /// </summary>
        public string promotionname
        {
            get
            {
                return m_promotionname;
            }
            set
            {
                m_promotionname = value;
                NotifyPropertyChanged("promotionname");
            }
        }
        /// <summary>
        /// ?????
        /// </summary>
        private string m_auditstatus;
        /// <summary>
        /// A separate copy per line, so changing the header's auditstatus does not update it.
        /// </summary>
        public string auditstatus
        {
            get
            {
                return m_auditstatus;
            }
            set
            {
                m_auditstatus = value;
                NotifyPropertyChanged("auditstatus");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_productid;
        /// <summary>
        /// productid and productcode are stored separately as strings, and neither is derived from
        /// the other.
        /// </summary>
        public string productid
        {
            get
            {
                return m_productid;
            }
            set
            {
                m_productid = value;
                NotifyPropertyChanged("productid");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_price;
        /// <summary>
        /// price, memberprice and sellprice are text, so "9.9" and "9.90" are unequal as strings.
        /// Turning them into numbers, and choosing the culture for the decimal point, is left to
        /// the reader. A null or empty price is stored without complaint.
        /// </summary>
        public string price
        {
            get
            {
                return m_price;
            }
            set
            {
                m_price = value;
                NotifyPropertyChanged("price");
            }
        }
        /// <summary>
        /// ?????
        /// </summary>
        private string m_memberprice;
        public string memberprice
        {
            get
            {
                return m_memberprice;
            }
            set
            {
                m_memberprice = value;
                NotifyPropertyChanged("memberprice");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_sellprice;
        public string sellprice
        {
            get
            {
                return m_sellprice;
            }
            set
            {
                m_sellprice = value;
                NotifyPropertyChanged("sellprice");
            }
        }
        /// <summary>
        /// ??????
        /// </summary>
        private string m_createtime;
        /// <summary>
        /// Stored as given, like the header's createtime, with no date parsing here.
        /// </summary>
        public string createtime
        {
            get
            {
                return m_createtime;
            }
            set
            {
                m_createtime = value;
                NotifyPropertyChanged("createtime");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_productcode;
        public string productcode
        {
            get
            {
                return m_productcode;
            }
            set
            {
                m_productcode = value;
                NotifyPropertyChanged("productcode");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_productname;
        /// <summary>
        /// Stored as given and not looked up from productid or productcode.
        /// </summary>
        public string productname
        {
            get
            {
                return m_productname;
            }
            set
            {
                m_productname = value;
                NotifyPropertyChanged("productname");
            }
        }
        /// <summary>
        /// ????
        /// </summary>
        private string m_discount;
        /// <summary>
        /// Text with no fixed scale or range enforced, so this class does not settle whether it is
        /// a ratio, a percentage or an amount.
        /// </summary>
        public string discount
        {
            get
            {
                return m_discount;
            }
            set
            {
                m_discount = value;
                NotifyPropertyChanged("discount");
            }
        }


    }
}
