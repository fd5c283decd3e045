/*
 * Holds one employee record for a store: numeric and internal ids, card code, name, timestamps,
 * working status, remarks and a delete flag. Every setter raises a change notification named after
 * its property, so edits show up in bound views. Timestamps are kept as plain strings, and the two
 * status values are enums whose members are declared outside this class.
 */
using System;

namespace NordeRia.Entity
{
    /// <summary>
    ///员工管理(人员档案)
    ///</summary>
    [Serializable]
    public class employeeInfo : NewClass
    {
        private int m_id;
        /// <summary>
        /// Id
        /// </summary>		
        public virtual int id
        {
            get { return m_id; }
            set { m_id = value; this.NotifyPropertyChanged("id"); }
        }
        /// <summary>
        /// A string code kept apart from the numeric id; nothing here relates the two.
        /// </summary>
        private string m_internalid;
        /// <summary>
        /// 内码
        /// </summary>		
        public virtual string internalid
        {
            get { return m_internalid; }
            set { m_internalid = value; this.NotifyPropertyChanged("internalid"); }
        }
        private int m_userid;
        /// <summary>
        /// 操作者Id
        /// </summary>		
        public virtual int userid
        {
            get { return m_userid; }
            set { m_userid = value; this.NotifyPropertyChanged("userid"); }
        }
        private string m_code;
        /// <summary>
        /// 员工卡号
        /// </summary>		
        public virtual string code
        {
            get { return m_code; }
            set { m_code = value; this.NotifyPropertyChanged("code"); }
        }
        private string m_name;
        /// <summary>
        /// 员工名称
        /// </summary>		
        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; this.NotifyPropertyChanged("name"); }
        }
        /// <summary>
        /// Stored as text, so no date parsing or time-zone handling takes place here; the same
        /// holds for updatetime.
        /// </summary>
        private string m_createtime;
        /// <summary>
        /// 日期
        /// </summary>		
        public virtual string createtime
        {
            get { return m_createtime; }
            set { m_createtime = value; this.NotifyPropertyChanged("createtime"); }
        }
        private string m_updatetime;
        /// <summary>
        /// 更新日期
        /// </summary>		
        public virtual string updatetime
        {
            get { return m_updatetime; }
            set { m_updatetime = value; this.NotifyPropertyChanged("updatetime"); }
        }
        /// <summary>
        /// As with any C# enum, a number outside the named employeestatus members can still be
        /// stored.
        /// </summary>
        private employeestatus m_status;
        /// <summary>
        /// 员工状态（0离职 1在职)
        /// </summary>		
        public virtual employeestatus status
        {
            get { return m_status; }
            set { m_status = value; this.NotifyPropertyChanged("status"); }
        }
        private string m_bak;
        /// <summary>
        /// 备用
        /// </summary>		
        public virtual string bak
        {
            get { return m_bak; }
            set { m_bak = value; this.NotifyPropertyChanged("bak"); }
        }
        private string m_remark;
        /// <summary>
        /// 备注
        /// </summary>		
        public virtual string remark
        {
            get { return m_remark; }
            set { m_remark = value; this.NotifyPropertyChanged("remark"); }
        }
        /// <summary>
        /// The property has the same name as its enum type, which C# allows; in its declaration the
        /// name refers to the type.
        /// </summary>
        private deletestatus m_deletestatus;
        /// <summary>
        /// 删除状态0未删除1已删除
        /// </summary>		
        public virtual deletestatus deletestatus
        {
            get { return m_deletestatus; }
            set { m_deletestatus = value; this.NotifyPropertyChanged("deletestatus"); }
        }
        private int m_storeid;
        /// <summary>
        /// 门店ID
        /// </summary>		
        public virtual int storeid
        {
            get { return m_storeid; }
            set { m_storeid = value; this.NotifyPropertyChanged("storeid"); }
        }
    }
}
