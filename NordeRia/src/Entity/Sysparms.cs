/*
 * Keeps one parameter record of store id, key, value and optional type, built either from
 * arguments or from a JSON object. Unlike the neighbouring entities, its setters raise no change
 * notification.
 */
using System;
using Newtonsoft.Json.Linq;
using NordeRia.Service;

namespace NordeRia.Entity
{
    [Serializable]
    public class Sysparms : NewClass
    {
        private long m_Storeid;
        private string m_Keyid;
        private string m_Keyvalue;
        private string m_Type;

        public Sysparms() { }
        /// <summary>
        /// Leaves Type null; the four-argument overload also sets it.
        /// </summary>
        public Sysparms(long storeid, string keyid, string keyvalue)
        {
            this.Storeid = storeid;
            this.Keyid = keyid;
            this.Keyvalue = keyvalue;
        }

        public Sysparms(long storeid, string keyid, string keyvalue,string type)
        {
            this.Storeid = storeid;
            this.Keyid = keyid;
            this.Keyvalue = keyvalue;
            this.Type = type;
        }
        /// <summary>
        /// Each of the four fields is copied only when its key is present; an absent key leaves
        /// that field at its default of 0 or null.
        /// </summary>
        public Sysparms(JObject item)
        {
            if (item["storeid"] != null)
            {
                // The token is read as int and then widened to long, so a store id outside the int
                // range fails here even though Storeid is a long.
                this.Storeid = item["storeid"].ToObject<int>();
            }
            if (item["type"] != null)
            {
                this.Type = item["type"].ToString();
            }
            if (item["keyid"] != null)
            {
                this.Keyid = item["keyid"].ToString();
            }
            if (item["keyvalue"] != null)
            {
                this.Keyvalue = item["keyvalue"].ToString();
            }
        }

        public virtual long Storeid { get { return m_Storeid; } set { m_Storeid = value; } }
        public virtual string Keyid { get { return m_Keyid; } set { m_Keyid = value; } }
        public virtual string Keyvalue { get { return m_Keyvalue; } set { m_Keyvalue = value; } }
        public virtual string Type { get { return m_Type; } set { m_Type = value; } }
    }
}
