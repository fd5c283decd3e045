/*
 * Holds the fields of one member stored-value operation, such as ids, codes, amounts and
 * replacement card data, as settable properties. Each setter stores the value in its backing field
 * and then calls NotifyPropertyChanged with the property's own name. No property validates its
 * input or derives anything from another property. The constructor sets nothing, so the strings
 * other than membercode start null and the numbers start 0.
 */
using System;

namespace NordeRia.Entity
{
    ///<summary>
    ///membersales
    ///</summary>
    [Serializable]
    public class membersales : NewClass
    {

        #region 字段类型

        private int m_storeid ;
        private int m_userid ;
        /// <summary>
        /// membercode alone starts as an empty string. Reading it before assignment gives "", while
        /// the other string properties give null, so a null check alone will not catch an unset
        /// member code.
        /// </summary>
        private string m_membercode = "" ;
        private string m_billno ;
        private string m_paymethod ;
        private string m_type ;
        /// <summary>
        /// The four amounts are decimals that start at 0 and are not linked. Setting ywmoney or
        /// realmoney does not update sendmoney or nowmoney, so any relation between them has to be
        /// computed by whoever fills the record.
        /// </summary>
        private decimal m_ywmoney ;
        private decimal m_realmoney ;
        private decimal m_sendmoney ;
        private decimal m_nowmoney ;
        private string m_memo ;
        private string m_operatorcode ;
        private string m_pwd ;
        private string m_newmembercode ;
        private string m_newrfid ;

        #endregion 字段类型

        public membersales()
        {

        }

        /// <summary>
        /// 会员账号
        /// </summary>
        /// <returns></returns>
        virtual public string membercode
        {
            get
            {
                return m_membercode;
            }
            set
            {
                // The setter accepts null, which replaces the empty-string default. After that,
                // membercode reads null like the other unset strings.
                m_membercode = value;
                this.NotifyPropertyChanged("membercode");
            }
        }

        /// <summary>
        /// 门店标识
        /// </summary>
        /// <returns></returns>
        public int storeid
        {
            // storeid is the one property in this class declared without virtual, so a derived
            // type cannot override it as it can the others.
            get
            {
                return m_storeid;
            }
            set
            {
                m_storeid = value;
                this.NotifyPropertyChanged("storeid");
            }
        }

        /// <summary>
        /// 收银员编码
        /// </summary>
        /// <returns></returns>
        virtual public int userid
        {
            get
            {
                return m_userid;
            }
            set
            {
                // userid is an int while operatorcode below is a string. The class does nothing to
                // keep the cashier id and the operator code consistent with each other.
                m_userid = value;
                this.NotifyPropertyChanged("userid");
            }
        }

        /// <summary>
        /// 销售单据号
        /// </summary>
        /// <returns></returns>
        virtual public string billno
        {
            get
            {
                return m_billno;
            }
            set
            {
                m_billno = value;
                this.NotifyPropertyChanged("billno");
            }
        }

        /// <summary>
        /// 付款方式
        /// </summary>
        /// <returns></returns>
        virtual public string paymethod
        {
            get
            {
                return m_paymethod;
            }
            set
            {
                m_paymethod = value;
                this.NotifyPropertyChanged("paymethod");
            }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        /// <returns></returns>
        virtual public string type
        {
            get
            {
                return m_type;
            }
            set
            {
                // type is free text and no set of allowed operation types is enforced. The stored
                // string must match whatever its readers compare it against.
                m_type = value;
                this.NotifyPropertyChanged("type");
            }
        }

        /// <summary>
        /// 业务金额
        /// </summary>
        /// <returns></returns>
        virtual public decimal ywmoney
        {
            get
            {
                return m_ywmoney;
            }
            set
            {
                m_ywmoney = value;
                this.NotifyPropertyChanged("ywmoney");
            }
        }

        /// <summary>
        /// 实际金额
        /// </summary>
        /// <returns></returns>
        virtual public decimal realmoney
        {
            get
            {
                return m_realmoney;
            }
            set
            {
                // realmoney is stored exactly as given. Decimal keeps the scale of the assigned
                // value, so 10.0m and 10.00m compare equal but format as "10.0" and "10.00".
                m_realmoney = value;
                this.NotifyPropertyChanged("realmoney");
            }
        }

        /// <summary>
        /// 赠送金额
        /// </summary>
        /// <returns></returns>
        virtual public decimal sendmoney
        {
            get
            {
                return m_sendmoney;
            }
            set
            {
                m_sendmoney = value;
                this.NotifyPropertyChanged("sendmoney");
            }
        }

        /// <summary>
        /// 现有储值
        /// </summary>
        /// <returns></returns>
        virtual public decimal nowmoney
        {
            get
            {
                return m_nowmoney;
            }
            set
            {
                m_nowmoney = value;
                this.NotifyPropertyChanged("nowmoney");
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        /// <returns></returns>
        virtual public string memo
        {
            get
            {
                return m_memo;
            }
            set
            {
                m_memo = value;
                this.NotifyPropertyChanged("memo");
            }
        }

        /// <summary>
        /// 操作人工号
        /// </summary>
        /// <returns></returns>
        virtual public string operatorcode
        {
            get
            {
                return m_operatorcode;
            }
            set
            {
                m_operatorcode = value;
                this.NotifyPropertyChanged("operatorcode");
            }
        }

        /// <summary>
        /// 密码
        /// </summary>
        /// <returns></returns>
        virtual public string pwd
        {
            get
            {
                return m_pwd;
            }
            set
            {
                m_pwd = value;
                this.NotifyPropertyChanged("pwd");
            }
        }

        /// <summary>
        /// 新会员编码号
        /// </summary>
        /// <returns></returns>
        virtual public string newmembercode
        {
            get
            {
                return m_newmembercode;
            }
            set
            {
                // newmembercode and newrfid start null and are independent of membercode. Setting
                // them leaves membercode unchanged until it is assigned separately.
                m_newmembercode = value;
                this.NotifyPropertyChanged("newmembercode");
            }
        }


        /// <summary>
        /// 新RFID编号
        /// </summary>
        /// <returns></returns>
        virtual public string newrfid
        {
            get
            {
                return m_newrfid;
            }
            set
            {
                m_newrfid = value;
                this.NotifyPropertyChanged("newrfid");
            }
        }



    }
}
