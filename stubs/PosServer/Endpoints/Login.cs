// Part of the stand-in for the till's server: login, session, account, cashier float and discount authorization.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace PosServer.Endpoints
{
    internal static class LoginEndpoints
    {
        public static void Map(WebApplication app, PosState s)
        {
            app.Till(s, "/pos/login/tologin.do", r => Login(s, r));
            app.Till(s, "/hearbeat/test.do", r =>
            {
                s.CheckStore(r["storeid"]);
                return Js.Ok("在线");
            });
            app.Till(s, "/user/updatePwd.do", r => UpdatePassword(s, r));
            app.Till(s, "/cashier/bind.do", r => Bind(s, r));
            app.Till(s, "/cashier/bindverifer.do", r => BindVerify(s, r));
            app.Till(s, "/cashier/operation.do", r => CashierOperation(s, r));
            app.Till(s, "/cashier/verifier.do", r => Verify(s, r));
            app.Till(s, "/posclient/version.do", r => ClientVersion(s, r));
            app.MapGet("/__test/sms", (string mobile) =>
            {
                lock (s.Sync)
                {
                    return s.SmsCodes.TryGetValue(mobile ?? "", out JsonObject sms)
                        ? Results.Text(sms.S("code"))
                        : Results.NotFound();
                }
            });
        }

        private static JsonObject Login(PosState s, Req r)
        {
            string user = r["user"];
            if (user == "" || r["pwd"] == "")
            {
                throw new PosException("请输入账号和密码");
            }
            JsonObject u;
            if (r["type"] == "1")
            {
                u = s.Users.Find(x => x.S("account") == user) ?? s.Users.Find(x => x.S("mobile") == user);
            }
            else if (r["type"] == "2")
            {
                if (r["account"] != s.Store.S("account"))
                {
                    throw new PosException("门店账号不存在");
                }
                u = s.Users.Find(x => x.S("usercode") == user);
            }
            else
            {
                throw new PosException("登录方式无效");
            }
            if (u == null)
            {
                throw new PosException("用户不存在");
            }
            if (u.S("password") != r["pwd"])
            {
                throw new PosException("密码错误");
            }

            JsonObject device = s.Device(r["deviceid"], r["devicename"]);
            string devicecode = device.S("devicecode");
            string today = DateTime.Now.ToString("yyMMdd", CultureInfo.InvariantCulture);
            JsonObject store = s.Store;
            JsonArray saleParam = new JsonArray();
            foreach (JsonObject p in Js.Objects(store["SaleParam"]))
            {
                JsonObject row = p.Clone();
                row["storeid"] = s.StoreId;
                saleParam.Add(row);
            }
            JsonObject data = new JsonObject
            {
                ["storeid"] = s.StoreId,
                ["parentstoreid"] = s.ParentId,
                ["account"] = store.S("account"),
                ["storename"] = store.S("name"),
                ["storecode"] = store.S("storecode"),
                ["id"] = u.I("id"),
                ["userid"] = u.I("userid"),
                ["usercode"] = u.S("usercode"),
                ["mobile"] = u.S("mobile"),
                ["mindiscount"] = u.I("mindiscount"),
                ["expiretime"] = store.S("expiretime"),
                ["cashierauthority"] = store.S("cashierauthority"),
                ["vendorcode"] = store.S("vendorcode"),
                ["vendorsn"] = store.S("vendorsn"),
                ["vendorkey"] = store.S("vendorkey"),
                ["wosaichannelcode"] = store.S("wosaichannelcode"),
                ["devicecode"] = devicecode,
                ["LastOrderNo"] = s.LastCounter(s.Sales.Select(x => x.S("note")), devicecode, today),
                ["LastYwNo"] = s.LastCounter(s.MemberMoves.Select(x => x.S("billno")), devicecode, null),
                ["iccardcode"] = store.S("iccardcode"),
                ["vipmoney"] = store.S("vipmoney"),
                ["tips"] = store.S("tips"),
                ["SaleParam"] = saleParam,
                ["saleset"] = store["saleset"]?.DeepClone() ?? new JsonObject()
            };
            return Js.Ok("登录成功", data);
        }

        private static JsonObject UpdatePassword(PosState s, Req r)
        {
            JsonObject info = r.Json("json");
            JsonObject u = s.UserById(info.S("userid")) ?? throw new PosException("用户不存在");
            if (u.S("password") != info.S("oldpass"))
            {
                throw new PosException("原密码错误");
            }
            string password = info.S("password");
            if (password == "")
            {
                throw new PosException("新密码不能为空");
            }
            if (info["password2"] != null && info.S("password2") != password)
            {
                throw new PosException("两次输入的新密码不一致");
            }
            u["password"] = password;
            return Js.Ok("密码修改成功");
        }

        private static JsonObject Bind(PosState s, Req r)
        {
            JsonObject u = s.UserById(r["userid"]) ?? throw new PosException("用户不存在");
            string mobile = r["mobile"];
            if (mobile.Length != 11 || !mobile.All(char.IsAsciiDigit))
            {
                throw new PosException("手机号码格式不正确");
            }
            if (s.Users.Any(x => x != u && x.S("mobile") == mobile))
            {
                throw new PosException("该手机号已被其他用户绑定");
            }
            string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            s.SmsCodes[mobile] = new JsonObject
            {
                ["userid"] = u.S("userid"),
                ["code"] = code,
                ["expires"] = PosState.Time(DateTime.Now.AddMinutes(5))
            };
            return Js.Ok("验证码已发送至" + mobile);
        }

        private static JsonObject BindVerify(PosState s, Req r)
        {
            JsonObject u = s.UserById(r["userid"]) ?? throw new PosException("用户不存在");
            string mobile = r["mobile"];
            if (!s.SmsCodes.TryGetValue(mobile, out JsonObject sms) || sms.S("userid") != r["userid"])
            {
                throw new PosException("请先获取验证码");
            }
            PosState.TryTime(sms.S("expires"), out DateTime expires);
            if (DateTime.Now > expires)
            {
                s.SmsCodes.Remove(mobile);
                throw new PosException("验证码已过期，请重新获取");
            }
            if (sms.S("code") != r["code"])
            {
                throw new PosException("验证码错误");
            }
            s.SmsCodes.Remove(mobile);
            u["mobile"] = mobile;
            return Js.Ok("绑定成功!");
        }

        private static JsonObject CashierOperation(PosState s, Req r)
        {
            s.CheckStore(r["storeid"]);
            string userid = r["userid"];
            if (s.UserById(userid) == null)
            {
                throw new PosException("用户不存在");
            }
            int stype = r.Int("stype");
            if (stype < 1 || stype > 3)
            {
                throw new PosException("操作类型无效");
            }
            if (!decimal.TryParse(r["amount"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal amount) || amount < 0 || (stype != 3 && amount == 0))
            {
                throw new PosException("金额必须大于0");
            }
            string key = s.StoreId + ":" + userid;
            if (!s.Shifts.TryGetValue(key, out string interid))
            {
                interid = (s.NextInterId++).ToString();
                s.Shifts[key] = interid;
            }
            s.CashOps.Add(new JsonObject
            {
                ["interid"] = interid,
                ["storeid"] = s.StoreId,
                ["userid"] = userid,
                ["stype"] = stype,
                ["amount"] = amount,
                ["time"] = PosState.Time(DateTime.Now)
            });
            if (stype == 3)
            {
                interid = (s.NextInterId++).ToString();
                s.Shifts[key] = interid;
            }
            return Js.Ok("保存成功", interid);
        }

        private static JsonObject Verify(PosState s, Req r)
        {
            s.CheckStore(r["storeid"]);
            JsonObject sup;
            if (r["code"] != "")
            {
                sup = s.Users.Find(x => x.S("authcode") != "" && x.S("authcode") == r["code"])
                    ?? throw new PosException("授权码无效");
            }
            else if (r["user"] != "")
            {
                sup = s.Users.Find(x => x.S("authcode") != "" && (x.S("account") == r["user"] || x.S("usercode") == r["user"]));
                if (sup == null || sup.S("password") != r["password"])
                {
                    throw new PosException("授权人账号或密码错误");
                }
            }
            else
            {
                throw new PosException("请扫描授权码");
            }
            if (!decimal.TryParse(r["discount"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal discount) || discount <= 0 || discount > 100)
            {
                throw new PosException("折扣无效");
            }
            if (discount < sup.I("mindiscount"))
            {
                throw new PosException("折扣低于授权人" + sup.S("name") + "的最低折扣" + sup.I("mindiscount") + "%");
            }
            return Js.Ok("授权成功");
        }

        private static JsonObject ClientVersion(PosState s, Req r)
        {
            Version.TryParse(r["versionname"], out Version current);
            Version.TryParse(s.Client.S("versionname"), out Version latest);
            if (latest != null && (current == null || latest > current))
            {
                return Js.Ok("", new JsonObject
                {
                    ["versioncode"] = s.Client.I("versioncode"),
                    ["versionname"] = s.Client.S("versionname"),
                    ["remark"] = s.Client.S("remark"),
                    ["downloadaddress"] = s.Client.S("downloadaddress"),
                    ["forcerenew"] = s.Client.I("forcerenew")
                });
            }
            return Js.Fail("已是最新版本");
        }
    }
}
