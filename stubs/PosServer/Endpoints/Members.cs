// Part of the stand-in for the till's server: member lookup, stored value, points and gift exchange.
using System.Text.Json.Nodes;

namespace PosServer.Endpoints
{
    internal static class MemberEndpoints
    {
        public static void Map(WebApplication app, PosState s)
        {
            app.Till(s, "/memberinfo/query.do", r =>
            {
                JsonObject q = r.Json("json");
                CheckStore(s, q.S("Storeid"), q.S("ParentStoreid"));
                return Js.Ok("", s.MemberView(s.Member(q.S("code"))));
            });
            app.Till(s, "/memberinfo/ywmx.do", r => Movement(s, r.Json("json")));
            app.Till(s, "/memberinfo/ywDel.do", r => Reverse(s, r.Json("json")));
            app.Till(s, "/memberinfo/integralop.do", r => Points(s, r));
            app.Till(s, "/giftchange/query.do", r =>
            {
                s.CheckStore(r["storeid"], r["parentstoreid"]);
                JsonObject member = s.Member(r["membercode"]);
                DateTime now = DateTime.Now;
                var gifts = s.Gifts.Where(g => PosState.TryTime(g.S("starttime"), out DateTime from) && from <= now
                    && PosState.TryTime(g.S("endtime"), out DateTime to) && to >= now);
                return Js.Ok("", new JsonObject
                {
                    ["memberinfo"] = s.MemberView(member),
                    ["giftinfo"] = Js.Array(gifts.Select(g =>
                    {
                        JsonObject item = g.Clone();
                        item["select"] = 0;
                        return item;
                    }))
                });
            });
            app.Till(s, "/giftchange/changeGift.do", r => ChangeGift(s, r));
        }

        private static void CheckStore(PosState s, string storeid, string parentstoreid)
        {
            s.CheckStore(storeid == "0" ? "" : storeid, parentstoreid == "0" ? "" : parentstoreid);
        }

        private static JsonObject Usable(PosState s, string code)
        {
            JsonObject member = s.Member(code);
            if (member.I("status") == 6)
            {
                throw new PosException("该会员已停用");
            }
            if (member.I("status") == 7)
            {
                throw new PosException("该会员卡已挂失");
            }
            return member;
        }

        /// <summary>
        /// A stored-value movement: type "1" top-up (amount plus bonus), type "3" payment (negative
        /// amount, checked against the password and the balance). The balance is the server's own.
        /// </summary>
        private static JsonObject Movement(PosState s, JsonObject m)
        {
            s.CheckStore(m.S("storeid"));
            if (s.Store.S("vipmoney") != "1")
            {
                throw new PosException("门店未开通储值业务");
            }
            JsonObject member = Usable(s, m.S("membercode"));
            string billno = m.S("billno");
            if (billno == "")
            {
                throw new PosException("单据号不能为空");
            }
            if (s.MemberMoves.Any(x => x.S("billno") == billno))
            {
                throw new PosException("单据号重复");
            }
            decimal ywmoney = m.D("ywmoney"), sendmoney = 0m, balance = member.D("nowmoney");
            if (m.S("type") == "1")
            {
                sendmoney = m.D("sendmoney");
                if (ywmoney <= 0 || sendmoney < 0)
                {
                    throw new PosException("充值金额必须大于0");
                }
            }
            else if (m.S("type") == "3")
            {
                if (ywmoney >= 0)
                {
                    throw new PosException("消费金额必须大于0");
                }
                if (member.S("pwd") != "" && member.S("pwd") != m.S("pwd"))
                {
                    throw new PosException("会员密码错误");
                }
                if (balance + ywmoney < 0)
                {
                    throw new PosException("储值余额不足，当前余额" + balance.ToString("0.00"));
                }
            }
            else
            {
                throw new PosException("业务类型无效");
            }
            decimal realmoney = ywmoney + sendmoney;
            member["nowmoney"] = balance + realmoney;
            s.MemberMoves.Add(new JsonObject
            {
                ["billno"] = billno,
                ["membercode"] = member.S("code"),
                ["storeid"] = s.StoreId,
                ["userid"] = m.S("userid"),
                ["type"] = m.S("type"),
                ["paymethod"] = m.S("paymethod"),
                ["ywmoney"] = ywmoney,
                ["sendmoney"] = sendmoney,
                ["realmoney"] = realmoney,
                ["nowmoney"] = balance + realmoney,
                ["memo"] = m.S("memo"),
                ["operatorcode"] = m.S("operatorcode"),
                ["time"] = PosState.Time(DateTime.Now)
            });
            return Js.Ok("操作成功", s.MemberView(member));
        }

