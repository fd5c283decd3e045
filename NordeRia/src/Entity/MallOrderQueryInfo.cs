/*
 * Holds the values used to filter online orders: store account, store code, order number and a
 * date range, each a string.
 */
using System;

namespace NordeRia.Entity
{
    [Serializable]
    public class MallOrderQueryInfo : NewClass
    {
        public MallOrderQueryInfo() { }
        private string m_storeaccount;
        public string storeaccount
        {
            get { return m_storeaccount; }
            set
            {
                m_storeaccount = value;
                NotifyPropertyChanged("storeaccount");
            }
        }
        private string m_storecode;
        /// <summary>
        /// Storecode uses expression-bodied accessors and raises no change notification, unlike the
        /// other properties.
        /// </summary>
        public string Storecode
        {
            get => m_storecode;
            set => m_storecode = value;
        }
        private string m_orderno;
        public virtual string orderno
        {
            get { return m_orderno; }
            set
            {
                m_orderno = value;
                NotifyPropertyChanged("orderno");
            }
        }
        /// <summary>
        /// mindate and maxdate are plain strings; nothing here parses them or checks that mindate
        /// comes before maxdate.
        /// </summary>
        private string m_mindate;
        public virtual string mindate
        {
            get { return m_mindate; }
            set
            {
                m_mindate = value;
                NotifyPropertyChanged("mindate");
            }
        }
        private string m_maxdate;
        public virtual string maxdate
        {
            get { return m_maxdate; }
            set
            {
                m_maxdate = value;
                NotifyPropertyChanged("maxdate");
            }
        }
    }
}
