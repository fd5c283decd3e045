/*
 * Serializable data classes that raise PropertyChanged from every setter, so WPF bindings see
 * edits. NewClass supplies the event and the helper that raises it. MemberExchangeInfo and
 * payMethod keep their values in private fields behind virtual properties. payMethod can also be
 * filled from a JSON object.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NordeRia.Entity
{
    [Serializable]
    public class NewClass: INotifyPropertyChanged
    {
        /// <summary>
        /// Keeps the event's delegate field out of binary serialization, so subscribers such as UI
        /// elements are not written with the entity. After deserialization the event has no
        /// subscribers until something subscribes again.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event even when the new value equals the old one, because setters call it
        /// without comparing.
        /// </summary>
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public NewClass()
        {
        }
    }

    /// <summary>
    /// Row of a member exchange list; the setters run no checks, so any value, including a negative
    /// count or an end time before the start time, is stored as given.
    /// </summary>
    [Serializable]
    public class MemberExchangeInfo : NewClass
    {
        private Int32 m_select;
        private Int32 m_rowno;
        private Int64 m_productid;
        private String m_productname;
        private String m_productcode;
        private Int32 m_count;
        private Decimal m_needcount;
        private DateTime m_createtime;
        private DateTime m_starttime;
        private DateTime m_endtime;

        public MemberExchangeInfo()
        {
        }

        public virtual Int32 select
        {
            get { return m_select; }
            set
            {
                m_select = value;
                NotifyPropertyChanged("select");
            }
        }

        public virtual Int32 rowno
        {
            get { return m_rowno; }
            set
            {
                m_rowno = value;
                NotifyPropertyChanged("rowno");
            }
        }

        public virtual Int64 productid
        {
            get { return m_productid; }
            set
            {
                m_productid = value;
                NotifyPropertyChanged("productid");
            }
        }

        public virtual String productname
        {
            get { return m_productname; }
            set
            {
                m_productname = value;
                NotifyPropertyChanged("productname");
            }
        }

        public virtual String productcode
        {
            get { return m_productcode; }
            set
            {
                m_productcode = value;
                NotifyPropertyChanged("productcode");
            }
        }

        public virtual Int32 count
        {
            get { return m_count; }
            set
            {
                m_count = value;
                NotifyPropertyChanged("count");
            }
        }

        public virtual Decimal needcount
        {
            get { return m_needcount; }
            set
            {
                m_needcount = value;
                NotifyPropertyChanged("needcount");
            }
        }

        public virtual DateTime createtime
        {
            get { return m_createtime; }
            set
            {
                m_createtime = value;
                NotifyPropertyChanged("createtime");
            }
        }

        public virtual DateTime starttime
        {
            get { return m_starttime; }
            set
            {
                m_starttime = value;
                NotifyPropertyChanged("starttime");
            }
        }

        public virtual DateTime endtime
        {
            get { return m_endtime; }
            set
            {
                m_endtime = value;
                NotifyPropertyChanged("endtime");
            }
        }
    }

    /// <summary>
    /// A payment method as shown in the UI; seq and shortkey are only set through their properties,
    /// never from JSON.
    /// </summary>
    [Serializable]
    public class payMethod : NewClass
    {
        private Int32 m_id;
        private Int32 m_storeid;
        private Int32 m_code;
        private String m_name;
        private Int32 m_seq;
        private String m_shortkey;

        public payMethod()
        {
        }

        public virtual Int32 id
        {
            get { return m_id; }
            set
            {
                m_id = value;
                NotifyPropertyChanged("id");
            }
        }

        public virtual Int32 storeid
        {
            get { return m_storeid; }
            set
            {
                m_storeid = value;
                NotifyPropertyChanged("storeid");
            }
        }

        public virtual Int32 code
        {
            get { return m_code; }
            set
            {
                m_code = value;
                NotifyPropertyChanged("code");
            }
        }

        public virtual String name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                NotifyPropertyChanged("name");
            }
        }

        public virtual Int32 seq
        {
            get { return m_seq; }
            set
            {
                m_seq = value;
                NotifyPropertyChanged("seq");
            }
        }
        public virtual String shortkey
        {
            get { return m_shortkey; }
            set
            {
                m_shortkey = value;
                NotifyPropertyChanged("shortkey");
            }
        }
        /// <summary>
        /// "id" must be present: without it item["id"] is null and the call throws
        /// NullReferenceException. The other keys are optional and leave their defaults of 0 or
        /// null. For example {"id":3,"value":"Cash"} gives id 3, code 0, storeid 0 and name "Cash".
        /// The name comes from the "value" key, not from a "name" key.
        /// </summary>
        public payMethod(JObject item)
        {
            id = item["id"].ToObject<int>();
            if (item["code"] != null)
            {
                code = item["code"].ToObject<int>();
            }
            if (item["storeid"] != null)
            {
                storeid = item["storeid"].ToObject<int>();
            }
            if (item["value"] != null)
            {
                name = item["value"].ToString();
            }
        }
    }
}
