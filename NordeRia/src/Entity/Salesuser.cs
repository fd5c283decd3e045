/*
 * Plain record of five values: an id, a user id, a code, a store id and a name. Setters only store
 * values and call no change notification, and every field keeps its default of 0 or null until
 * assigned.
 */
using System;

namespace NordeRia.Entity
{
    /// <summary>
    /// 销售员
    /// </summary>
    [Serializable]
    public class Salesuser : NewClass
    {
        private long m_Id;
        /// <summary>
        /// ？？
        /// </summary>
        public virtual long Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }


        private long m_Userid;
        /// <summary>
        /// 商户
        /// </summary>
        public virtual long Userid
        {
            get { return m_Userid; }
            set { m_Userid = value; }
        }


        /// <summary>
        /// Code and Name are independent strings, and nothing checks that a code is unique or
        /// non-empty.
        /// </summary>
        private string m_Code;
        /// <summary>
        /// 销售员编码
        /// </summary>
        public virtual string Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }


        private long m_Storeid;
        /// <summary>
        /// 门店
        /// </summary>
        public virtual long Storeid
        {
            get { return m_Storeid; }
            set { m_Storeid = value; }
        }


        private string m_Name;
        /// <summary>
        /// 销售员名称
        /// </summary>
        public virtual string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

    }
}
