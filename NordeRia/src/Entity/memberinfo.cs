/*
 * Holds one member account as a bindable record, built empty or from a JSON object. The JSON
 * constructor fills the profile, points, balance and status fields; the store ids, Id, levelcode
 * and the nullable reward fields are left for callers to set. Properties that JSON fills notify on
 * change, while the store, Id and nullable properties do not. The code and sex fields start with
 * initial values, so an object without those keys keeps them instead of null.
 */
using Newtonsoft.Json.Linq;
using System;

namespace NordeRia.Entity
{
   [Serializable]
   public class memberinfo : NewClass
    {
        public memberinfo() { }
        /// <summary>
        /// Only "userid" is read unconditionally, so an object without it throws at the ToObject
        /// call; every other key is copied only when present. Unlike Goods there is no blank check,
        /// so a present numeric key is always passed to ToObject.
        /// </summary>
        public memberinfo(JObject item)
        {
            this.userid = item["userid"].ToObject<int>();
            if (item["code"] != null)
            {
                // Writes the field directly instead of going through the code property, so no
                // change notification is raised for code here.
                this.m_code = item["code"].ToString();
            }
            if (item["name"] != null)
            {
                this.name = item["name"].ToString();
            }
            if (item["level"] != null)
            {
                this.level = item["level"].ToString();
            }
            if (item["mobile"] != null)
            {
                this.mobile = item["mobile"].ToString();
            }
            if (item["sex"] != null)
            {
                this.sex = item["sex"].ToString();
            }
            if (item["birthday"] != null)
            {
                this.birthday = item["birthday"].ToString();
            }
            if (item["email"] != null)
            {
                this.email = item["email"].ToString();
            }
            if (item["totalpoint"] != null)
            {
                // totalpoint and useablepoint are separate counts read as given; nothing here
                // keeps useablepoint at or below totalpoint.
                this.totalpoint = item["totalpoint"].ToObject<int>();
            }
            if (item["useablepoint"] != null)
            {
                this.useablepoint = item["useablepoint"].ToObject<int>();
            }
            if (item["pwd"] != null)
            {
                this.pwd = item["pwd"].ToString();
            }
            if (item["nowmoney"] != null)
            {
                // nowmoney and paymoney convert straight from the token with ToObject<decimal>.
                this.nowmoney = item["nowmoney"].ToObject<decimal>();
            }
            if (item["paycount"] != null)
            {
                this.paycount = item["paycount"].ToObject<int>();
            }
            if (item["paymoney"] != null)
            {
                this.paymoney = item["paymoney"].ToObject<decimal>();
            }
            if (item["status"] != null)
            {
                this.status = item["status"].ToObject<int>();
            }
            if (item["devicecode"] != null)
            {
                this.devicecode = item["devicecode"].ToString();
            }
            if (item["usercode"] != null)
            {
                this.usercode = item["usercode"].ToString();
            }
        }
        /// <summary>
        /// Storeid and ParentStoreid are plain properties with no notification and are not read
        /// from JSON.
        /// </summary>
        private int m_storeid;
        public int Storeid
        {
            get { return m_storeid; }
            set { m_storeid = value; }
        }
        //父级门店
        private int m_parentstoreid;
        public int ParentStoreid
        {
            get { return m_parentstoreid; }
            set
            {
                m_parentstoreid = value;
            }
        }


        /// <summary>
        /// Id is distinct from userid, which is the value the JSON constructor fills; Id stays 0
        /// unless set.
        /// </summary>
        private int m_id;
        public virtual int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        /// <summary>
        /// prefetype, percent and Rechargetotal are nullable, so null means no value was given,
        /// distinct from 0; none is filled from JSON and none notifies.
        /// </summary>
        private int? m_prefetype;
        public virtual int? prefetype
        {
            get { return m_prefetype; }
            set { m_prefetype = value; }
        }
        /// <summary>
        /// 积分奖励比率
        /// </summary> 
        private int? m_percent;
        public virtual int? percent
        {
            get { return m_percent; }
            set { m_percent = value; }
        }
        /// <summary>
        /// 充值总金额
        /// </summary>
        private decimal? m_rechargetotal;
        public virtual decimal? Rechargetotal
        {
            get { return m_rechargetotal; }
            set { m_rechargetotal = value; }
        }

