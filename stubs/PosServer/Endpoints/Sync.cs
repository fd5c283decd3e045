// Part of the stand-in for the till's server: the start-up data sync, data version and local SQL steps.
using System.Globalization;
using System.Text.Json.Nodes;

namespace PosServer.Endpoints
{
    internal static class SyncEndpoints
    {
        public static void Map(WebApplication app, PosState s)
        {
            app.Till(s, "/product/info/list.do", r => GoodsList(s, r));
            app.Till(s, "/product/type/list.do", r =>
            {
                s.CheckStore(r["storeid"]);
                return Js.Ok("", Js.Array(Js.Page(s.Categories, r).Select(c => WithStore(s, c))));
            });
            app.Till(s, "/product/info/getProductBarCode.do", r =>
            {
                s.CheckStore("", r["parentstoreid"]);
                var live = s.Barcodes.Where(b => s.GoodsById(b.L("productinfoid")) != null);
                return Js.Ok("", Js.Array(Js.Page(live, r).Select(b => WithStore(s, b))));
            });
            app.Till(s, "/membertype/list.do", r =>
            {
                s.CheckStore("", r["parentstoreid"]);
                return Js.Ok("", Js.Array(s.MemberTypes.Select(t => t.Clone())));
            });
            app.Till(s, "/elescaleset/query.do", r =>
            {
                s.CheckStore(r["storeid"]);
                JsonObject scale = s.Store["elescale"] as JsonObject;
                return scale == null ? Js.Fail("门店未设置电子秤") : Js.Ok("", scale.Clone());
            });
            app.Till(s, "/memberinfo/getMemberList.do", r =>
            {
                s.CheckStore(r["storeid"], r["parentstoreid"]);
                return Js.Ok("", Js.Array(Js.Page(s.Members, r).Select(s.MemberView)));
            });
            app.Till(s, "/cashier/getUserList.do", r =>
            {
                s.CheckStore(r["storeid"]);
                return Js.Ok("", Js.Array(Js.Page(s.Users, r).Select(u => new JsonObject
                {
                    ["Id"] = u.I("id"),
                    ["Storeid"] = s.StoreId,
                    ["Userid"] = u.I("userid"),
                    ["Name"] = u.S("name"),
                    ["Account"] = u.S("account"),
                    ["Mobile"] = u.S("mobile"),
                    ["Password"] = PosState.Md5(u.S("password")),
                    ["Sex"] = u.S("sex"),
                    ["Qq"] = u.S("qq"),
                    ["Email"] = u.S("email"),
                    ["Mindiscount"] = u.I("mindiscount")
                })));
            });
            app.Till(s, "/employee/query.do", r =>
            {
                s.CheckStore(r["storeid"]);
                var live = s.Employees.Where(e => e.I("deletestatus") == 0);
                return Js.Ok("", Js.Array(Js.Page(live, r).Select(e => WithStore(s, e))));
            });
            app.Till(s, "/device/dict.do", r =>
            {
                s.CheckStore("", r["parentstoreid"]);
                return Js.Ok("", s.Store["devicedict"]?.DeepClone() ?? new JsonObject());
            });
            app.Till(s, "/promotionplan/query.do", r =>
            {
                s.CheckStore(r["storeid"]);
                DateTime today = DateTime.Today;
                var started = s.Promotions.Where(p => p.S("status") == "1" && p.S("auditstatus") == "1"
                    && PosState.TryTime(p.S("startDate"), out DateTime from) && from.Date <= today
                    && PosState.TryTime(p.S("endDate"), out DateTime to) && to.Date >= today);
                return Js.Ok("", Js.Array(started.Select(p =>
                {
                    JsonObject plan = p.Clone();
                    plan["storeid"] = s.StoreId.ToString();
                    plan["storecode"] = s.Store.S("storecode");
                    plan["storename"] = s.Store.S("name");
                    return plan;
                })));
            });
            app.Till(s, "/param/listPayWay.do", r =>
            {
                s.CheckStore("", r["parentstoreid"]);
                return Js.Ok("", Js.Array(Js.Page(s.PayMethods, r).Select(p => WithStore(s, p))));
            });
            app.Till(s, "/posclient/syn.do", r =>
            {
                s.CheckStore(r["storeid"]);
                string server = s.Store.S("dataversion");
                return Js.Ok("", new JsonObject
                {
                    ["synstate"] = r["clientversion"] == server ? "0" : "1",
                    ["serverversion"] = server,
                    ["clientversion"] = r["clientversion"]
                });
            });
            app.Till(s, "/updatesql/getsqls.do", r =>
            {
                decimal current = Number(r["version"]);
                var steps = s.SqlSteps.Where(x => Number(x.S("version")) > current).OrderBy(x => Number(x.S("version")));
                return Js.Ok("", Js.Array(steps.Select(x => new JsonObject { ["version"] = x.S("version"), ["runsql"] = x.S("runsql") })));
            });
        }

        private static JsonObject GoodsList(PosState s, Req r)
        {
            s.CheckStore(r["storeid"], r["parentstoreid"]);
            var live = s.Goods.Where(g => !s.IsDeleted(g));
            JsonArray data = Js.Array(Js.Page(live, r).Select(g =>
            {
                JsonObject item = WithStore(s, g);
                item["inventory"] = (int)Math.Floor(s.StockOf(g.L("id")));
                return item;
            }));
            JsonArray deleted = Js.Array(s.Goods.Where(s.IsDeleted).Select(g => (JsonNode)g.L("id")));
            JsonObject reply = Js.Ok("", data);
            reply["attach"] = new JsonObject { ["delete"] = deleted };
            return reply;
        }

        private static JsonObject WithStore(PosState s, JsonObject row)
        {
            JsonObject item = row.Clone();
            item.Remove("deleted");
            item["storeid"] = s.StoreId;
            return item;
        }

        private static decimal Number(string text)
        {
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : 0m;
        }
    }
}
