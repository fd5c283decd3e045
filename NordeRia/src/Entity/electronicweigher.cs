/*
 * Describes one electronic scale: its number, name, network address, model, subtype, group, log
 * path and remarks, plus a display row number. Every setter stores the value and raises a change
 * notification with its own property name, so bound grids update when a field is edited. All
 * network and model values are kept as strings, and nothing in this class parses, checks or uses
 * them.
 */
using System;

namespace NordeRia.Entity
{
    [Serializable]
    public class electronicweigher : NewClass
    {
        /// <summary>
        /// 序号
        /// </summary>
        ///		
        private int m_rowno;
        /// <summary>
        /// A display sequence number kept apart from Id; nothing in this class assigns it.
        /// </summary>
        public virtual int rowno
        {
            get { return m_rowno; }
            set { m_rowno = value; this.NotifyPropertyChanged("rowno"); }
        }

        /// <summary>
        /// Id
        /// </summary>
        ///		
        private int m_Id;
        public virtual int Id
        {
            get { return m_Id; }
            set { m_Id = value; this.NotifyPropertyChanged("Id"); }
        }

        /// <summary>
        /// 秤机编号
        /// </summary>
        ///		
        private string m_weigher_no;
        public virtual string weigher_no
        {
            get { return m_weigher_no; }
            set { m_weigher_no = value; this.NotifyPropertyChanged("weigher_no"); }
        }

        /// <summary>
        /// 秤机名称
        /// </summary>
        ///		
        private string m_weigher_name;
        public virtual string weigher_name
        {
            get { return m_weigher_name; }
            set { m_weigher_name = value; this.NotifyPropertyChanged("weigher_name"); }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        ///		
        private string m_ipaddress;
        /// <summary>
        /// Stored as text, so any string is accepted as it is.
        /// </summary>
        public virtual string ipaddress
        {
            get { return m_ipaddress; }
            set { m_ipaddress = value; this.NotifyPropertyChanged("ipaddress"); }
        }

        /// <summary>
        /// 端口
        /// </summary>
        ///		
        private string m_port;
        /// <summary>
        /// A string rather than a number, so the 0 to 65535 port range is not enforced here.
        /// </summary>
        public virtual string port
        {
            get { return m_port; }
            set { m_port = value; this.NotifyPropertyChanged("port"); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        ///		
        private string m_des;
        public virtual string des
        {
            get { return m_des; }
            set { m_des = value; this.NotifyPropertyChanged("des"); }
        }

        /// <summary>
        /// 称机型号
        /// </summary>
        ///		
        private string m_model;
        public virtual string model
        {
            get { return m_model; }
            set { m_model = value; this.NotifyPropertyChanged("model"); }
        }

        /// <summary>
        /// 型号子类型
        /// </summary>
        ///		
        private string m_subtype;
        public virtual string subtype
        {
            get { return m_subtype; }
            set { m_subtype = value; this.NotifyPropertyChanged("subtype"); }
        }

        /// <summary>
        /// 偏移量
        /// </summary>
        ///		
        private string m_showtype;
        /// <summary>
        /// An uninterpreted string; this class neither parses nor uses it.
        /// </summary>
        public virtual string showtype
        {
            get { return m_showtype; }
            set { m_showtype = value; this.NotifyPropertyChanged("showtype"); }
        }

        /// <summary>
        /// 办理对应保留
        /// </summary>
        ///		
        private string m_part;
        public virtual string part
        {
            get { return m_part; }
            set { m_part = value; this.NotifyPropertyChanged("part"); }
        }

        /// <summary>
        /// 称机群编号
        /// </summary>
        ///		
        private string m_groupno;
        public virtual string groupno
        {
            get { return m_groupno; }
            set { m_groupno = value; this.NotifyPropertyChanged("groupno"); }
        }

        /// <summary>
        /// A path string; nothing here checks that it exists or is writable.
        /// </summary>
        private string m_logpath;
        public virtual string logpath
        {
            get { return m_logpath; }
            set { m_logpath = value; this.NotifyPropertyChanged("logpath"); }
        }

        /// <summary>
        /// Free text with no length or format rule in this class.
        /// </summary>
        private string m_transremark;
        public virtual string transremark
        {
            get { return m_transremark; }
            set { m_transremark = value; this.NotifyPropertyChanged("transremark"); }
        }
        
    }
}
