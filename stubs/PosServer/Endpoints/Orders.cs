// Part of the stand-in for the till's server: the mall (mini-program) orders.
using System.Text.Json.Nodes;

namespace PosServer.Endpoints
{
    internal static class OrderEndpoints
    {
        /// <summary>
        /// The till's order states as it sends them: 0 waiting at the till, 1 done.
        /// </summary>
        private const string Checkout = "0", Settlement = "1";

        public static void Map(WebApplication app, PosState s)
        {
            app.Till(s, "/mallorder/query.do", r =>
            {
                CheckStore(s, r);
                DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
                if ((r.Has("mintime") && !PosState.TryTime(r["mintime"], out from)) || (r.Has("maxtime") && !PosState.TryTime(r["maxtime"], out to)))
                {
                    throw new PosException("查询时间格式错误");
                }
                var found = s.MallOrders.Where(o => (!r.Has("state") || o.S("posstatus") == r["state"])
                    && (!r.Has("orderno") || o.S("orderno").Contains(r["orderno"]))
                    && PosState.TryTime(o.S("createtime"), out DateTime at) && at >= from && at <= to);
                return Js.Ok("", Js.Array(found.OrderByDescending(o => o.S("createtime")).Select(o => o.Clone())));
            });
            app.Till(s, "/mallorder/queryCount.do", r =>
            {
                CheckStore(s, r);
                return Js.Ok("", s.MallOrders.Count(o => o.S("posstatus") == Checkout));
            });
            app.Till(s, "/mallorder/updPosstatus.do", r =>
            {
                string status = r["posstatus"];
                if (status != Checkout && status != Settlement)
                {
                    throw new PosException("订单状态无效");
                }
                JsonObject order = s.MallOrders.Find(o => o.S("orderno") == r["orderno"] && r["orderno"] != "")
                    ?? throw new PosException("订单不存在");
                order["posstatus"] = status;
                return Js.Ok("订单状态已更新");
            });
        }

        private static void CheckStore(PosState s, Req r)
        {
            if (r["storeaccount"] != s.Store.S("account") || r["storecode"] != s.Store.S("storecode"))
            {
                throw new PosException("门店信息不匹配");
            }
        }
    }
}
