/*
 * Account record for a user, holding a user id, store id, mobile, Account and Code. Each setter
 * stores the value and then raises PropertyChanged with the property's own name, through the
 * helper inherited from NewClass. The setters run no checks, so empty or null strings and any
 * integer are accepted as given.
 */
using System;
using NordeRia.Utils;

namespace NordeRia.Entity
{
    [Serializable]
    public class accountinfo: NewClass
    {
        private Int32 m_userid;
        private Int32 m_storeid;
        private String m_mobile;
        private String m_Account;
        private String m_Code;
        public accountinfo()
        {
        }

        public virtual Int32 userid
        {
            get { return m_userid; }
            set
            {
                m_userid = value;
                NotifyPropertyChanged("userid");
            }
        }

        public virtual String Account
        {
            get { return m_Account; }
            set
            {
                m_Account = value;
                NotifyPropertyChanged("Account");
            }
        }

        public virtual String Code
        {
            get { return m_Code; }
            set
            {
                m_Code = value;
                NotifyPropertyChanged("Code");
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

        public virtual String mobile
        {
            get { return m_mobile; }
            set
            {
                m_mobile = value;
                NotifyPropertyChanged("mobile");
            }
        }
    }
}
