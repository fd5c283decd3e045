/*
 * Records one extra barcode for a product, linking a code to a store id and a product id; it can
 * be filled from a JSON object, and none of its properties raise change notifications.
 */
using Newtonsoft.Json.Linq;
using System;

namespace NordeRia.Entity
{
    [Serializable]
    public class Goodsmultcodes : NewClass
    {
        public Goodsmultcodes() { }
        /// <summary>
        /// Every key is optional and copied only when present; the JSON key productinfoid fills
        /// Goodsid, and each id is read as an int and widened to long.
        /// </summary>
        public Goodsmultcodes(JObject item)
        {
            if (item["id"] != null)
            {
                this.Id = item["id"].ToObject<int>();
            }
            if (item["code"] != null)
            {
                this.Code = item["code"].ToString();
            }
            if (item["storeid"] != null)
            {
                this.Storeid = item["storeid"].ToObject<int>();
            }
            if (item["productinfoid"] != null)
            {
                this.Goodsid = item["productinfoid"].ToObject<int>();
            }
        }
        /// <summary>
        /// 序号
        /// </summary>
        private long m_Id;
        public virtual long Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        /// <summary>
        /// 门店序号
        /// </summary>
        private long m_Storeid;
        public virtual long Storeid
        {
            get { return m_Storeid; }
            set { m_Storeid = value; }
        }
        /// <summary>
        /// 条码
        /// </summary>
        private string m_Code;
        public virtual string Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }
        /// <summary>
        /// 商品序号
        /// </summary>
        private long m_Goodsid;
        public virtual long Goodsid
        {
            get { return m_Goodsid; }
            set { m_Goodsid = value; }
        }
    }
}
