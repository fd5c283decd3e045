/*
 * Serializable entity holding a user id and a note; each setter stores its value, then passes the
 * property name to NotifyPropertyChanged.
 */
using System;

namespace NordeRia.Entity
{
    [Serializable]
    public class RetreatByBill : NewClass
    {
        public RetreatByBill() { }

        private int m_userid;
        public virtual int userid { get { return m_userid; } set { m_userid = value; NotifyPropertyChanged("userid"); } }

        private string m_note;
        public virtual string note { get { return m_note; } set { m_note = value; NotifyPropertyChanged("note"); } }

    }
}
