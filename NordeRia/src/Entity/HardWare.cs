/*
 * Holds the settings of one attached device as bindable strings and string lists. The constructor
 * sets nothing, so every property starts as null until a caller assigns it. Each setter replaces
 * the whole value and calls the base NotifyPropertyChanged with the property's name.
 */
using System;
using System.Collections.Generic;

namespace NordeRia.Entity
{
    [Serializable]
    public class HardWare : NewClass
    {
        public HardWare()
        {
        }
        private string m_name;
        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                NotifyPropertyChanged("Name");
            }
        }
        /// <summary>
        /// ReceiptLength is kept as text; nothing here parses it into a number.
        /// </summary>
        private string m_ReceiptLength;
        public string ReceiptLength
        {
            get { return m_ReceiptLength; }
            set
            {
                m_ReceiptLength = value;
                NotifyPropertyChanged("ReceiptLength");
            }
        }
        /// <summary>
        /// List properties notify only when a new list is assigned; adding to or removing from an
        /// existing List&lt;string&gt; raises nothing, so a bound view refreshes only after a fresh
        /// list is set.
        /// </summary>
        private List<string> m_ports;
        public List<string> Ports
        {
            get { return m_ports; }
            set
            {
                m_ports = value;
                NotifyPropertyChanged("Ports");
            }
        }
        private string m_cutpageCmd;
        public string CutpageCmd
        {
            get { return m_cutpageCmd; }
            set
            {
                m_cutpageCmd = value;
                NotifyPropertyChanged("CutpageCmd");
            }
        }
        /// <summary>
        /// OpenCashierBoxCmd, Baud and ExpFormat are lists too and follow the same rule as Ports.
        /// </summary>
        private List<string> m_openCashierBoxCmd;
        public List<string> OpenCashierBoxCmd
        {
            get { return m_openCashierBoxCmd; }
            set
            {
                m_openCashierBoxCmd = value;
                NotifyPropertyChanged("OpenCashierBoxCmd");
            }
        }
        private string m_elcCmd;
        public string ElcCmd
        {
            get { return m_elcCmd; }
            set
            {
                m_elcCmd = value;
                NotifyPropertyChanged("ElcCmd");
            }
        }
        private string m_startCmd;
        public string StartCmd
        {
            get { return m_startCmd; }
            set
            {
                m_startCmd = value;
                NotifyPropertyChanged("StartCmd");
            }
        }
        private string m_endCmd;
        public string EndCmd
        {
            get { return m_endCmd; }
            set
            {
                m_endCmd = value;
                NotifyPropertyChanged("EndCmd");
            }
        }
        private List<string> m_baud;
        public List<string> Baud
        {
            get { return m_baud; }
            set
            {
                m_baud = value;
                NotifyPropertyChanged("Baud");
            }
        }
        private string m_devType;
        public string DevType
        {
            get { return m_devType; }
            set
            {
                m_devType = value;
                NotifyPropertyChanged("DevType");
            }
        }
        private List<string> m_expFormat;
        public List<string> ExpFormat
        {
            get { return m_expFormat; }
            set
            {
                m_expFormat = value;
                NotifyPropertyChanged("ExpFormat");
            }
        }
    }
}
