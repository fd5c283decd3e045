using System;

namespace NordeRia.Entity
{
    ///<summary>
    ///支付流水表
    ///</summary>
    [Serializable]
    public class Payflows : NewClass
    {

        #region 字段类型

        /// <summary>
        /// Identifiers and row numbers are long, while Payflag is int. All numbers start at 0 and
        /// all strings at null.
        /// </summary>
        private long m_Id ;
        private long m_Storeid ;
        private long m_Branchid ;
        private long m_Rowno ;
        private int m_Payflag ;
        private long m_Paymentid ;
        /// <summary>
        /// The payment method is recorded three times, by id, code and name, and the currency
        /// likewise. Nothing here keeps the copies consistent.
        /// </summary>
        private string m_Paymentcode ;
        private string m_Paymentname ;
        private long m_Currencyid ;
        private string m_Currencycode ;
        private string m_Currencyname ;
        /// <summary>
        /// Currencyrate is the settlement rate and Payamt the amount in base currency. Both start
        /// at 0, so a record with either unset reads as zero rather than missing.
        /// </summary>
        private decimal m_Currencyrate ;
        private decimal m_Payamt ;
        /// <summary>
        /// Filled for bank card payments. It stays null unless set.
        /// </summary>
        private string m_Paycardno ;
        private decimal m_Chgamount ;

        #endregion 字段类型

        public Payflows()
        {

        }

        /// <summary>
        /// 自增主建
        /// </summary>
        /// <returns></returns>
        virtual public long Id
        {
            get
            {
                return m_Id;
            }
            set
            {
                // Unlike the other entities here, no setter in this class calls
                // NotifyPropertyChanged, so changes raise no notification. Id is the
                // auto-increment key, and a new record reads 0 until a value is assigned.
                m_Id = value;
            }
        }

        virtual public long Storeid
        {
            get
            {
                return m_Storeid;
            }
            set
            {
                m_Storeid = value;
            }
        }

        virtual public long Branchid
        {

            get
            {
                return m_Branchid;
            }
            set
            {
                m_Branchid = value;
            }
        }

        virtual public long Rowno
        {
            get
            {
                return m_Rowno;
            }
            set
            {
                m_Rowno = value;
            }
        }

        virtual public int Payflag
        {
            get
            {
                return m_Payflag;
            }
            set
            {
                m_Payflag = value;
            }
        }

        /// <summary>
        /// 付款方式ID
        /// </summary>
        /// <returns></returns>
        virtual public long Paymentid
        {
            get
            {
                return m_Paymentid;
            }
            set
            {
                m_Paymentid = value;
            }
        }

        /// <summary>
        /// 付款方式代码
        /// </summary>
        /// <returns></returns>
        virtual public string Paymentcode
        {
            get
            {
                return m_Paymentcode;
            }
            set
            {
                m_Paymentcode = value;
            }
        }

        /// <summary>
        /// 付款方式名称
        /// </summary>
        /// <returns></returns>
        virtual public string Paymentname
        {
            get
            {
                return m_Paymentname;
            }
            set
            {
                m_Paymentname = value;
            }
        }

        /// <summary>
        /// 结算货币ID
        /// </summary>
        /// <returns></returns>
        virtual public long Currencyid
        {
            get
            {
                return m_Currencyid;
            }
            set
            {
                m_Currencyid = value;
            }
        }

        /// <summary>
        /// 结算货币代码
        /// </summary>
        /// <returns></returns>
        virtual public string Currencycode
        {
            get
            {
                return m_Currencycode;
            }
            set
            {
                m_Currencycode = value;
            }
        }

        /// <summary>
        /// 结算货币名称
        /// </summary>
        /// <returns></returns>
        virtual public string Currencyname
        {
            get
            {
                return m_Currencyname;
            }
            set
            {
                m_Currencyname = value;
            }
        }

        /// <summary>
        /// 结算汇率
        /// </summary>
        /// <returns></returns>
        virtual public decimal Currencyrate
        {
            get
            {
                return m_Currencyrate;
            }
            set
            {
                m_Currencyrate = value;
            }
        }

        /// <summary>
        /// 结算本位币金额
        /// </summary>
        /// <returns></returns>
        virtual public decimal Payamt
        {
            get
            {
                return m_Payamt;
            }
            set
            {
                m_Payamt = value;
            }
        }

        /// <summary>
        /// 如果使用银联卡等信用卡付款,则填写此列存储银行卡号
        /// </summary>
        /// <returns></returns>
        virtual public string Paycardno
        {
            get
            {
                return m_Paycardno;
            }
            set
            {
                m_Paycardno = value;
            }
        }

        virtual public decimal Chgamount
        {
            get
            {
                return m_Chgamount;
            }
            set
            {
                m_Chgamount = value;
            }
        }
    }
}
