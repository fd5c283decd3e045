// Part of the stand-in for the till's server: the in-memory data of one instance, loaded from the seed (a standalone server also keeps its gateway terminals in a file).
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PosServer
{
    internal sealed class PosState
    {
        public readonly object Sync = new object();

        public JsonObject Store;
        public JsonObject Client;
        public List<JsonObject> Users, Employees, Categories, Goods, Barcodes, MemberTypes, Members;
        public List<JsonObject> PayMethods, Promotions, Gifts, MallOrders, SqlSteps;
        public Dictionary<long, decimal> Stock = new Dictionary<long, decimal>();

        public List<JsonObject> Sales = new List<JsonObject>();
        public List<JsonObject> MemberMoves = new List<JsonObject>();
        public List<JsonObject> PointLogs = new List<JsonObject>();
        public List<JsonObject> CashOps = new List<JsonObject>();
        public Dictionary<string, JsonObject> Devices = new Dictionary<string, JsonObject>();
        public Dictionary<string, JsonObject> SmsCodes = new Dictionary<string, JsonObject>();
        public Dictionary<string, string> Shifts = new Dictionary<string, string>();
        public int NextInterId = 1;

        public Dictionary<string, Terminal> Terminals = new Dictionary<string, Terminal>();
        public List<GatewayOrder> Orders = new List<GatewayOrder>();
        public long NextTerminal = 1, NextOrder = 1;
        /// <summary>
        /// The file that keeps the activated terminals across restarts; null keeps them in memory only.
        /// </summary>
        public string TerminalsFile;
        /// <summary>
        /// How long a barcode payment waits for the customer before it answers "in progress".
        /// </summary>
        public int PayWaitSeconds = 38;

        public static PosState Load(string path)
        {
            JsonObject seed = JsonNode.Parse(File.ReadAllText(path, Encoding.UTF8)).AsObject();
            PosState s = new PosState();
            s.Store = (JsonObject)seed["store"];
            s.Client = (JsonObject)seed["client"];
            s.Users = Js.Objects(seed["users"]).ToList();
            s.Employees = Js.Objects(seed["employees"]).ToList();
            s.Categories = Js.Objects(seed["categories"]).ToList();
            s.Goods = Js.Objects(seed["goods"]).ToList();
            s.Barcodes = Js.Objects(seed["barcodes"]).ToList();
            s.MemberTypes = Js.Objects(seed["membertypes"]).ToList();
            s.Members = Js.Objects(seed["members"]).ToList();
            s.PayMethods = Js.Objects(seed["paymethods"]).ToList();
            s.Promotions = Js.Objects(seed["promotions"]).ToList();
            s.Gifts = Js.Objects(seed["gifts"]).ToList();
            s.MallOrders = Js.Objects(seed["mallorders"]).ToList();
            s.SqlSteps = Js.Objects(seed["sqlsteps"]).ToList();
            foreach (JsonObject row in Js.Objects(seed["stock"]))
            {
                s.Stock[row.L("productid")] = row.D("count");
            }
            foreach (JsonObject order in s.MallOrders)
            {
                order["storeaccount"] = s.Store.S("account");
                order["storecode"] = s.Store.S("storecode");
                order["createtime"] = Time(DateTime.Now.AddMinutes(-order.I("minutesago")));
                order.Remove("minutesago");
                foreach (JsonObject line in Js.Objects(order["goodsList"]))
                {
                    line["orderno"] = order.S("orderno");
                    line["createtime"] = order.S("createtime");
                }
            }
            return s;
        }

        public int StoreId
        {
            get { return Store.I("id"); }
        }

        public int ParentId
        {
            get { return Store.I("parentstoreid"); }
        }

        /// <summary>
        /// Refuses a call for another store: storeid must be this store, parentstoreid its parent.
        /// </summary>
        public void CheckStore(string storeid, string parentstoreid = "")
        {
            if (storeid == "" && parentstoreid == "")
            {
                throw new PosException("缺少门店参数");
            }
            if (storeid != "" && storeid != StoreId.ToString())
            {
                throw new PosException("门店不存在");
            }
            if (parentstoreid != "" && parentstoreid != ParentId.ToString() && parentstoreid != StoreId.ToString())
            {
                throw new PosException("总店不存在");
            }
        }

        public JsonObject UserById(string userid)
        {
            return Users.Find(u => u.S("userid") == userid);
        }

        public JsonObject Member(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                throw new PosException("请输入会员卡号");
            }
            return Members.Find(m => m.S("code") == code) ?? Members.Find(m => m.S("mobile") == code)
                ?? throw new PosException("会员不存在");
        }

        /// <summary>
        /// The member as the till reads it, with its type's level, pricing type and percent.
        /// </summary>
        public JsonObject MemberView(JsonObject m)
        {
            JsonObject view = m.Clone();
            JsonObject type = MemberTypes.Find(t => t.S("id") == m.S("typeid"));
            view.Remove("typeid");
            view["storeid"] = StoreId;
            view["level"] = type?.S("Name") ?? "";
            view["prefetype"] = type == null ? 0 : type.I("Prefetype");
            view["percent"] = type == null ? 100 : type.I("Percent");
            return view;
        }

        public bool IsDeleted(JsonObject goods)
        {
            return goods["deleted"]?.GetValue<bool>() == true;
        }

        public JsonObject GoodsById(long id)
        {
            return Goods.Find(g => g.L("id") == id && !IsDeleted(g));
        }

        public decimal StockOf(long productid)
        {
            return Stock.TryGetValue(productid, out decimal c) ? c : 0m;
        }

        public void AddStock(long productid, decimal delta)
        {
            Stock[productid] = StockOf(productid) + delta;
        }

        /// <summary>
        /// Reads back the terminals (number and current key) kept in file, which from now on keeps them.
        /// </summary>
        public void KeepTerminalsIn(string file)
        {
            TerminalsFile = file;
            if (File.Exists(file))
            {
                foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)))
                {
                    Terminals[kv.Key] = new Terminal { Sn = kv.Key, Key = kv.Value };
                }
                NextTerminal = Terminals.Count + 1;
            }
        }

        public void SaveTerminals()
        {
            if (TerminalsFile != null)
            {
                File.WriteAllText(TerminalsFile, JsonSerializer.Serialize(Terminals.ToDictionary(t => t.Key, t => t.Value.Key)));
            }
        }

        /// <summary>
        /// The device of a till by its hardware id, given a two-digit code on first sight.
        /// </summary>
        public JsonObject Device(string deviceid, string devicename)
        {
            if (!Devices.TryGetValue(deviceid, out JsonObject device))
            {
                device = new JsonObject
                {
                    ["deviceid"] = deviceid,
                    ["devicecode"] = (Devices.Count + 1).ToString("D2"),
                    ["storeid"] = StoreId
                };
                Devices[deviceid] = device;
            }
            device["devicename"] = devicename;
            return device;
        }

        /// <summary>
        /// The highest counter among numbers made as devicecode + usercode + yyMMdd + counter, the
        /// form of the till's bill numbers; day limits it to numbers of that day.
        /// </summary>
        public int LastCounter(IEnumerable<string> numbers, string devicecode, string day)
        {
            long last = 0;
            foreach (string no in numbers)
            {
                foreach (JsonObject user in Users)
                {
                    string prefix = devicecode + user.S("usercode");
                    if (!no.StartsWith(prefix, StringComparison.Ordinal) || no.Length < prefix.Length + 7)
                    {
                        continue;
                    }
                    string rest = no.Substring(prefix.Length);
                    if (!rest.All(char.IsAsciiDigit) || (day != null && !rest.StartsWith(day, StringComparison.Ordinal)))
                    {
                        continue;
                    }
                    if (long.TryParse(rest.Substring(6), out long counter))
                    {
                        last = Math.Max(last, counter);
                    }
                }
            }
            return (int)Math.Min(last, int.MaxValue);
        }

        public static string Md5(string text)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text ?? "")));
        }

        public static string Time(DateTime t)
        {
            return t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static bool TryTime(string text, out DateTime t)
        {
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out t);
        }
    }

    internal sealed class Terminal
    {
        public string Sn, Key, DeviceId;
    }

    internal sealed class GatewayOrder
    {
        public string Sn, ClientSn, TerminalSn, Payway, Subject, Operator, TradeNo = "", Status;
        public long Amount, Refunded;
        public List<string> RefundNos = new List<string>();
    }
}
