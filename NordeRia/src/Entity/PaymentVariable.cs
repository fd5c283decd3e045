/*
 * Holds four decimal amounts (Receivable, Received, Duein, Change), an entered text value, a card
 * string and a chosen payment method. None of the amounts is derived from another here, so each
 * must be set separately. The four amounts and Now pass their own name to NotifyPropertyChanged on
 * every set, while Card and paymethod only store the value.
 */
using System;
using NordeRia.Service;
using NordeRia.Entity;

namespace NordeRia.Entity
{
	[Serializable]
	public class PaymentVariable : NewClass
    {
        private decimal m_receivable;
        public virtual decimal Receivable
        {
            get { return m_receivable; }
            set { m_receivable = value; NotifyPropertyChanged("Receivable"); }
        }

        
        private decimal m_received;
        public virtual decimal Received
        {
            get { return m_received; }
            set { m_received = value; NotifyPropertyChanged("Received"); }
        }

        private decimal m_duein;
        public virtual decimal Duein
        {
            get { return m_duein; }
            set { m_duein = value; NotifyPropertyChanged("Duein"); }
        }

        private decimal m_change;
        public virtual decimal Change
        {
            get { return m_change; }
            set { m_change = value; NotifyPropertyChanged("Change"); }
        }

        private string m_now = "00";
        public virtual string Now
        {
            get { return m_now; }
            // Blank or whitespace-only input is replaced by "00". Any other value is stored
            // untrimmed, so " 7 " stays " 7 ". A null value throws from Trim before anything is
            // stored or notified.
            set 
            {
                if (value.Trim() == string.Empty)
                    m_now = "00";
                else
                    m_now = value; 
                NotifyPropertyChanged("Now");
            }
        }

        private string m_Card = "";
        public virtual string Card
        {
            get { return m_Card; }
            set { m_Card = value; }
        }

        private paymentmethod m_paymethod;
        public virtual paymentmethod paymethod
        {
            get { return m_paymethod; }
            set { m_paymethod = value; }
        }

        public PaymentVariable()
            : base()
        { }
    }
}