        private int m_userid;
        public virtual int userid
        {
            get { return m_userid; }
            set
            {
                m_userid = value;
                NotifyPropertyChanged("userid");
            }
        }
        /// <summary>
        /// Starts as an empty string, so a member built from JSON without a code key keeps ""
        /// instead of null.
        /// </summary>
        private string m_code = "";
        public virtual string code
        {
            get { return m_code; }
            set
            {
                m_code = value;
                NotifyPropertyChanged("code");
            }
        }
        private string m_name;
        public virtual string name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                NotifyPropertyChanged("name");
            }
        }
        private string m_level;
        public virtual string level
        {
            get { return m_level; }
            set
            {
                m_level = value;
                NotifyPropertyChanged("level");
            }
        }

        /// <summary>
        /// levelcode has no JSON key in the constructor and stays null unless a caller sets it;
        /// level is read separately.
        /// </summary>
        private string m_levelcode;
        public virtual string levelcode
        {
            get { return m_levelcode; }
            set
            {
                m_levelcode = value;
                NotifyPropertyChanged("levelcode");
            }
        }
        private string m_mobile;
        public virtual string mobile
        {
            get { return m_mobile; }
            set
            {
                m_mobile = value;
                NotifyPropertyChanged("mobile");
            }
        }
        /// <summary>
        /// sex starts with a fixed default text, which stays in place when the JSON has no sex key
        /// or when the empty constructor is used.
        /// </summary>
        private string m_sex = "男";
        public virtual string sex
        {
            get { return m_sex; }
            set
            {
                m_sex = value;
                NotifyPropertyChanged("sex");
            }
        }

        private string m_birthday;
        public virtual string birthday
        {
            get { return m_birthday; }
            set
            {
                m_birthday = value;
                NotifyPropertyChanged("birthday");
            }
        }

        private string m_email;
        public virtual string email
        {
            get { return m_email; }
            set
            {
                m_email = value;
                NotifyPropertyChanged("email");
            }
        }
        private int m_totalpoint;
        public virtual int totalpoint
        {
            get { return m_totalpoint; }
            set
            {
                m_totalpoint = value;
                NotifyPropertyChanged("totalpoint");
            }
        }
        private int m_useablepoint;
        public virtual int useablepoint
        {
            get { return m_useablepoint; }
            set
            {
                m_useablepoint = value;
                NotifyPropertyChanged("useablepoint");
            }
        }

        private string m_pwd;
        public virtual string pwd
        {
            get { return m_pwd; }
            set
            {
                m_pwd = value;
                NotifyPropertyChanged("pwd");
            }
        }
        private decimal m_nowmoney;
        public virtual decimal nowmoney
        {
            get { return m_nowmoney; }
            set
            {
                m_nowmoney = value;
                NotifyPropertyChanged("nowmoney");
            }
        }
        private int m_paycount;
        public virtual int paycount
        {
            get { return m_paycount; }
            set
            {
                m_paycount = value;
                NotifyPropertyChanged("paycount");
            }
        }
        private decimal m_paymoney;
        public virtual decimal paymoney
        {
            get { return m_paymoney; }
            set
            {
                m_paymoney = value;
                NotifyPropertyChanged("paymoney");
            }
        }
        /// <summary>
        /// status is an int read with ToObject&lt;int&gt;; its values are not interpreted anywhere
        /// here.
        /// </summary>
        private int m_status;
        public virtual int status
        {
            get { return m_status; }
            set
            {
                m_status = value;
                NotifyPropertyChanged("status");
            }
        }
        /// <summary>
        /// 添加设备
        /// </summary>
        private string m_devicecode;
        public virtual string devicecode
        {
            get { return m_devicecode; }
            set
            {
                m_devicecode = value;
                NotifyPropertyChanged("devicecode");
            }
        }
        private string m_usercode;
        public virtual string usercode
        {
            get { return m_usercode; }
            set
            {
                m_usercode = value;
                NotifyPropertyChanged("usercode");
            }
        }
    }
}
