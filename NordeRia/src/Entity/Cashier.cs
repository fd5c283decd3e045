/*
 * Holds a cashier account record for a store: ids, login account, contact details, password, sex
 * and a minimum discount. Every property is a plain get/set pair that raises no change
 * notification, so a view bound to a Cashier is not told when a value changes.
 */
using System;

namespace NordeRia.Entity
{
    /// <summary>
    ///Cashier 的摘要说明
    ///</summary>
    [Serializable]
    public class Cashier: NewClass
    {
        /// <summary>
        /// m_Id is the cashier's own id, m_Storeid the store and m_Userid a separate operator id;
        /// nothing in this class links or checks them.
        /// </summary>
        private long m_Id;
        private long m_Storeid;
        private long m_Userid;
        private string m_Name;
        private string m_Account;
        private string m_Mobile;
        private string m_Password;
        private string m_Sex;
        private string m_Qq;
        private string m_Email;
        /// <summary>
        /// An int with no range check; nothing in this class interprets it as a rate or percentage.
        /// </summary>
        private int m_Mindiscount;

        public virtual int Mindiscount
        {
            get { return m_Mindiscount; }
            set { m_Mindiscount = value; }
        }
        /// <summary>
        /// 收银员id
        /// </summary>		
        public virtual long Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        /// <summary>
        /// 操作者Id
        /// </summary>		
        public virtual long Userid
        {
            get { return m_Userid; }
            set { m_Userid = value; }
        }
        /// <summary>
        /// 登录帐户
        /// </summary>		
        public virtual string Account
        {
            get { return m_Account; }
            set { m_Account = value; }
        }
        /// <summary>
        /// 手机
        /// </summary>		
        public string Mobile
        {
            get { return m_Mobile; }
            set { m_Mobile = value; }
        }
        /// <summary>
        /// 性别
        /// </summary>		
        public virtual string Sex
        {
            get { return m_Sex; }
            set { m_Sex = value; }
        }
        /// <summary>
        /// 门店Id
        /// </summary>		
        public virtual long Storeid
        {
            get { return m_Storeid; }
            set { m_Storeid = value; }
        }
        /// <summary>
        /// 名称
        /// </summary>		
        public virtual string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        /// <summary>
        /// Email
        /// </summary>		
        public virtual string Email
        {
            get { return m_Email; }
            set { m_Email = value; }
        }
        /// <summary>
        /// 密码
        /// </summary>		
        public virtual string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }
        /// <summary>
        /// QQ
        /// </summary>		
        public virtual string Qq
        {
            get { return m_Qq; }
            set { m_Qq = value; }
        }
    }
}
