/*
 * Keeps the current login's store and user identity in static fields and reads local settings from
 * the sysparms table, where each value is found by store id and key. Each login getter prefers the
 * value set during this session. Otherwise it reads the copy saved under store 0 at the last
 * online login, so an offline start still sees the previous account and store. Store-scoped reads
 * take a store id, which LoginStore supplies as a number for the current login store. The rest
 * turns saved JSON into promotion and device lists, fills the device-setting window from the
 * device list, and maps server settings to Sysparms rows tagged Para_Set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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

        /// <summary>
        /// Session values behind the Login* properties. Assigning null or whitespace does not blank
        /// a property; it makes the getter read the saved LAST_LOGIN_* value again.
        /// </summary>
        private static string m_LoginAccount;
        private static string m_LoginCode;
        private static string m_LoginID;
        private static string m_LoginShort;

        /// <summary>
        /// 本次登录的值；本地登录时取上次联网登录保存的值
        /// </summary>
        public static string LoginAccount
        {
            get { return string.IsNullOrWhiteSpace(m_LoginAccount) ? GetSysparmKeyValue(0, Constants.LAST_LOGIN_ACCOUNT) : m_LoginAccount; }
            set { m_LoginAccount = value; }
        }

        public static string LoginCode
        {
            get { return string.IsNullOrWhiteSpace(m_LoginCode) ? GetSysparmKeyValue(0, Constants.LAST_LOGIN_CODE) : m_LoginCode; }
            set { m_LoginCode = value; }
        }

        public static string LoginID
        {
            get { return string.IsNullOrWhiteSpace(m_LoginID) ? GetSysparmKeyValue(0, Constants.LAST_LOGIN_ID) : m_LoginID; }
            set { m_LoginID = value; }
        }

        public static string LoginShort
        {
            get { return string.IsNullOrWhiteSpace(m_LoginShort) ? GetSysparmKeyValue(0, Constants.LAST_LOGIN_SHORT) : m_LoginShort; }
            set { m_LoginShort = value; }
        }

        #region 参数读取
        /// <summary>
        /// 按门店与键读取参数值，没有时返回空串
        /// </summary>
        public static string GetSysparmKeyValue(long storeid, string keyid)
        {
            // Each call opens its own connection and disposes it when the using block ends, so
            // reading several keys costs one open per key.
            using (var conn = DbUtils.getConnection())
            {
                // QueryFirstOrDefault yields null when no row matches. If several rows share a
                // store and key, the query has no ORDER BY, so which one comes back is up to the
                // database.
                string value = conn.QueryFirstOrDefault<string>("SELECT Keyvalue FROM sysparms WHERE Storeid = @storeid AND Keyid = @keyid", new { storeid, keyid });
                // Mapping null to an empty string lets callers parse or test with
                // IsNullOrWhiteSpace without a null check, but a stored empty value and a missing
                // row then look the same.
                return value ?? string.Empty;
            }
        }

        private static long LoginStore()
        {
            long storeid;
            // TryParse leaves 0 when the text is not a whole number, e.g. "12a" becomes 0, so
            // store-scoped reads then use the store-0 rows.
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
            // Offline start: use the id saved at the last online login. If that is missing too,
            // return "0" so LoginStore still parses a number.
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

        /// <summary>
        /// Unlike the Login* properties, this method, GetLoginPW and GetLoginStoreName read only
        /// the saved store-0 value and ignore anything set in this session.
        /// </summary>
        public static string GetLoginUserId()
        {
            return GetSysparmKeyValue(0, Constants.LAST_LOGIN_USERID);
        }

        public static string GetLoginCode()
        {
            return LoginCode;
        }

        public static string GetLoginAccount()
        {
            return LoginAccount;
        }

        public static string GetLoginShort()
        {
            return LoginShort;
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
            // Missing or unparsable text gives 0. Parsing follows the current culture, so "0.85"
            // reads as 0.85 only where '.' is the decimal separator.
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
        /// <summary>
        /// From here on, keys are read under the store id passed in, not under store 0. This
        /// overload takes an int, which widens to long for the query.
        /// </summary>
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
            // The data version is kept per login store, so each store reads its own
            // LAST_DATA_VERSION row.
            return GetSysparmKeyValue(LoginStore(), Constants.LAST_DATA_VERSION);
        }

        public static string GetSQLVersion()
        {
            // SQL_VERSION lives under store id -1, apart from both the store-0 login rows and real
            // store rows.
            return GetSysparmKeyValue(-1, Constants.SQL_VERSION);
        }

        /// <summary>
        /// 电子秤设置：服务器返回的键值对存为登录门店的 Para_Set 参数
        /// </summary>
        public static List<Sysparms> UpdateEleInfo(JObject data)
        {
            List<Sysparms> list = new List<Sysparms>();
            // Null gives an empty list. Nothing is saved here, so the caller must write the
            // returned rows.
            if (data == null)
            {
                return list;
            }
            long storeid = LoginStore();
            foreach (JProperty item in data.Properties())
            {
                // One row per top-level property, keyed by its name. A string value is stored as
                // its bare text without quotes, while a nested object or array is stored as JSON
                // text.
                list.Add(new Sysparms(storeid, item.Name, item.Value.ToString(), Constants.Para_Set));
            }
            return list;
        }

        /// <summary>
        /// 读取同步保存的促销信息
        /// </summary>
        public static List<promotioninfo> BuildPromotionInfo()
        {
            // Read under the current login store, so each store sees only its own saved
            // promotions.
            string json = GetSysparmKeyValue(LoginStore(), Constants.PROMOTION_INFO_JSON);
            if (string.IsNullOrWhiteSpace(json))
            {
                return new List<promotioninfo>();
            }
            // Deserializing the JSON literal null returns null, hence the fallback. Malformed JSON
            // throws to the caller.
            return JsonConvert.DeserializeObject<List<promotioninfo>>(json) ?? new List<promotioninfo>();
        }

        /// <summary>
        /// 保存后台销售设置，按 parainfo 的同名参数存为 Para_Set
        /// </summary>
        public static void UpdateSaleInfo(int storeid, salesetInfo info)
        {
            foreach (PropertyInfo p in info.GetType().GetProperties())
            {
                // Only properties declared on salesetInfo itself are saved; any inherited from a
                // base type are skipped.
                if (p.DeclaringType != typeof(salesetInfo))
                {
                    continue;
                }
                object value = p.GetValue(info, null);
                // One InsertSysParams call per property, keyed by the property name under the
                // given store. A null value is saved as an empty string, and numbers and dates
                // become text in the current culture.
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
            // The parts are joined with '|', and a missing PROCESSOR_IDENTIFIER variable adds an
            // empty part. The id changes whenever the machine name or the OS version string
            // changes, e.g. after a system update.
            string info = Environment.MachineName + "|" + Environment.OSVersion.VersionString + "|" + Environment.ProcessorCount + "|" + Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
            return EncryptionUtils.Md5(info).ToUpper();
        }

        public static string GetMachineName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// 用同步保存的硬件字典（HARDWEAR_INFO_JSON）填充设备设置窗口的各设备列表
        /// </summary>
        public static void BuildHardwearInfo()
        {
            // Re-reads the saved JSON on each call. Program.WindowDeviceSetting must already
            // exist, otherwise the first FillHardwear call fails on a null window.
            Dictionary<string, List<HardWare>> dict = ReadHardwearInfo();
            NordeRia.Ui.DeviceSetting window = Program.WindowDeviceSetting;
            // Every list is cleared even when its type is absent from the dictionary, so no
            // devices from an earlier fill remain.
            FillHardwear(window.HWinfoPRT, dict, "PRT");
            FillHardwear(window.HWinfoCSD, dict, "CSD");
            FillHardwear(window.HWinfoCBX, dict, "CBX");
            FillHardwear(window.HWinfoELC, dict, "ELC");
            FillHardwear(window.HWinfoCAR, dict, "CAR");
            FillHardwear(window.HWinfoEXP, dict, "EXP");
        }

        private static void FillHardwear(System.Collections.ObjectModel.ObservableCollection<HardWare> list, Dictionary<string, List<HardWare>> dict, string devType)
        {
            list.Clear();
            List<HardWare> items;
            if (dict.TryGetValue(devType, out items))
            {
                foreach (HardWare item in items)
                {
                    list.Add(item);
                }
            }
        }

        /// <summary>
        /// 读取保存的硬件字典，按设备类型（PRT、CSD、CBX、ELC、CAR、EXP）分组
        /// </summary>
        public static Dictionary<string, List<HardWare>> ReadHardwearInfo()
        {
            return ReadHardwearInfo(GetSysparmKeyValue(0, Constants.HARDWEAR_INFO_JSON));
        }

        /// <summary>
        /// 解析硬件字典：对象的每个键是设备类型，值是 HardWare 数组；条目带 DevType 时按 DevType 归类
        /// </summary>
        public static Dictionary<string, List<HardWare>> ReadHardwearInfo(string json)
        {
            // Keys are case-insensitive, so "prt" and "PRT" land in the same list.
            Dictionary<string, List<HardWare>> dict = new Dictionary<string, List<HardWare>>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(json))
            {
                return dict;
            }
            // A top-level array or scalar is not a JObject and yields an empty dictionary;
            // malformed JSON throws.
            Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.JsonConvert.DeserializeObject(json) as Newtonsoft.Json.Linq.JObject;
            if (data == null)
            {
                return dict;
            }
            foreach (Newtonsoft.Json.Linq.JProperty prop in data.Properties())
            {
                // Properties whose value is not an array are skipped, and so are array elements
                // that are not objects.
                Newtonsoft.Json.Linq.JArray array = prop.Value as Newtonsoft.Json.Linq.JArray;
                if (array == null)
                {
                    continue;
                }
                foreach (Newtonsoft.Json.Linq.JToken token in array)
                {
                    if (!(token is Newtonsoft.Json.Linq.JObject))
                    {
                        continue;
                    }
                    HardWare item = token.ToObject<HardWare>();
                    // An entry's own DevType wins over the key it sits under, e.g. an item with
                    // DevType ELC inside the PRT array goes to the ELC list.
                    string devType = string.IsNullOrWhiteSpace(item.DevType) ? prop.Name : item.DevType;
                    List<HardWare> list;
                    // Lists are created on first use, so only types with at least one entry appear
                    // as keys.
                    if (!dict.TryGetValue(devType, out list))
                    {
                        list = new List<HardWare>();
                        dict[devType] = list;
                    }
                    list.Add(item);
                }
            }
            return dict;
        }
        #endregion
    }
}
