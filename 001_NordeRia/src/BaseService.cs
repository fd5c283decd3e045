using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Dapper;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Utils;

namespace NordeRia
{
    /// <summary>
    /// 登录信息与本地参数的读取，参数保存在 sysparms 表
    /// </summary>
    public class BaseService
    {
        private static string m_LoginStoreId;
        private static string m_LoginParentStoreId;

        public static string LoginAccount { get; set; }
        public static string LoginCode { get; set; }
        public static string LoginID { get; set; }
        public static string LoginShort { get; set; }

        #region 参数读取
        /// <summary>
        /// 按门店与键读取参数值，没有时返回空串
        /// </summary>
        public static string GetSysparmKeyValue(long storeid, string keyid)
        {
            using (var conn = DbUtils.getConnection())
            {
                string value = conn.QueryFirstOrDefault<string>("SELECT Keyvalue FROM sysparms WHERE Storeid = @storeid AND Keyid = @keyid", new { storeid, keyid });
                return value ?? string.Empty;
            }
        }

        private static long LoginStore()
        {
            long storeid;
            long.TryParse(GetLoginStoreId(), out storeid);
            return storeid;
        }
        #endregion

        #region 登录信息
        public static void SetLoginStoreId(string storeid)
        {
            m_LoginStoreId = storeid;
        }

        public static void SetLoginParentStoreId(string parentstoreid)
        {
            m_LoginParentStoreId = parentstoreid;
        }

        public static string GetLoginStoreId()
        {
            if (!string.IsNullOrWhiteSpace(m_LoginStoreId))
            {
                return m_LoginStoreId;
            }
            string storeid = GetSysparmKeyValue(0, Constants.LAST_LOGIN_STORE_ID);
            return string.IsNullOrWhiteSpace(storeid) ? "0" : storeid;
        }

        public static string GetLoginParentStoreId()
        {
            if (!string.IsNullOrWhiteSpace(m_LoginParentStoreId))
            {
                return m_LoginParentStoreId;
            }
            string parentstoreid = GetSysparmKeyValue(0, Constants.LAST_LOGIN_PARENT_STORE_ID);
            return string.IsNullOrWhiteSpace(parentstoreid) ? "0" : parentstoreid;
        }

        public static string GetLoginUserId()
        {
            return GetSysparmKeyValue(0, Constants.LAST_LOGIN_USERID);
        }

        public static string GetLoginCode()
        {
            return string.IsNullOrWhiteSpace(LoginCode) ? GetSysparmKeyValue(0, Constants.LAST_LOGIN_CODE) : LoginCode;
        }

        public static string GetLoginAccount()
        {
            return string.IsNullOrWhiteSpace(LoginAccount) ? GetSysparmKeyValue(0, Constants.LAST_LOGIN_ACCOUNT) : LoginAccount;
        }

        public static string GetLoginShort()
        {
            return string.IsNullOrWhiteSpace(LoginShort) ? GetSysparmKeyValue(0, Constants.LAST_LOGIN_SHORT) : LoginShort;
        }

        public static string GetLoginPW()
        {
            return GetSysparmKeyValue(0, Constants.LAST_LOGIN_PW);
        }

        public static string GetLoginStoreName()
        {
            return GetSysparmKeyValue(0, Constants.LAST_LOGIN_STORE_NAME);
        }

        public static decimal GetMinDiscount()
        {
            decimal discount;
            return decimal.TryParse(GetSysparmKeyValue(0, Constants.MIN_DISCOUNT), out discount) ? discount : 0;
        }

        public static string GetICCardAuthCode()
        {
            return GetSysparmKeyValue(0, Constants.ICCARD_AUTH_CODE);
        }

        public static string GetCashierInterId()
        {
            return GetSysparmKeyValue(0, Constants.CashierEnterId);
        }
        #endregion

        #region 门店参数
        public static string GetStoreCode(int storeid)
        {
            return GetSysparmKeyValue(storeid, Constants.StoreCode);
        }

        public static string GetDeviceCode(long storeid)
        {
            return GetSysparmKeyValue(storeid, Constants.DEVICE_CODE);
        }

        public static string GetLastAddMoneyNo(long storeid)
        {
            return GetSysparmKeyValue(storeid, Constants.LAST_ADDMONEY_NO);
        }

        public static string GetVipMoney(long storeid)
        {
            return GetSysparmKeyValue(storeid, Constants.VIP_MONEY);
        }

        public static string GetWoSaiStoreId(long storeid)
        {
            return GetSysparmKeyValue(storeid, Constants.WOSAI_STOREID);
        }

        public static string GetWoSaiAppId(long storeid)
        {
            return GetSysparmKeyValue(storeid, Constants.WOSAI_APP_ID);
        }

        public static string GetWoSaiAppKey(long storeid)
        {
            return GetSysparmKeyValue(storeid, Constants.WOSAI_APP_KEY);
        }

        public static string GetWoSaiChannelCode(long storeid)
        {
            return GetSysparmKeyValue(storeid, Constants.WOSAI_CHANNEL_CODE);
        }

        public static string GetWoSaiTerminalSN(long storeid)
        {
            return GetSysparmKeyValue(storeid, Constants.WOSAI_TERMINAL_SN);
        }

        public static string GetWoSaiTerminalKey(long storeid)
        {
            return GetSysparmKeyValue(storeid, Constants.WOSAI_TERMINAL_KEY);
        }

        public static string GetClientSynVersion()
        {
            return GetSysparmKeyValue(LoginStore(), Constants.LAST_DATA_VERSION);
        }

        public static string GetSQLVersion()
        {
            return GetSysparmKeyValue(-1, Constants.SQL_VERSION);
        }

        /// <summary>
        /// 保存后台销售设置，按 parainfo 的同名参数存为 Para_Set
        /// </summary>
        public static void UpdateSaleInfo(int storeid, salesetInfo info)
        {
            foreach (PropertyInfo p in info.GetType().GetProperties())
            {
                if (p.DeclaringType != typeof(salesetInfo))
                {
                    continue;
                }
                object value = p.GetValue(info, null);
                DbService.InsertSysParams(new Sysparms(storeid, p.Name, value == null ? "" : value.ToString(), Constants.Para_Set));
            }
        }
        #endregion

        #region 设备
        /// <summary>
        /// 本机硬件标识：机器名、系统与处理器信息的 MD5
        /// </summary>
        public static string GetHWUniqueID()
        {
            string info = Environment.MachineName + "|" + Environment.OSVersion.VersionString + "|" + Environment.ProcessorCount + "|" + Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
            return EncryptionUtils.Md5(info).ToUpper();
        }

        public static string GetMachineName()
        {
            return Environment.MachineName;
        }
        #endregion
    }
}
