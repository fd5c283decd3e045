/*
 * Bundles query fields: user code, user id, store id, note, and a date range held as mindate and
 * maxdate strings. Each setter stores the value and passes the property name to
 * NotifyPropertyChanged.
 */
using System;

namespace NordeRia.Entity
{
    [Serializable]
    public class tradequeryInfo : NewClass
    {

        public tradequeryInfo() { }

        private string m_userCode;
        /// <summary>
        /// UserCode, unlike the rest, is not virtual.
        /// </summary>
        public string UserCode { get { return m_userCode; } set { m_userCode = value; NotifyPropertyChanged("UserCode"); } }

        private int m_userid;
        public virtual int userid { get { return m_userid; } set { m_userid = value; NotifyPropertyChanged("userid"); } }

        private int m_storeid;
        public virtual int storeid { get { return m_storeid; } set { m_storeid = value; NotifyPropertyChanged("storeid"); } }

        private string m_note;
        public virtual string note { get { return m_note; } set { m_note = value; NotifyPropertyChanged("note"); } }

        /// <summary>
        /// Both dates are plain strings with no parsing or ordering check, so their format and
        /// whether mindate precedes maxdate rest with whoever sets them.
        /// </summary>
        private string m_mindate;
        public virtual string mindate { get { return m_mindate; } set { m_mindate = value; NotifyPropertyChanged("mindate"); } }

        private string m_maxdate;
        public virtual string maxdate { get { return m_maxdate; } set { m_maxdate = value; NotifyPropertyChanged("maxdate"); } }
    }
}