        /// <summary>
        /// Gives back the stored-value payments a sale (billno = its bill number) took from the member:
        /// the amount asked (realmoney), else all that is not yet given back.
        /// </summary>
        private static JsonObject Reverse(PosState s, JsonObject m)
        {
            s.CheckStore(m.S("storeid"));
            JsonObject member = s.Member(m.S("membercode"));
            string sale = m.S("billno");
            var paid = s.MemberMoves.Where(x => x.S("type") == "3" && x.S("membercode") == member.S("code") && x.S("memo") == sale && sale != "").ToList();
            if (paid.Count == 0)
            {
                throw new PosException("未找到该单据的储值卡消费记录");
            }
            decimal left = -paid.Sum(x => x.D("realmoney"))
                - s.MemberMoves.Where(x => x.S("type") == "4" && x.S("membercode") == member.S("code") && x.S("billno") == sale).Sum(x => x.D("realmoney"));
            if (left <= 0)
            {
                throw new PosException("该单据已退款");
            }
            decimal back = m.D("realmoney") > 0 ? m.D("realmoney") : left;
            if (back > left)
            {
                throw new PosException("退款金额超过可退金额");
            }
            decimal balance = member.D("nowmoney") + back;
            member["nowmoney"] = balance;
            s.MemberMoves.Add(new JsonObject
            {
                ["billno"] = sale,
                ["membercode"] = member.S("code"),
                ["storeid"] = s.StoreId,
                ["type"] = "4",
                ["ywmoney"] = back,
                ["realmoney"] = back,
                ["nowmoney"] = balance,
                ["memo"] = m.S("memo"),
                ["operatorcode"] = m.S("operatorcode"),
                ["time"] = PosState.Time(DateTime.Now)
            });
            return Js.Ok("退款成功", s.MemberView(member));
        }

        private static JsonObject Points(PosState s, Req r)
        {
            s.CheckStore(r["storeid"]);
            JsonObject member = Usable(s, r["membercode"]);
            int score = r.Int("score");
            if (score <= 0)
            {
                throw new PosException("积分必须为正整数");
            }
            if (r["operation"] == "decrease")
            {
                if (member.I("useablepoint") < score || member.I("totalpoint") < score)
                {
                    throw new PosException("会员积分不足");
                }
                score = -score;
            }
            else if (r["operation"] != "increase")
            {
                throw new PosException("操作类型无效");
            }
            member["totalpoint"] = member.I("totalpoint") + score;
            member["useablepoint"] = member.I("useablepoint") + score;
            s.PointLogs.Add(new JsonObject
            {
                ["membercode"] = member.S("code"),
                ["change"] = score,
                ["cashier"] = r["cashier"],
                ["userid"] = r["userid"],
                ["remark"] = r["remark"],
                ["time"] = PosState.Time(DateTime.Now)
            });
            return Js.Ok("会员积分操作成功！");
        }

        /// <summary>
        /// One gift exchange: the gift's own points are taken from the member's usable points.
        /// </summary>
        private static JsonObject ChangeGift(PosState s, Req r)
        {
            s.CheckStore(r["storeid"], r["parentstoreid"]);
            JsonObject member = Usable(s, r["membercode"]);
            if (r["memberid"] != "" && r["memberid"] != member.S("id"))
            {
                throw new PosException("会员信息不一致");
            }
            DateTime now = DateTime.Now;
            JsonObject gift = s.Gifts.Find(g => g.S("productid") == r["productid"]) ?? throw new PosException("兑换礼品不存在");
            if (!PosState.TryTime(gift.S("starttime"), out DateTime from) || from > now || !PosState.TryTime(gift.S("endtime"), out DateTime to) || to < now)
            {
                throw new PosException("该礼品不在兑换期内");
            }
            int need = (int)Math.Ceiling(gift.D("needcount"));
            if (member.I("useablepoint") < need)
            {
                throw new PosException("可用积分不足");
            }
            member["useablepoint"] = member.I("useablepoint") - need;
            s.AddStock(gift.L("productid"), -gift.I("count"));
            s.PointLogs.Add(new JsonObject
            {
                ["membercode"] = member.S("code"),
                ["change"] = -need,
                ["productid"] = gift.L("productid"),
                ["goodsnum"] = gift.I("count"),
                ["userid"] = r["userid"],
                ["remark"] = "积分兑换",
                ["time"] = PosState.Time(DateTime.Now)
            });
            return Js.Ok("兑换成功");
        }
    }
}
