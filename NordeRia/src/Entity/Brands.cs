/*
 * Holds a brand record: its id, owning store, name and code. The properties are plain get/set
 * pairs that raise no change notification, although the class derives from NewClass, so setting
 * them alone does not tell bindings to refresh.
 */
using System;

namespace NordeRia.Entity
{
    /// <summary>
    ///Brands 的摘要说明
    ///</summary>
    [Serializable]
    public class Brands : NewClass
    {
        private long m_Id;
        private long m_Storeid;
        private string m_Name;
        private string m_Code;
        /// <summary>
        /// Id
        /// </summary>		
        public virtual long Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        /// <summary>
        /// 门店
        /// </summary>		
        public virtual long Storeid
        {
            get { return m_Storeid; }
            set { m_Storeid = value; }
        }
        /// <summary>
        /// 品牌名
        /// </summary>		
        public virtual string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        /// <summary>
        /// 编号
        /// </summary>		
        public virtual string Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }
    }
}
