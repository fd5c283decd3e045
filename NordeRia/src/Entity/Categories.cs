/*
 * Holds one goods category with its store, code, parent id and level, and a child list that starts
 * empty so a category tree can be filled in by adding sub-categories. A category can be built
 * empty or from a JSON object in which only "id" must be present. Only IsSelected raises a change
 * notification; the other setters just store their values.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
namespace NordeRia.Entity
{
    /// <summary>
    ///Categories 的摘要说明
    ///</summary>
    [Serializable]
    public class Categories : NewClass
    {
        private bool m_isselected;
        private long m_Id;
        private long m_Storeid;
        private string m_Name;
        private string m_Code;
        private long m_Pid;
        private long m_Level;
        /// <summary>
        /// Created empty by both constructors, but the public setter can later replace it with
        /// another list or null.
        /// </summary>
        private ObservableCollection<Categories> m_CategoriesList;
        public ObservableCollection<Categories> CategoriesList
        {
            get { return this.m_CategoriesList; }
            set { this.m_CategoriesList = value; }
        }
        public Categories() { if (this.m_CategoriesList == null) { this.m_CategoriesList = new ObservableCollection<Categories>(); } }


        /// <summary>
        /// Reads "id" unconditionally, so a missing key leaves a null token and the ToObject call
        /// throws. "name", "storeid", "code", "pId" and "level" are optional and matched
        /// case-sensitively, so a key spelled "pid" is skipped and Pid stays 0. Numbers are
        /// converted to int first and then widened to long.
        /// </summary>
        public Categories(JObject item)
        {
            if (this.m_CategoriesList == null) { this.m_CategoriesList = new ObservableCollection<Categories>(); }
            this.Id = item["id"].ToObject<int>();
            if (item["name"] != null)
            {
                this.Name = item["name"].ToString();
            }
            if (item["storeid"] != null)
            {
                this.Storeid = item["storeid"].ToObject<int>();
            }
            if (item["code"] != null)
            {
                this.Code = item["code"].ToString();
            }
            if (item["pId"] != null)
            {
                this.Pid = item["pId"].ToObject<int>();
            }
            if (item["level"] != null)
            {
                this.Level = item["level"].ToObject<int>();
            }
            
        }

        /// <summary>
        /// Id
        /// </summary>		
        public virtual long Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        /// <summary>
        /// 门店Id
        /// </summary>		
        public virtual long Storeid
        {
            get { return m_Storeid; }
            set { m_Storeid = value; }
        }
        /// <summary>
        /// 类别描述
        /// </summary>		
        public virtual string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        /// <summary>
        /// 分类编号
        /// </summary>		
        public virtual string Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }
        /// <summary>
        /// 父Id
        /// </summary>		
        public virtual long Pid
        {
            get { return m_Pid; }
            set { m_Pid = value; }
        }
        /// <summary>
        /// 层级(1,2,3)
        /// </summary>		
        public virtual long Level
        {
            get { return m_Level; }
            set { m_Level = value; }
        }
        public bool IsSelected
        {
            get
            {
                return m_isselected;
            }
            set
            {
                m_isselected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

    }
}
