/*
 * A serializable bill record for data binding. Each property setter stores its value and then
 * calls NotifyPropertyChanged with the property's name, so every assignment raises a change
 * notice, even when the value is unchanged. The constructors set values through these properties.
 */
using System;
using System.Data;
using NordeRia.Utils;

namespace NordeRia.Entity
{
    /// <summary>
    /// Bill record. The three-argument constructor fills bill number, store and member code; the
    /// rest keep their defaults.
    /// </summary>
    [Serializable]
    public class Billinfo : NewClass
    {
        private Int32 m_Id;
        private Int32 m_rowno;
        private Int64 m_Storeid;
        private Int64 m_Branchid;
        private String m_Billno;
        private String m_membercode;
        /// <summary>
        /// Decimal holds amounts in base ten, so a value like 25.50 stays exact instead of picking
        /// up binary rounding error.
        /// </summary>
        private Decimal m_Salemoney;
        /// <summary>
        /// Reads DateTime.MinValue until set.
        /// </summary>
        private DateTime m_CreateTime;

        public virtual String membercode
        {
            get { return m_membercode; }
            set
            {
                m_membercode = value;
                NotifyPropertyChanged("membercode");
            }
        }

        public virtual Int32 Id
        {
            get { return m_Id; }
            set
            {
                m_Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        public virtual Int32 rowno
        {
            get { return m_rowno; }
            set
            {
                m_rowno = value;
                NotifyPropertyChanged("rowno");
            }
        }

        public virtual Int64 Storeid
        {
            get { return m_Storeid; }
            set
            {
                m_Storeid = value;
                NotifyPropertyChanged("Storeid");
            }
        }

        public virtual Int64 Branchid
        {
            get { return m_Branchid; }
            set
            {
                m_Branchid = value;
                NotifyPropertyChanged("Branchid");
            }
        }

        public virtual String Billno
        {
            get { return m_Billno; }
            set
            {
                m_Billno = value;
                NotifyPropertyChanged("Billno");
            }
        }

        public virtual Decimal Salemoney
        {
            get { return m_Salemoney; }
            set
            {
                m_Salemoney = value;
                NotifyPropertyChanged("Salemoney");
            }
        }

        public virtual DateTime CreateTime
        {
            get { return m_CreateTime; }
            set
            {
                m_CreateTime = value;
                NotifyPropertyChanged("CreateTime");
            }
        }

        public Billinfo()
        {
        }

        public Billinfo(String billno, Int64 storeid, String Membercode)
        {
            // These go through the properties rather than the fields, so each of the three
            // assignments raises its own change notice.
            Billno = billno;
            Storeid = storeid;
            membercode = Membercode;
        }
        /// <summary>
        /// Reads columns by position, so the row must be ordered Id, Storeid, Branchid, Billno,
        /// Salemoney. Example: (7, 12, 3, "B001", 25.50) gives Id 7, Storeid 12, Branchid 3, Billno
        /// "B001", Salemoney 25.50. membercode, rowno and CreateTime are not read.
        /// </summary>
        public Billinfo(DataRowView info)
        {
            // A DBNull column skips its setter, so that property keeps its default (0, null or 0m)
            // and raises no notice. For example, a null Branchid leaves Branchid at 0.
            if (info.Row[0] != DBNull.Value)
            {
                // Convert throws FormatException for text that isn't a number.
                Id = Convert.ToInt32(info.Row[0]);
            }
            // Int64 holds ids past the Int32 range. A value beyond Int64 makes Convert throw
            // OverflowException.
            if (info.Row[1] != DBNull.Value)
            {
                Storeid = Convert.ToInt64(info.Row[1]);
            }
            if (info.Row[2] != DBNull.Value)
            {
                Branchid = Convert.ToInt64(info.Row[2]);
            }
            if (info.Row[3] != DBNull.Value)
            {
                // ToString accepts any column type, so a numeric bill number 1001 becomes "1001".
                Billno = info.Row[3].ToString();
            }
            if (info.Row[4] != DBNull.Value)
            {
                // A text value is parsed with the current culture, so "25,50" reads as 25.50 only
                // where the comma is the decimal separator.
                Salemoney = Convert.ToDecimal(info.Row[4]);
            }
        }
    }
	
}
