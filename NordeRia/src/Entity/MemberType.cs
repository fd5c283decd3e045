/*
 * Holds one member-type record as six settable properties. Each setter stores the value in its
 * backing field and then calls NotifyPropertyChanged with that property's name. Nothing is
 * validated. The constructor sets nothing, so the five strings start null and Percent starts 0.
 */
using System;


namespace NordeRia.Entity
{

    [Serializable]
    public class MemberType : NewClass
    {

        #region 字段类型

        /// <summary>
        /// Percent is the only non-string field. An unset record reads 0, which looks the same as
        /// an explicit 0.
        /// </summary>
        private int m_Percent;
        private string m_Name;
        private string m_Userid;
        private string m_Prefetype;
        private string m_Code;
        private string m_id;

        #endregion 字段类型

        public MemberType()
        {

        }
        public string Prefetype
        {
            get
            {
                return this.m_Prefetype;
            }
            set
            {
                this.m_Prefetype = value;
                this.NotifyPropertyChanged("Prefetype");
            }
        }
        public string Code
        {
            get
            {
                return this.m_Code;
            }
            set
            {
                this.m_Code = value;
                this.NotifyPropertyChanged("Code");
            }
        }
        public string id
        {
            get
            {
                return this.m_id;
            }
            set
            {
                this.m_id = value;
                // The literal "id" matches the lowercase property name, so renaming the property
                // means changing this string too.
                this.NotifyPropertyChanged("id");
            }
        }
        public string Userid
        {
            get
            {
                return this.m_Userid;
            }
            set
            {
                this.m_Userid = value;
                this.NotifyPropertyChanged("Userid");
            }
        }
        public string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
                this.NotifyPropertyChanged("Name");
            }
        }
        public int Percent
        {
            get
            {
                return this.m_Percent;
            }
            set
            {
                this.m_Percent = value;
                this.NotifyPropertyChanged("Percent");
            }
        }
    }
}
