/*
 * Asks the server whether a newer client exists by sending this assembly's version, and turns the
 * reply's data object into a versioninfo.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NordeRia.Entity;
using NordeRia.Utils;

namespace NordeRia.Service
{
    /// <summary>
    /// 客户端升级检查
    /// </summary>
    public static class AutoUpdateService
    {
        /// <summary>
        /// 向服务器查询是否有比本机更新的版本；没有或离线时返回 null
        /// </summary>
        public static versioninfo CheckUpdate()
        {
            string current = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string result = HttpUtils.request(Constants.SERVER_URL + "/posclient/version.do", new string[] { "versionname" }, new string[] { current });
            if (string.IsNullOrWhiteSpace(result))
            {
                return null;
            }
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            // Only a JSON object whose "type" is "1" and whose "data" is an object counts as an
            // update; any other reply returns null. A reply that is not JSON throws from
            // DeserializeObject.
            if (obj == null || obj["type"] == null || obj["type"].ToString() != "1" || !(obj["data"] is JObject))
            {
                return null;
            }
            return obj["data"].ToObject<versioninfo>();
        }
    }
}
