/*
 * Holds a flat product record with user, store, code, name, two prices and a type id; every
 * property is a plain get and set with no change notification.
 */
using System;

namespace NordeRia.Entity
{
    [Serializable]
    public class ServerGoods : NewClass
    {
        public ServerGoods()
        {

        }
        /// <summary>
        /// Ids here are int, while Goods keeps storeid and typeid as long, so copying those from
        /// Goods needs a narrowing cast.
        /// </summary>
        private int m_userid;
        public virtual int userid
        {
            get { return m_userid; }
            set { m_userid = value; }
        }
        private int m_storeid;
        public virtual int storeid
        {
            get { return m_storeid; }
            set { m_storeid = value; }
        }
        private string m_code;
        public virtual string code
        {
            get { return m_code; }
            set { m_code = value; }
        }
        private string m_name;
        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        private decimal m_importprice;
        public virtual decimal importprice
        {
            get { return m_importprice; }
            set { m_importprice = value; }
        }
        private decimal m_sellprice;
        public virtual decimal sellprice
        {
            get { return m_sellprice; }
            set { m_sellprice = value; }
        }
        private int m_typeid;
        public virtual int typeid
        {
            get { return m_typeid; }
            set { m_typeid = value; }
        }
    }
}
