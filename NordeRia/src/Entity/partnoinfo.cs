/*
 * Holds a code together with an integer Id and rowno. Each property stores its value and calls
 * NotifyPropertyChanged with its own name. Both integers start at 0 and code starts null, since
 * the constructor sets nothing.
 */
using System;

namespace NordeRia.Entity
{
    ///<summary>
    ///partnoinfo
    ///</summary>
    [Serializable]
    public class partnoinfo : NewClass
    {

        #region 字段类型

        private int m_Id ;
        /// <summary>
        /// rowno and Id are independent. Nothing here keeps rowno unique or ordered, so any
        /// numbering is up to the code that fills it.
        /// </summary>
        private int m_rowno ;
        private string m_code ;

        #endregion 字段类型

        public partnoinfo()
        {

        }

        /// <summary>
        /// 券号码
        /// </summary>
        /// <returns></returns>
        virtual public string code
        {
            get
            {
                return m_code;
            }
            set
            {
                m_code = value;
                this.NotifyPropertyChanged("code");
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        /// <returns></returns>
        virtual public int Id
        {
            get
            {
                return m_Id;
            }
            set
            {
                m_Id = value;
                this.NotifyPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Row number.
        /// </summary>
        virtual public int rowno
        {
            get
            {
                return m_rowno;
            }
            set
            {
                m_rowno = value;
                this.NotifyPropertyChanged("rowno");
            }
        }
    }
}
