/*
 * Pairs a function, given as EnumShortKeyCH and EnumShortKeyEN values, with a WPF keyboard Key,
 * plus an id and a selection flag; each setter passes the property name to NotifyPropertyChanged.
 */
using System;
using System.Windows.Input;
using NordeRia.Service;
namespace NordeRia.Entity
{
    [Serializable]
    public class shortcutkeyinfo : NewClass
    {

        private int m_Id;
        public virtual int Id { get { return m_Id; } set { m_Id = value; NotifyPropertyChanged("Id"); } }

        private EnumShortKeyCH m_FunCh;
        public virtual EnumShortKeyCH FunCh { get { return m_FunCh; } set { m_FunCh = value; NotifyPropertyChanged("FunCh"); } }

        private EnumShortKeyEN m_FunEn;
        public virtual EnumShortKeyEN FunEn { get { return m_FunEn; } set { m_FunEn = value; NotifyPropertyChanged("FunEn"); } }

        private Key m_ShortCutKey;
        public virtual Key ShortCutKey { get { return m_ShortCutKey; } set { m_ShortCutKey = value; NotifyPropertyChanged("ShortCutKey"); } }

        private bool m_isselected;
        /// <summary>
        /// Unlike the other properties, IsSelected is not virtual, so subclasses cannot override
        /// it.
        /// </summary>
        public bool IsSelected { get { return m_isselected; } set { m_isselected = value; NotifyPropertyChanged("IsSelected"); } }
    }
}
