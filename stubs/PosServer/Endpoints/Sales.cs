// Part of the stand-in for the till's server: sales upload and stock lookup.
using System.Text.Json.Nodes;

namespace PosServer.Endpoints
{
    internal static class SalesEndpoints
    {
        public static void Map(WebApplication app, PosState s)
        {
            app.Till(s, "/selllog/add.do", r =>
            {
                JsonObject sale = r.Json("jsonSellLog");
                sale["relaList"] = r.JsonArray("jsonSellLogRela");
                sale["paydetail"] = r.JsonArray("jsonSellLogPay");
                return Js.Ok(StoreSale(s, sale) ? "上传成功" : "单据已上传");
            });
            app.Till(s, "/selllog/batchadd.do", r =>
            {
                JsonArray taken = new JsonArray();
                foreach (JsonObject sale in r.JsonArray("selllogList").OfType<JsonObject>())
                {
                    try
                    {
                        StoreSale(s, sale);
                        taken.Add(sale["Id"]?.DeepClone());
                    }
                    catch (PosException)
                    {
                    }
                }
                return Js.Ok("已接收" + taken.Count + "笔", taken);
            });
            app.Till(s, "/productstock/query.do", r => StockQuery(s, r));
        }

        /// <summary>
        /// Keeps a sale once per (store, bill number) and moves the stock of its lines; a return's
        /// negative counts put stock back. Answers false when the bill was already there.
        /// </summary>
        private static bool StoreSale(PosState s, JsonObject sale)
        {
            s.CheckStore(sale.S("storeid"));
            string note = sale.S("note");
            if (note == "")
            {
                throw new PosException("单据号不能为空");
            }
            if (s.Sales.Any(x => x.S("note") == note))
            {
                return false;
            }
            JsonObject copy = sale.Clone();
            copy["receivedat"] = PosState.Time(DateTime.Now);
            s.Sales.Add(copy);
            foreach (JsonObject line in Js.Objects(copy["relaList"]))
            {
                if (line.L("productid") > 0)
                {
                    s.AddStock(line.L("productid"), -line.D("count"));
                }
            }
            JsonObject member = s.Members.Find(m => m.S("code") == sale.S("membercode") && sale.S("membercode") != "");
            if (member != null)
            {
                decimal total = sale.D("total");
                member["paymoney"] = member.D("paymoney") + total;
                member["paycount"] = member.I("paycount") + (total >= 0 ? 1 : 0);
            }
            return true;
        }

        private static JsonObject StockQuery(PosState s, Req r)
        {
            JsonObject query = r.Json("json");
            s.CheckStore(query.S("storeid"));
            string note = query.S("note");
            if (note == "")
            {
                throw new PosException("请输入商品编码或名称");
            }
            var found = s.Goods.Where(g => !s.IsDeleted(g) && (g.S("code").Contains(note) || g.S("name").Contains(note)
                || g.S("helpcode").Contains(note, StringComparison.OrdinalIgnoreCase)
                || s.Barcodes.Any(b => b.L("productinfoid") == g.L("id") && b.S("code") == note)));
            return Js.Ok("", Js.Array(found.Select(g => new JsonObject
            {
                ["storeid"] = s.StoreId,
                ["count"] = (int)Math.Floor(s.StockOf(g.L("id"))),
                ["unitid"] = g.I("unitid"),
                ["unitname"] = g.S("unitname"),
                ["sizeid"] = "",
                ["sizename"] = "",
                ["productid"] = g.I("id"),
                ["productcode"] = g.S("code"),
                ["productname"] = g.S("name")
            })));
        }
    }
}
