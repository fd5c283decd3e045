/*
 * Serializable record of one amount with a user id, store id and creation time; each property
 * setter stores the value and passes the property name to NotifyPropertyChanged.
 */
using System;

namespace NordeRia.Entity
{
    /// <summary>
    /// 提现记录
    /// </summary>
    [Serializable]
    public class withdrawinfo : NewClass
    {
        private int m_Id;

        /// <summary>
        /// 和后台通讯的主键Id
        /// </summary>
        public virtual int Id { get { return m_Id; } set { m_Id = value; NotifyPropertyChanged("Id"); } }

        private int m_userid;
        public virtual int userid { get { return m_userid; } set { m_userid = value; NotifyPropertyChanged("userid"); } }

        private int m_storeid;
        public virtual int storeid { get { return m_storeid; } set { m_storeid = value; NotifyPropertyChanged("storeid"); } }

        private decimal m_amount;
        /// <summary>
        /// amount is stored as set, with no sign or range check, so zero or negative values pass
        /// through unchanged.
        /// </summary>
        public virtual decimal amount { get { return m_amount; } set { m_amount = value; NotifyPropertyChanged("amount"); } }

        private DateTime m_CreateTime;
        public virtual DateTime CreateTime { get { return m_CreateTime; } set { m_CreateTime = value; NotifyPropertyChanged("CreateTime"); } }
        
    }
}
