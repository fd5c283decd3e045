/*
 * Plain record that pairs an id, a store id, a code and a name with currency id, code, name and
 * rate fields. Every setter only stores the value and none calls NotifyPropertyChanged, so unlike
 * the entities with notifying setters, changes here are not announced through that call.
 */
using System;
using Newtonsoft.Json;

namespace NordeRia.Entity
{
    /// <summary>
    /// ????
    /// </summary>
    [Serializable]
    public class Payments : NewClass
    {
        /// <summary>
        /// Id and Storeid default to 0 and the strings to null until assigned, since no constructor
        /// or initializer sets them.
        /// </summary>
        private long m_Id;
        /// <summary>
        /// ????
        /// </summary>
        public virtual long Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        private long m_Storeid;
        /// <summary>
        /// ????
        /// </summary>
        public virtual long Storeid
        {
            get { return m_Storeid; }
            set { m_Storeid = value; }
        }

        private string m_Code;
        /// <summary>
        /// ???
        /// </summary>
        public virtual string Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }

        private string m_Name;
        /// <summary>
        /// ???
        /// </summary>
        public virtual string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private long m_Currencyid;
        /// <summary>
        /// ????
        /// </summary>
        public virtual long Currencyid
        {
            get { return m_Currencyid; }
            set { m_Currencyid = value; }
        }

        private string m_Currencycode;
        /// <summary>
        /// ??????
        /// </summary>
        public virtual string Currencycode
        {
            get { return m_Currencycode; }
            set { m_Currencycode = value; }
        }

        private string m_Currencyname;
        /// <summary>
        /// ?????
        /// </summary>
        public virtual string Currencyname
        {
            get { return m_Currencyname; }
            set { m_Currencyname = value; }
        }

        /// <summary>
        /// Defaults to 0 until set. Nothing in this class checks that it is positive or consistent
        /// with Currencyid, Currencycode or Currencyname, which are all stored independently of
        /// each other.
        /// </summary>
        private decimal m_Currencyrate;
        /// <summary>
        /// ???
        /// </summary>
        public virtual decimal Currencyrate
        {
            get { return m_Currencyrate; }
            set { m_Currencyrate = value; }
        }

    }
}
