/*
 * Carries a user id, an old password and two password fields as a serializable entity; each setter
 * stores the value and passes the property name to NotifyPropertyChanged, and nothing here
 * compares password with password2.
 */
using System;

namespace NordeRia.Entity
{
    [Serializable]
    public class UpPassInfo : NewClass
    {
        public UpPassInfo() { }

        private int m_userid;
        public virtual int userid { get { return m_userid; } set { m_userid = value; NotifyPropertyChanged("userid"); } }

        private string m_oldpass;
        public virtual string oldpass { get { return m_oldpass; } set { m_oldpass = value; NotifyPropertyChanged("oldpass"); } }

        private string m_password;
        public virtual string password { get { return m_password; } set { m_password = value; NotifyPropertyChanged("password"); } }

        private string m_password2;
        public virtual string password2 { get { return m_password2; } set { m_password2 = value; NotifyPropertyChanged("password2"); } }


    }
}
