/*
 * Exchanges data with the server for the point-of-sale client: it pulls brands, categories,
 * barcodes, members, cashiers, employees, orders, stock, promotions and settings, and pushes
 * sales, passwords, goods and gift exchanges. Each method builds a URL from Constants.SERVER_URL,
 * sends two parallel arrays of parameter names and values through HttpUtils.request, and parses
 * the text reply as a JObject carrying "type", "msg" and "data". isSuccess accepts a reply only
 * when "type" reads "1". Store, parent-store and user ids come from the BaseService login getters.
 * Results go into new lists, into collections the caller passes in, or into local database flags
 * through DbService.
 */
using NordeRia;
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

/// <summary>
/// 与服务器同步
/// </summary>
public class ClientSynRequest : BaseService
{
    public ClientSynRequest()
    {
    }

    /// <summary>
    /// Static, so one value is shared by every caller in the process rather than held per instance.
    /// </summary>
    public static string interid { get; set; }

    /// <summary>
    /// 与服务器进行同步数据操作
    /// </summary>
    public static void CheckVersion()
    {
        //1.同步品牌列表        
        string storeIdStr = GetLoginStoreId();
        string[] value = new string[] { storeIdStr };
        // Same endpoint as CheckBranchs, but sent with the store id alone and no page or pagesize
        // parameters.
        string url = Constants.SERVER_URL + "/product/brand/list.do";
        string result = HttpUtils.request(url, new string[]
            {
                "storeid"
            }, value);
        // An empty or whitespace reply skips parsing entirely, so nothing is thrown for a missing
        // answer.
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            isSuccess(obj);
        }
    }

    public static void CheckBranchs(int page, int pagesize)
    {
        //1.同步品牌列表        
        string storeIdStr = GetLoginStoreId();
        // Values line up by position with the names below: store id, then page and pagesize as
        // decimal text.
        string[] value = new string[] { storeIdStr, page.ToString(), pagesize.ToString() };
        string url = Constants.SERVER_URL + "/product/brand/list.do";
        string result = HttpUtils.request(url, new string[]
            {
                "storeid","page", "pagesize"
            }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            isSuccess(obj);
        }
    }

    /// <summary>
    /// 分类
    /// </summary>
    /// <param name="page"></param>
    /// <param name="pageSize"></param>
    /// <returns></returns>
    public static List<Categories> CheckTypes(int page, int pageSize)
    {
        //1.同步分类数据        
        List<Categories> categories = new List<Categories>();
        // Categories are requested by the login store id, one page at a time; callers loop over
        // pages.
        string storeIdStr = GetLoginStoreId();
        string[] value = new string[] { storeIdStr, page.ToString(), pageSize.ToString() };
        string url = Constants.SERVER_URL + "/product/type/list.do";
        string result = HttpUtils.request(url, new string[]
        {
            "storeid", "page", "pagesize"
        }, value);
        // On an empty reply or a failed "type" the list created above is returned empty, so
        // callers cannot tell a failure from an empty page.
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            JToken type = obj["type"];
            JToken msg = obj["msg"];
            if (isSuccess(obj))
            {
                // "data" must be an array here; if it is absent, array is null and Count throws,
                // unlike CheckProductMultcodes, which checks for null.
                JArray array = obj["data"] as JArray;
                int count = array.Count;
                foreach (JObject item in array)
                {
                    // Each element is turned into a Categories through its JObject constructor
                    // rather than through ToObject.
                    Categories category = new Categories(item);
                    categories.Add(category);
                }
            }
        }
        return categories;
    }

    /// <summary>
    /// 条码
    /// </summary>
    /// <param name="page"></param>
    /// <param name="pageSize"></param>
    /// <returns></returns>
    public static List<Goodsmultcodes> CheckProductMultcodes(int page, int pageSize)
    {
        List<Goodsmultcodes> codes = new List<Goodsmultcodes>();
        string storeIdStr = GetLoginStoreId();
        string parentStoreid = GetLoginParentStoreId();
        // Barcodes are requested by parent store id only, so every store under one parent receives
        // the same codes.
        string[] value = new string[] { parentStoreid, page.ToString(), pageSize.ToString() };
        string url = Constants.SERVER_URL + "/product/info/getProductBarCode.do";
        string result = HttpUtils.request(url, new string[]
        {
            "parentstoreid", "page", "pagesize"
        }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            JToken type = obj["type"];
            JToken msg = obj["msg"];
            if (isSuccess(obj))
            {
                JArray array = obj["data"] as JArray;
                // A missing or non-array "data" is tolerated here and yields an empty list.
                if (array != null)
                {
                    foreach (JObject item in array)
                    {
                        Goodsmultcodes code = new Goodsmultcodes(item);
                        codes.Add(code);
                    }
                }
            }
        }
        return codes;
    }

    //判断是否成功
    static bool isSuccess(JObject obj)
    {
        JToken type = obj["type"];
        JToken msg = obj["msg"];
        // "type" is compared as text, so both the JSON number 1 and the string "1" count as
        // success; any other value or a missing key gives false. A null obj, as when the reply is
        // not a JSON object, makes the indexer throw.
        if (type != null && "1".Equals(type.ToString()))
        {
            return true;
        }
        return false;
    }

    //查询用户列表
    public static List<memberinfo> CheckMembers(int page, int pageSize)
    {
        List<memberinfo> members = new List<memberinfo>();
        //登录人ID
        string loginUserId = GetLoginUserId();
        //门店ID
        string storeIdStr = GetLoginStoreId();
        string parentStoreid = GetLoginParentStoreId();
        // Null store ids are sent as empty strings; the order here is page, pagesize, storeid,
        // parentstoreid, matching the names below rather than the order used by the other list
        // methods.
        string[] value = new string[] { page.ToString(), pageSize.ToString(), storeIdStr ?? "", parentStoreid ?? "" };
        string url = Constants.SERVER_URL + "/memberinfo/getMemberList.do";
        string result = HttpUtils.request(url, new string[]
            {
                "page", "pagesize","storeid","parentstoreid"
            }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            JToken type = obj["type"];
            JToken msg = obj["msg"];
            if (isSuccess(obj))
            {
                JArray array = obj["data"] as JArray;
                int count = array.Count;
                foreach (JObject item in array)
                {
                    memberinfo info = new memberinfo(item);
                    members.Add(info);
                }
            }
        }
        return members;
    }

    //查询收银员
    public static List<Cashier> CheckCashier(int page, int pageSize)
    {
        List<Cashier> list = new List<Cashier>();
        //门店ID
        string storeIdStr = GetLoginStoreId();
        //登录人ID
        string loginUserId = GetLoginUserId();
        string[] value = new string[] { storeIdStr, page.ToString(), pageSize.ToString() };
        string url = Constants.SERVER_URL + "/cashier/getUserList.do";
        string result = HttpUtils.request(url, new string[]
            {
                "storeid","page", "pagesize"
            }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            JToken type = obj["type"];
            JToken msg = obj["msg"];
            if (isSuccess(obj))
            {
                JArray array = obj["data"] as JArray;
                int count = array.Count;
                foreach (JObject item in array)
                {
                    // ToObject maps the JSON properties onto Cashier by Json.NET's usual name
                    // matching, unlike the constructor-based mapping of CheckTypes.
                    Cashier info = item.ToObject<Cashier>();
                    list.Add(info);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Paged query of the employee endpoint; GetEmployeeInfos calls the same endpoint without
    /// paging.
    /// </summary>
    public static List<employeeInfo> CheckSalesUser(int page, int pageSize)
    {
        List<employeeInfo> list = new List<employeeInfo>();
        //登录人ID
        string loginUserId = GetLoginUserId();
        //门店ID
        string storeIdStr = GetLoginStoreId();
        string[] value = new string[] { storeIdStr, page.ToString(), pageSize.ToString() };
        string url = Constants.SERVER_URL + "/employee/query.do";
        string result = HttpUtils.request(url, new string[]
            {
                "storeid","page", "pagesize"
            }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            // Both "type" and "msg" must be present in the reply: ToString on a missing key throws
            // before isSuccess runs.
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                JArray array = obj["data"] as JArray;
                int count = array.Count;
                foreach (JObject item in array)
                {
                    employeeInfo info = item.ToObject<employeeInfo>();
                    list.Add(info);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// 检查与服务器的连接
    /// </summary>
    /// <returns></returns>
    public static bool CheckIsOnline()
    {
        bool isOnline = false;
        // Any exception from the id lookup, the request or the parsing is swallowed, so the method
        // reports false instead of failing.
        try
        {
            string storeIdStr = GetLoginStoreId();
            string[] value = new string[] { storeIdStr };
            // A successful "type" from this endpoint is the only thing that counts as being
            // online; the reply body is otherwise ignored.
            string url = Constants.SERVER_URL + "/hearbeat/test.do";
            string result = HttpUtils.request(url,
                new string[] { "storeid" }, value);
            if (!string.IsNullOrWhiteSpace(result))
            {
                JObject obj = JsonConvert.DeserializeObject(result) as JObject;
                if (isSuccess(obj))
                {
                    isOnline = true;
                }
            }
        }
        catch
        {
        }
        return isOnline;
    }

    /// <summary>
    /// 获取外卖订单
    /// </summary>
    /// <param name="state"></param>
    /// <param name="queryinfo"></param>
    /// <param name="orders"></param>
    /// <returns></returns>
    public static ObservableCollection<MallOrder> GetMallOrder(string state, MallOrderQueryInfo queryinfo, ObservableCollection<MallOrder> orders)
    {

        string url = Constants.SERVER_URL + "/mallorder/query.do";
        // Six names paired with six values by position; the query's maxdate travels as "maxtime"
        // and mindate as "mintime".
        string result = HttpUtils.request(url,
            new string[] { "state", "storeaccount", "storecode", "orderno", "maxtime", "mintime" },
            new string[] { state, queryinfo.storeaccount, queryinfo.Storecode, queryinfo.orderno, queryinfo.maxdate, queryinfo.mindate });
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;

            // The caller's collection is cleared only once a non-empty reply arrives: with no
            // reply the previous orders stay visible, while a failed reply clears them and shows
            // the server message.
            orders.Clear();
            if (isSuccess(obj))
            {
                // "data" must be present and have non-empty text before it is read as an array.
                if (obj["data"] != null && !string.IsNullOrEmpty(obj["data"].ToString()))
                {
                    JArray array = obj["data"] as JArray;
                    // Rows are numbered from 1 in the order the server returns them, e.g. three
                    // orders get rowno 1, 2 and 3.
                    int row = 1;
                    foreach (JObject item in array)
                    {
                        MallOrder order = item.ToObject<MallOrder>();
                        order.rowno = row;
                        orders.Add(order);
                        row++;
                    }
                }
            }
            else
            {
                string msg = obj["msg"].ToString();
                CMessageBox.Show(msg);
            }
        }
        // Returns the same collection instance that was passed in, now refilled.
        return orders;
    }

    /// <summary>
    /// 备用金操作
    /// </summary>
    /// <param name="oldinterid"></param>
    /// <param name="operation"></param>
    /// <returns></returns>
    public static string CashierOperation(string oldinterid, decimal amount, int operation)
    {
        // Five values in the order storeid, interid, userid, amount, stype; the decimal amount and
        // the operation code are sent as their default ToString text.
        string[] value = new string[] { GetLoginStoreId(), oldinterid, GetLoginUserId(), amount.ToString(), operation.ToString() };
        string url = Constants.SERVER_URL + "/cashier/operation.do";
        string result = HttpUtils.request(url, new string[] { "storeid", "interid", "userid", "amount", "stype" }, value);
        // Stays empty when there is no reply or "type" is not "1"; otherwise it becomes the text
        // of "data".
        string newinterid = "";
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            if (isSuccess(obj))
            {
                JToken data = obj["data"];
                newinterid = data.ToString();
            }
        }
        return newinterid;
    }

    /// <summary>
    /// 获取待接单的外卖数量
    /// </summary>
    /// <param name="storeid"></param>
    /// <returns></returns>
    public static int GetMallOrderCount(string storeid)
    {
        int count = 0;
        string account = GetLoginAccount();
        // storeid must be integer text, since Convert.ToInt32 throws FormatException otherwise; a
        // null string converts to 0.
        string storecode = GetStoreCode(Convert.ToInt32(storeid));
        string[] value = new string[] { account, storecode };
        string url = Constants.SERVER_URL + "/mallorder/queryCount.do";
        string result = HttpUtils.request(url, new string[]
            {
                "storeaccount", "storecode"
            }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            if (isSuccess(obj))
            {
                JToken data = obj["data"];
                // int.Parse needs plain integer text in "data", e.g. 5 becomes 5; otherwise it
                // throws. The count stays 0 on failure or no reply.
                count = int.Parse(data.ToString());
            }
        }
        return count;
    }

    /// <summary>
    /// 更新外卖订单状态
    /// </summary>
    /// <param name="orderno"></param>
    /// <param name="posstatus"></param>
    /// <returns></returns>
    public static bool UpdateMallOrderStatus(string orderno, int posstatus)
    {
        // True only when the server answers with "type" "1"; no reply or any other type leaves
        // false with no message shown.
        bool updated = false;
        string[] value = new string[] { orderno, posstatus.ToString() };
        string url = Constants.SERVER_URL + "/mallorder/updPosstatus.do";
        string result = HttpUtils.request(url, new string[]
            {
                "orderno", "posstatus"
            }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            if (isSuccess(obj))
            {
                updated = true;
            }
        }
        return updated;
    }

    /// <summary>
    /// 获取电子秤数据
    /// </summary>
    /// <returns></returns>
    public static List<Sysparms> CheckElescale()
    {
        // Starts as null and stays null on no reply or failure, so callers must check for null
        // rather than for an empty list, unlike the other list methods here.
        List<Sysparms> param = null;
        string storeIdStr = GetLoginStoreId();
        string clientSynceVerion = GetClientSynVersion();
        string loginUserId = GetLoginUserId();
        // Only the store id is sent; the sync version and user id read above are not part of the
        // request.
        string[] value = new string[] { storeIdStr };
        string url = Constants.SERVER_URL + "/elescaleset/query.do";
        string result = HttpUtils.request(url, new string[]
            {
                "storeid"
            }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            // Requires "type" and "msg" keys, as ToString on a missing key throws.
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                JObject data = obj["data"] as JObject;
                // "data" is taken as an object and handed to UpdateEleInfo, whose list becomes the
                // result.
                param = UpdateEleInfo(data);
            }
        }
        return param;
    }

    /// <summary>
    /// 检查是否需要更新
    /// </summary>
    public static bool CheckHasNewVersion()
    {
        bool hasNewVersion = false;
        string storeIdStr = GetLoginStoreId();
        string clientSynceVerion = GetClientSynVersion();
        // The locally recorded sync version is sent so the server can compare it against its own.
        string[] value = new string[] { storeIdStr, clientSynceVerion };
        string url = Constants.SERVER_URL + "/posclient/syn.do";
        string result = HttpUtils.request(url, new string[]
            {
                "storeid", "clientversion"
            }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                JToken dataToken = obj["data"];
                // HasValues is false for an empty object or array, so an empty "data" leaves
                // hasNewVersion false.
                if (dataToken != null && dataToken.HasValues)
                {
                    JObject data = dataToken as JObject;
                    JToken synState = data["synstate"];
                    if (synState != null)
                    {
                        string syn = synState.ToString();
                        // Only the exact text "1" in "synstate" signals a new version; any other
                        // value sets false.
                        hasNewVersion = ("1" == syn);
                    }
                    JToken servervsion = data["serverversion"];
                    if (servervsion != null)
                    {
                        string server = servervsion.ToString();
                        // The server's version is saved under Constants.LAST_DATA_VERSION for this
                        // store, whether or not synstate said to update; storeIdStr must be
                        // integer text for Convert.ToInt32.
                        Sysparms parms = new Sysparms(Convert.ToInt32(storeIdStr), Constants.LAST_DATA_VERSION, server);
                        CompareSynVersion.SaveSysParams(parms);
                    }
                    JToken clientserver = data["clientversion"];
                    if (clientserver != null)
                    {
                        string client = clientserver.ToString();
                    }
                }
            }
        }
        return hasNewVersion;
    }

    /// <summary>
    /// 折扣授权验证
    /// </summary>
    /// <param name="user"></param>
    /// <param name="pwd"></param>
    /// <param name="discount"></param>
    /// <param name="authcode"></param>
    /// <param name="code"></param>
    /// <returns></returns>
    public static int CheckCashierAuth(string user, string pwd,
        string discount, string authcode, string code)
    {
        // Three outcomes: -1 when no reply arrives, 0 when the server rejects (its message is
        // shown), 1 when it approves.
        int authResult = -1;
        string storeIdStr = GetLoginStoreId();
        string uid = GetLoginUserId();
        // Seven values matching the names below by position, starting with the login user and
        // store.
        string[] value = new string[] { uid, storeIdStr, user, pwd, discount, authcode, code };
        string url = Constants.SERVER_URL + "/cashier/verifier.do";
        string result = HttpUtils.request(url, new string[]
            {
                "userid", "storeid", "user", "password", "discount", "authcode", "code"
            }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            bool success = isSuccess(obj);
            if (!success)
            {
                CMessageBox.Show(msg);
                authResult = 0;
            }
            else
            {
                authResult = 1;
            }
        }
        return authResult;
    }

    /// <summary>
    /// 基础资料
    /// </summary>
    /// <param name="page"></param>
    /// <param name="pageSize"></param>
    /// <param name="goodsList"></param>
    /// <param name="delList"></param>
    /// <param name="checkdel"></param>
    public static void CheckInfos(int page, int pageSize, List<NordeRia.Entity.Goods> goodsList,ref List<long> delList,ref bool checkdel)
    {
        string localParentStoreId = GetLoginParentStoreId();
        string localStoreId = GetLoginStoreId();
        string[] value = new string[] { localParentStoreId, localStoreId, page.ToString(), pageSize.ToString() };
        string url = Constants.SERVER_URL + "/product/info/list.do";
        // Goods are requested by both parent store and store id, one page per call.
        string result = HttpUtils.request(url, new string[]
        {
            "parentstoreid", "storeid", "page","pagesize"
        }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            JToken type = obj["type"];
            JToken msg = obj["msg"];
            if (isSuccess(obj))
            {
                JArray array = obj["data"] as JArray;
                int count = array.Count;
                foreach (JObject item in array)
                {
                    NordeRia.Entity.Goods goods = new NordeRia.Entity.Goods(item);
                    // Goods are appended to the caller's list without clearing it, so repeated
                    // calls with increasing page numbers collect every page in one list.
                    goodsList.Add(goods);
                }
                // The deletion list is read from the first successful page only; setting the ref
                // flag to true makes later pages skip it.
                if (!checkdel)
                {
                    // On that first page "attach" must be an object, or the indexer below throws
                    // on null.
                    JObject attach = obj["attach"] as JObject;
                    if (attach["delete"] != null)
                    {
                        // delList must be non-null on entry because its runtime type drives the
                        // conversion; the converted list replaces the caller's reference through
                        // ref.
                        delList = attach["delete"].ToObject(delList.GetType()) as List<long>;
                    }
                    checkdel = true;
                }
            }
        }
    }
    /// <summary>
    /// 查询销售员
    /// </summary>
    /// <param name="storeid"></param>
    /// <returns></returns>
    public static void GetEmployeeInfos(int storeid,ObservableCollection<employeeInfo> employeeInfos)
    {
        // Cleared before the request, so a failure or empty reply leaves the collection empty.
        employeeInfos.Clear();
        string[] value = new string[] { storeid.ToString() };
        string url = Constants.SERVER_URL + "/employee/query.do";
        // Only the store id is sent, with no page or pagesize, unlike CheckSalesUser.
        string result = HttpUtils.request(url, new string[]
            {
                "storeid",

            }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                JArray array = obj["data"] as JArray;
                int count = array.Count;
                foreach (JObject item in array)
                {
                    employeeInfo info = item.ToObject<employeeInfo>();
                    employeeInfos.Add(info);
                }
            }
        }
    }

    /// <summary>
    /// 库存查询
    /// </summary>
    /// <param name="queryinfo"></param>
    /// <param name="inventoryInfoList"></param>
    public static void GetInventoryInfos(tradequeryInfo queryinfo,ObservableCollection<inventoryinfo> inventoryInfoList)
    {
        // Cleared first, so the collection is empty unless a successful reply refills it.
        inventoryInfoList.Clear();
        string storeid = BaseService.GetLoginStoreId();
        // The whole query object travels as one JSON string under the single "json" parameter.
        string json = JsonConvert.SerializeObject(queryinfo);
        string url = Constants.SERVER_URL + "/productstock/query.do";
        
        string result = HttpUtils.request(url, new string[]
            {

                "json"
            }, new string[] {json});
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                JArray array = obj["data"] as JArray;
                int count = array.Count;
                // Row numbers start at 1 per query and follow the server's order.
                int rowno = 1;
                foreach (JObject item in array)
                {
                    inventoryinfo info = item.ToObject<inventoryinfo>();
                    info.rowno = rowno;
                    rowno++;
                    inventoryInfoList.Add(info);
                }
            }
        }
    }

    /// <summary>
    /// Same request as the overload above, but fills and returns a new collection, empty on any
    /// failure.
    /// </summary>
    public static ObservableCollection<inventoryinfo> GetInventoryInfos(tradequeryInfo queryinfo)
    {
        ObservableCollection<inventoryinfo> inventoryInfoList = new ObservableCollection<inventoryinfo>();
        string storeid = BaseService.GetLoginStoreId();
        string json = JsonConvert.SerializeObject(queryinfo);
        string url = Constants.SERVER_URL + "/productstock/query.do";

        string result = HttpUtils.request(url, new string[]
            {
               
                "json"
            }, new string[] { json });
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                JArray array = obj["data"] as JArray;
                int count = array.Count;
                int rowno = 1;
                foreach (JObject item in array)
                {
                    inventoryinfo info = item.ToObject<inventoryinfo>();
                    info.rowno = rowno;
                    rowno++;
                    inventoryInfoList.Add(info);
                }
            }
        }
        return inventoryInfoList;
    }

    /// <summary>
    /// 获取所有会员类型
    /// </summary>
    /// <returns></returns>
    public static string GetMemberTypes()
    {
        string storeid = BaseService.GetLoginStoreId();
        string loginUserId = BaseService.GetLoginUserId();
        string parentStoreid = BaseService.GetLoginParentStoreId();
        string memberTypes = "";
        string url = Constants.SERVER_URL + "/membertype/list.do";
        // Member types are shared by parent store, so only the parent store id is sent.
        string result = HttpUtils.request(url, new string[]
            {
                "parentstoreid"
            }, new string[] { parentStoreid });
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                JArray data = obj["data"] as JArray;
                if (data != null)
                {
                    // Returns the raw JSON text of the array for the caller to parse; "" means no
                    // reply, failure, or a non-array "data".
                    memberTypes = data.ToString();
                }
            }
        }
        return memberTypes;
    }

    /// <summary>
    /// 获取硬件设备字典
    /// </summary>
    /// <returns></returns>
    public static string GetHardwearInfo()
    {
        string storeid = BaseService.GetLoginStoreId();
        string loginUserId = BaseService.GetLoginUserId();
        string parentStoreid = BaseService.GetLoginParentStoreId();
        string hardwareInfo = "";
        string url = Constants.SERVER_URL + "/device/dict.do";
        string result = HttpUtils.request(url, new string[]
            {
                "parentstoreid"
            }, new string[] { parentStoreid });
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                // "data" must be an object here; an array makes the cast null and leaves the
                // result as "".
                JObject data = obj["data"] as JObject;
                if (data != null)
                {
                    hardwareInfo = data.ToString();
                }
            }
        }
        return hardwareInfo;
    }

    /// <summary>
    /// 查询所有启动的满减信息
    /// </summary>
    /// <returns></returns>
    public static string GetPromotionInfo()
    {
        string storeid = BaseService.GetLoginStoreId();
        string loginUserId = BaseService.GetLoginUserId();
        string promotionInfos = "";
        string url = Constants.SERVER_URL + "/promotionplan/query.do";
        // Promotions are requested for the login user and store together.
        string result = HttpUtils.request(url, new string[]
            {
                "userid","storeid"
            }, new string[] { loginUserId, storeid });
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                JArray data = obj["data"] as JArray;
                if (data != null)
                {
                    promotionInfos = data.ToString();
                }
            }
        }
        return promotionInfos;
    }

    /// <summary>
    /// 上传断网订单
    /// </summary>
    /// <param name="selllist"></param>
    public static void UploadPaymentInfo(List<SellInfo> selllist)
    {
        // A null list does nothing; an empty list still sends a request.
        if (selllist != null)
        {
            // Each sale gets its line items and payment details from the local database before
            // serializing, so the batch carries complete sales.
            foreach (var sell in selllist)
            {
                sell.relaList = DbService.GetPaymentRelaInfo(sell.Id.ToString());
                sell.paydetail = DbService.GetPaymentDetailInfo(sell.Id.ToString());
            }
            string list = JsonConvert.SerializeObject(selllist);
            string url = Constants.SERVER_URL + "/selllog/batchadd.do";
            string result = HttpUtils.request(url, new string[]
            {
                "selllogList"
            }, new string[] { list });
            if (!string.IsNullOrWhiteSpace(result))
            {
                JObject obj = JsonConvert.DeserializeObject(result) as JObject;
                // The "type" flag is not checked here. Local rows are marked uploaded only for the
                // ids listed in "data", so sales the server does not list stay pending for the next
                // upload.
                JArray data = obj["data"] as JArray;
                if (data != null)
                {
                    foreach (JToken tk in data)
                    {
                        // Each id is marked by its JSON text, which must match the local sale Id
                        // as text, e.g. 42 and "42".
                        DbService.MarkPaymentInfoUploaded(tk.ToString());
                    }
                }
            }
        }
    }

    /// <summary>
    /// 单笔结算上传
    /// </summary>
    /// <param name="sell"></param>
    public static void UploadPaymentInfo(SellInfo sell)
    {
        if (sell != null)
        {
            // The sale's id keys both local lookups, as text.
            int sellid = sell.Id;
            List<SellInfoRela> saleRelas = DbService.GetPaymentRelaInfo(sellid.ToString());
            List<NordeRia.Entity.PaymentDetail> paydetail = DbService.GetPaymentDetailInfo(sellid.ToString());

            // Sale, lines and payments go as three separate JSON strings, unlike the batch form,
            // which nests them inside each sale.
            string selljson = JsonConvert.SerializeObject(sell);
            string saleRelaJson = JsonConvert.SerializeObject(saleRelas);
            string payJson = JsonConvert.SerializeObject(paydetail);

            string url = Constants.SERVER_URL + "/selllog/add.do";
            string result = HttpUtils.request(url, new string[]
            {
                "jsonSellLog","jsonSellLogRela","jsonSellLogPay"
            }, new string[] { selljson, saleRelaJson, payJson });
            if (!string.IsNullOrWhiteSpace(result))
            {
                JObject obj = JsonConvert.DeserializeObject(result) as JObject;
                string type = obj["type"].ToString();
                string msg = obj["msg"].ToString();
                if (isSuccess(obj))
                {
                    // The local copy is marked uploaded only on success. Otherwise it stays pending
                    // and can be sent again by the batch upload.
                    DbService.MarkPaymentInfoUploaded(sell.Id.ToString());
                }
            }
        }
    }

    /// <summary>
    /// 批量待结账单上传
    /// </summary>
    public static void UploadPaymentInfo()
    {
        // Loads the sales DbService returns for the filter "0"; nothing is sent when that list is
        // null or empty.
        List<SellInfo> selllist = DbService.GetPaymentInfo("0");
        if (selllist != null && selllist.Count > 0)
        {
            foreach (SellInfo sell in selllist)
            {
                sell.relaList = DbService.GetPaymentRelaInfo(sell.Id.ToString());
                sell.paydetail = DbService.GetPaymentDetailInfo(sell.Id.ToString());
            }
            string list = JsonConvert.SerializeObject(selllist);
            string url = Constants.SERVER_URL + "/selllog/batchadd.do";
            string result = HttpUtils.request(url, new string[]
            {
                "selllogList"
            }, new string[] { list });
            // As in the list overload, "type" is not checked: only ids listed in "data" are marked
            // uploaded, and the rest stay for the next run.
            if (!string.IsNullOrWhiteSpace(result))
            {
                JObject obj = JsonConvert.DeserializeObject(result) as JObject;
                JArray data = obj["data"] as JArray;
                if (data != null)
                {
                    foreach (JToken tk in data)
                    {
                        DbService.MarkPaymentInfoUploaded(tk.ToString());
                    }
                }
            }
        }
    }

    /// <summary>
    /// 绑定用户手机号码
    /// </summary>
    /// <param name="mobile"></param>
    /// <returns></returns>
    public static bool BindUserMobile(string mobile)
    {
        string userid = GetLoginUserId();
        string url = Constants.SERVER_URL + "/cashier/bind.do";
        string result = HttpUtils.request(url, new string[]
            {
                "userid","mobile"
            }, new string[] { userid, mobile });
        // False unless the server answers with "type" "1"; a failure shows the server's message
        // and a missing reply shows a fixed message.
        bool bound = false;
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                bound = true;
            }
            else
            {
                CMessageBox.Show(msg);
            }
        }
        else
        {
            CMessageBox.Show("无服务器返回信息！");
        }
        return bound;
    }

    /// <summary>
    /// 验证验证码
    /// </summary>
    /// <param name="mobile"></param>
    /// <param name="code"></param>
    /// <returns></returns>
    public static int VeriferSmsCode(string mobile, string code)
    {
        string userid = GetLoginUserId();
        string url = Constants.SERVER_URL + "/cashier/bindverifer.do";
        string result = HttpUtils.request(url, new string[]
        {
            "userid","mobile","code"
        }, new string[] { userid, mobile, code });
        // -1 for no reply, 0 for a rejected code with the server message shown, 1 for accepted.
        int verifyResult = -1;
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                verifyResult = 1;
            }
            else
            {
                verifyResult = 0;
                CMessageBox.Show(msg);
            }
        }
        return verifyResult;
    }

    /// <summary>
    /// 密码修改同步
    /// </summary>
    /// <param name="info"></param>
    public static void UploadPasswordInfo(UpPassInfo info)
    {
        // The password change travels as one JSON string; the outcome is only shown to the user,
        // not returned.
        string json = JsonConvert.SerializeObject(info);
        string url = Constants.SERVER_URL + "/user/updatePwd.do";
        string result = HttpUtils.request(url, new string[]
        {
            "json"
        }, new string[] { json });
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                // Success shows the shared save-success text from Constants rather than the
                // server's message.
                CMessageBox.Show(Constants.SaveSuccessful);
            }
            else
            {
                CMessageBox.Show(msg);
            }
        }
        else
        {
            CMessageBox.Show("无服务器返回信息！");
        }
    }

    /// <summary>
    /// 入库同步上传
    /// </summary>
    /// <param name="info"></param>
    public static void UploadGoodsInfo(NordeRia.Entity.Goods info)
    {
        // The goods record is serialized whole into the "json" parameter; success, failure and no
        // reply each show a different message.
        string json = JsonConvert.SerializeObject(info);
        string url = Constants.SERVER_URL + "/product/info/add.do";
        string result = HttpUtils.request(url, new string[]
        {
            "json"
        }, new string[] { json });
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                CMessageBox.Show("提交信息成功！");
            }
            else
            {
                CMessageBox.Show(msg);
            }
        }
        else
        {
            CMessageBox.Show("无服务器返回信息！");
        }
    }

    /// <summary>
    /// 查询会员信息
    /// </summary>
    /// <param name="membercode"></param>
    /// <returns></returns>
    public static bool GetMemberinfo(string membercode, memberinfo meminfo)
    {
        bool found = false;
        int storeid = Convert.ToInt32(BaseService.GetLoginStoreId());
        // A fresh query object is built with only code, store, parent store, user code and device
        // code set, and sent as JSON; both ids must be integer text.
        memberinfo info = new memberinfo();
        info.code = membercode;
        info.Storeid = storeid;
        info.ParentStoreid = Convert.ToInt32(BaseService.GetLoginParentStoreId());
        info.usercode = BaseService.GetLoginCode();
        info.devicecode = BaseService.GetDeviceCode(storeid);
        string json = JsonConvert.SerializeObject(info);
        string url = Constants.SERVER_URL + "/memberinfo/query.do";
        string result = HttpUtils.request(url, new string[]
            {
                "json"
            }, new string[] { json });
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            // Same test as isSuccess, but compares the "type" text directly, so the key must be
            // present.
            if ("1".Equals(type))
            {
                found = true;
                JObject data = obj["data"] as JObject;
                // The found member's fields are copied onto the caller's meminfo rather than into
                // a new object.
                GetMember(data, meminfo);
            }
            else
            {
                CMessageBox.Show(msg);
            }
        }
        return found;
    }

    /// <summary>
    /// Copies fields onto an existing memberinfo; keys absent from the JSON leave that field's
    /// previous value, so a reused object can keep stale data.
    /// </summary>
    public static void GetMember(JObject item, memberinfo info)
    {
        // "userid" is required: it is read without a presence check, so a missing key throws.
        info.userid = item["userid"].ToObject<int>();
        if (item["id"] != null)
        {
            info.Id = item["id"].ToObject<int>();
        }
        if (item["code"] != null)
        {
            info.code = item["code"].ToString();
        }
        if (item["name"] != null)
        {
            info.name = item["name"].ToString();
        }
        if (item["level"] != null)
        {
            info.level = item["level"].ToString();
        }
        if (item["mobile"] != null)
        {
            info.mobile = item["mobile"].ToString();
        }
        if (item["sex"] != null)
        {
            info.sex = item["sex"].ToString();
        }
        if (item["birthday"] != null)
        {
            info.birthday = item["birthday"].ToString();
        }
        if (item["email"] != null)
        {
            info.email = item["email"].ToString();
        }
        if (item["totalpoint"] != null)
        {
            info.totalpoint = item["totalpoint"].ToObject<int>();
        }
        if (item["useablepoint"] != null)
        {
            info.useablepoint = item["useablepoint"].ToObject<int>();
        }
        // Numeric fields from here on are skipped when their text is empty, because converting ""
        // to int or decimal throws; e.g. "percent": "" keeps the old percent.
        if (item["percent"] != null && !string.IsNullOrEmpty(item["percent"].ToString()))
        {
            info.percent = item["percent"].ToObject<int>();
        }
        if (item["prefetype"] != null && !string.IsNullOrEmpty(item["prefetype"].ToString()))
        {
            info.prefetype = item["prefetype"].ToObject<int>();
        }
        if (item["pwd"] != null)
        {
            info.pwd = item["pwd"].ToString();
        }
        if (item["nowmoney"] != null && !string.IsNullOrEmpty(item["nowmoney"].ToString()))
        {
            info.nowmoney = item["nowmoney"].ToObject<decimal>();
        }
        if (item["paymoney"] != null && !string.IsNullOrEmpty(item["paymoney"].ToString()))
        {
            info.paymoney = item["paymoney"].ToObject<decimal>();
        }
        if (item["paycount"] != null && !string.IsNullOrEmpty(item["paycount"].ToString()))
        {
            info.paycount = item["paycount"].ToObject<int>();
        }
        if (item["status"] != null && !string.IsNullOrEmpty(item["status"].ToString()))
        {
            info.status = item["status"].ToObject<int>();
        }
        if (item["devicecode"] != null)
        {
            info.devicecode = item["devicecode"].ToString();
        }
    }

    /// <summary>
    /// 获取支付方式
    /// </summary>
    /// <param name="page"></param>
    /// <param name="pageSize"></param>
    /// <returns></returns>
    public static List<payMethod> checkPayMethod(int page, int pageSize)
    {
        List<payMethod> payMethods = new List<payMethod>();
        string loginUserId = GetLoginUserId();
        string storeIdStr = GetLoginStoreId();
        string parentStoreId = GetLoginParentStoreId();
        // Pay methods are requested by parent store id, one page at a time.
        string[] value = new string[] { parentStoreId, page.ToString(), pageSize.ToString() };
        string url = Constants.SERVER_URL + "/param/listPayWay.do";
        string result = HttpUtils.request(url, new string[]
        {
            "parentstoreid", "page", "pagesize"
        }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            if (isSuccess(obj))
            {
                JArray array = obj["data"] as JArray;
                int count = array.Count;
                foreach (JObject item in array)
                {
                    payMethod method = new payMethod(item);
                    payMethods.Add(method);
                }
            }
        }
        return payMethods;
    }

    public static bool GetMemberExchange(string membercode, memberinfo meminfo, ObservableCollection<MemberExchangeInfo> MemberExchangeInfoList)
    {
        bool hasData = false;
        string storeIdStr = GetLoginStoreId();
        string parentStoreId = GetLoginParentStoreId();
        // Null store id or member code are sent as empty strings.
        string[] value = new string[] { parentStoreId, storeIdStr ?? "", membercode ?? "" };
        string url = Constants.SERVER_URL + "/giftchange/query.do";
        string result = HttpUtils.request(url, new string[]
        {
            "parentstoreid", "storeid","membercode"
        }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            // Same success test as isSuccess, done inline; any other type shows the server message
            // and returns false.
            if ("1".Equals(type))
            {
                JObject data = obj["data"] as JObject;
                if (data != null)
                {
                    // True whenever "data" is an object, even when it holds no member or no gifts.
                    hasData = true;
                    JObject memberJson = data["memberinfo"] as JObject;
                    if (memberJson != null)
                    {
                        GetMember(memberJson, meminfo);
                    }
                    JArray giftinfo = data["giftinfo"] as JArray;
                    if (giftinfo != null)
                    {
                        // Gift rows are appended without clearing the caller's collection, and
                        // numbering restarts at 1 on each call.
                        int row = 1;
                        foreach (JObject item in giftinfo)
                        {
                            MemberExchangeInfo info = item.ToObject<MemberExchangeInfo>();
                            info.rowno = row;
                            MemberExchangeInfoList.Add(info);
                            row++;
                        }
                    }
                }
            }
            else
            {
                CMessageBox.Show(msg);
            }
        }
        return hasData;
    }

    public static bool UpdateMemberExchange(memberinfo meminfo, MemberExchangeInfo memexchange)
    {
        bool updated = false;
        string storeIdStr = GetLoginStoreId();
        string parentStoreId = GetLoginParentStoreId();
        string needscore = memexchange.needcount.ToString();
        string memberId = meminfo.Id.ToString();
        string code = meminfo.code;
        string loginUserId = GetLoginUserId();
        int remain = meminfo.useablepoint;
        long productid = memexchange.productid;
        int count = memexchange.count;
        // Nine values matching the names below by position; "remainscore" carries the member's
        // useablepoint as held locally and "needscore" the exchange's needcount.
        string[] value = new string[] { needscore, remain.ToString(), storeIdStr, memberId, code, parentStoreId, count.ToString(), loginUserId, productid.ToString() };
        string url = Constants.SERVER_URL + "/giftchange/changeGift.do";
        string result = HttpUtils.request(url, new string[]
        {
            "needscore", "remainscore","storeid","memberid","membercode","parentstoreid","goodsnum","userid","productid"
        }, value);
        if (!string.IsNullOrWhiteSpace(result))
        {
            JObject obj = JsonConvert.DeserializeObject(result) as JObject;
            string type = obj["type"].ToString();
            string msg = obj["msg"].ToString();
            // A failed exchange shows no message here; the caller only gets false.
            if ("1".Equals(type))
            {
                updated = true;
            }
        }
        return updated;
    }
}
