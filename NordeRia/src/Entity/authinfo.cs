/*
 * Pairs a name with a true or false Auth flag, notifying bindings when either changes.
 */
using System;
using NordeRia.Utils;

namespace NordeRia.Entity
{
    [Serializable]
    public class authinfo: NewClass
    {
		private String m_name;
        private Boolean m_Auth;		


        public String Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public Boolean Auth
        {
            get { return m_Auth; }
            set
            {
                m_Auth = value;
                NotifyPropertyChanged("Auth");
            }
        }

        public authinfo()
        {
        }

        /// <summary>
        /// Auth keeps its default of false until it is set.
        /// </summary>
        public authinfo(String name)
        {
            Name = name;
        }

    }
}
