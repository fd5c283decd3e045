// Part of the stand-in for the payment gateway: signed calls, terminals and their orders, kept per instance.
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace PosServer.Endpoints
{
    internal static class GatewayEndpoints
    {
        /// <summary>
        /// An error of the outer envelope (result_code 400).
        /// </summary>
        private sealed class GatewayException : Exception
        {
            public readonly string Code;

            public GatewayException(string code, string message) : base(message)
            {
                Code = code;
            }
        }

        public static void Map(WebApplication app, PosState s)
        {
            Post(app, s, "/terminal/activate", b => Activate(s, b));
            Post(app, s, "/terminal/checkin", b =>
            {
                Terminal t = TerminalOf(s, b);
                t.Key = NewKey();
                t.DeviceId = b.S("device_id");
                s.SaveTerminals();
                return new JsonObject { ["terminal_sn"] = t.Sn, ["terminal_key"] = t.Key };
            });
            Post(app, s, "/upay/v2/pay", b => Create(s, b, false));
            Post(app, s, "/upay/v2/precreate", b => Create(s, b, true));
            Post(app, s, "/upay/v2/query", b =>
            {
                TerminalOf(s, b);
                GatewayOrder o = Find(s, b.S("sn"), b.S("client_sn"));
                return o == null ? NotFound() : Biz("SUCCESS", o);
            });
            Post(app, s, "/upay/v2/cancel", b => Cancel(s, b));
            Post(app, s, "/upay/v2/refund", b => Refund(s, b));
            // Unlike a real payment service, where an order is paid only when the customer pays,
            // no customer payment ever arrives here. This unsigned route stands in for that step.
            // It marks a CREATED order, found by sn or client_sn, as PAID with a made-up trade
            // number. It answers 200 only for a paid order with nothing refunded, 409 otherwise,
            // and 404 when no order matches.
            app.MapPost("/__test/pay", (string sn) =>
            {
                lock (s.Sync)
                {
                    GatewayOrder o = Find(s, sn, sn);
                    if (o == null)
                    {
                        return Results.NotFound();
                    }
                    if (o.Status == "CREATED")
                    {
                        o.Status = "PAID";
                        o.TradeNo = "4200" + DateTime.Now.ToString("yyyyMMddHHmmss") + RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                    }
                    JsonObject data = Data(o);
                    return Results.Json(data, statusCode: o.Status == "PAID" && o.Refunded == 0 ? 200 : 409);
                }
            });
        }

        /// <summary>
        /// Maps a gateway call: a JSON body with the header "Authorization: sn sign", whose sign must
        /// be the MD5 of the exact body followed by the key of sn (see CheckSign); the handler gives
        /// biz_response, which goes into the 200 envelope.
        /// </summary>
        private static void Post(WebApplication app, PosState s, string path, Func<JsonObject, JsonObject> handler)
        {
            app.MapPost(path, async (HttpContext ctx) =>
            {
                JsonObject reply;
                try
                {
                    string text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                    JsonObject body = Js.ParseObject(text) ?? throw new GatewayException("INVALID_PARAMS", "请求内容不是有效的JSON");
                    string[] auth = ctx.Request.Headers.Authorization.ToString().Trim().Split(' ');
                    JsonObject biz;
                    lock (s.Sync)
                    {
                        CheckSign(s, path, auth[0], auth[auth.Length - 1], text);
                        biz = handler(body);
                    }
                    if (path == "/upay/v2/pay" && biz.S("result_code") == "PAY_IN_PROGRESS")
                    {
                        biz = await WaitForCustomer(s, ((JsonObject)biz["data"]).S("sn"), biz);
                    }
                    reply = new JsonObject { ["result_code"] = "200", ["error_code"] = "", ["error_message"] = "", ["biz_response"] = biz };
                }
                catch (GatewayException e)
                {
                    reply = new JsonObject { ["result_code"] = "400", ["error_code"] = e.Code, ["error_message"] = e.Message };
                }
                catch (Exception e)
                {
                    reply = new JsonObject { ["result_code"] = "500", ["error_code"] = "INTERNAL_SERVER_ERROR", ["error_message"] = e.Message };
                }
                return Js.Write(reply);
            });
        }

        /// <summary>
        /// A barcode payment waits for the customer's "paid" (or a cancel) up to PayWaitSeconds,
        /// as the real gateway holds the request; after that it answers "in progress".
        /// </summary>
        private static async Task<JsonObject> WaitForCustomer(PosState s, string sn, JsonObject waiting)
        {
            DateTime end = DateTime.Now.AddSeconds(s.PayWaitSeconds);
            while (DateTime.Now < end)
            {
                await Task.Delay(200);
                lock (s.Sync)
                {
                    GatewayOrder o = Find(s, sn, null);
                    if (o == null || o.Status != "CREATED")
                    {
                        return o != null && o.Status == "PAID" ? Biz("PAY_SUCCESS", o) : waiting;
                    }
                }
            }
            return waiting;
        }

        /// <summary>
        /// Activation is signed by the vendor (sn and key of the store's vendor), every other call by
        /// the terminal sn with its current key.
        /// </summary>
        private static void CheckSign(PosState s, string path, string sn, string sign, string body)
        {
            string key;
            if (path == "/terminal/activate")
            {
                key = sn == s.Store.S("vendorsn") ? s.Store.S("vendorkey")
                    : throw new GatewayException("INVALID_VENDOR", "服务商序列号无效");
            }
            else
            {
                key = s.Terminals.TryGetValue(sn, out Terminal t) ? t.Key
                    : throw new GatewayException("ILLEGAL_TERMINAL", "终端号不存在或未激活");
            }
            if (!string.Equals(PosState.Md5(body + key), sign, StringComparison.OrdinalIgnoreCase))
            {
                throw new GatewayException("ILLEGAL_SIGN", "签名错误");
            }
        }

        private static JsonObject Activate(PosState s, JsonObject b)
        {
            if (b.S("code") != s.Store.S("vendorcode"))
            {
                throw new GatewayException("INVALID_ACTIVATION_CODE", "激活码无效");
            }
            Terminal t = new Terminal
            {
                Sn = "100" + s.Store.S("vendorcode") + (s.NextTerminal++).ToString("D5"),
                Key = NewKey(),
                DeviceId = b.S("device_id")
            };
            s.Terminals[t.Sn] = t;
            s.SaveTerminals();
            return new JsonObject { ["terminal_sn"] = t.Sn, ["terminal_key"] = t.Key };
        }

        private static JsonObject Create(PosState s, JsonObject b, bool precreate)
        {
            Terminal t = TerminalOf(s, b);
            string clientSn = b.S("client_sn");
            if (clientSn == "")
            {
                return Fail("INVALID_PARAMS", "client_sn不能为空");
            }
            if (!long.TryParse(b.S("total_amount"), out long amount) || amount <= 0)
            {
                return Fail("INVALID_PARAMS", "total_amount无效");
            }
            if (!precreate && b.S("dynamic_id") == "")
            {
                return Fail("INVALID_PARAMS", "dynamic_id不能为空");
            }
            if (s.Orders.Any(o => o.ClientSn == clientSn))
            {
                return Fail("CLIENT_SN_CONFLICT", "商户订单号重复");
            }
            GatewayOrder order = new GatewayOrder
            {
                Sn = "7895" + (s.NextOrder++).ToString("D12"),
                ClientSn = clientSn,
                TerminalSn = t.Sn,
                Amount = amount,
                Payway = b.S("payway") == "" ? "3" : b.S("payway"),
                Subject = b.S("subject"),
                Operator = b.S("operator"),
                Status = "CREATED"
            };
            s.Orders.Add(order);
            if (precreate)
            {
                JsonObject biz = Biz("PRECREATE_SUCCESS", order);
                biz["data"]["qr_code"] = "upay://order/" + order.Sn;
                return biz;
            }
            JsonObject waiting = Biz("PAY_IN_PROGRESS", order);
            waiting["error_code"] = "";
            waiting["error_message"] = "等待顾客付款";
            return waiting;
        }

        /// <summary>
        /// An unpaid order becomes PAY_CANCELED; a paid one not yet refunded is given back in full.
        /// </summary>
        private static JsonObject Cancel(PosState s, JsonObject b)
        {
            TerminalOf(s, b);
            GatewayOrder o = Find(s, b.S("sn"), b.S("client_sn"));
            if (o == null)
            {
                return NotFound();
            }
            if (o.Status == "CREATED")
            {
                o.Status = "PAY_CANCELED";
            }
            else if (o.Status == "PAID" && o.Refunded == 0)
            {
                o.Refunded = o.Amount;
                o.Status = "REFUNDED";
            }
            else if (o.Status != "PAY_CANCELED")
            {
                return Fail("UPAY_CANCEL_INVALID_ORDER_STATE", "订单已退款，不能撤单");
            }
            return Biz("CANCEL_SUCCESS", o);
        }

        private static JsonObject Refund(PosState s, JsonObject b)
        {
            TerminalOf(s, b);
            GatewayOrder o = Find(s, b.S("sn"), b.S("client_sn"));
            if (o == null)
            {
                return NotFound();
            }
            string requestNo = b.S("refund_request_no");
            if (requestNo != "" && o.RefundNos.Contains(requestNo))
            {
                return Biz("REFUND_SUCCESS", o);
            }
            if (o.Status != "PAID")
            {
                return Fail("UPAY_REFUND_INVALID_ORDER_STATE", o.Status == "REFUNDED" ? "订单已全额退款" : "订单未支付，不能退款");
            }
            if (!long.TryParse(b.S("refund_amount"), out long amount) || amount <= 0)
            {
                return Fail("INVALID_PARAMS", "refund_amount无效");
            }
            if (amount > o.Amount - o.Refunded)
            {
                return Fail("UPAY_REFUND_AMOUNT_EXCEEDED", "退款金额超过可退金额");
            }
            o.Refunded += amount;
            o.RefundNos.Add(requestNo);
            if (o.Refunded == o.Amount)
            {
                o.Status = "REFUNDED";
            }
            JsonObject biz = Biz("REFUND_SUCCESS", o);
            biz["data"]["refund_amount"] = amount.ToString();
            return biz;
        }

        private static Terminal TerminalOf(PosState s, JsonObject b)
        {
            return s.Terminals.TryGetValue(b.S("terminal_sn"), out Terminal t) ? t
                : throw new GatewayException("ILLEGAL_TERMINAL", "终端号不存在或未激活");
        }

        private static GatewayOrder Find(PosState s, string sn, string clientSn)
        {
            GatewayOrder o = string.IsNullOrWhiteSpace(sn) ? null : s.Orders.Find(x => x.Sn == sn);
            return o ?? (string.IsNullOrWhiteSpace(clientSn) ? null : s.Orders.Find(x => x.ClientSn == clientSn));
        }

        private static JsonObject Data(GatewayOrder o)
        {
            return new JsonObject
            {
                ["sn"] = o.Sn,
                ["client_sn"] = o.ClientSn,
                ["trade_no"] = o.TradeNo,
                ["order_status"] = o.Status,
                ["total_amount"] = o.Amount.ToString(),
                ["net_amount"] = (o.Amount - o.Refunded).ToString(),
                ["refunded_amount"] = o.Refunded.ToString(),
                ["payway"] = o.Payway,
                ["subject"] = o.Subject,
                ["operator"] = o.Operator,
                ["terminal_sn"] = o.TerminalSn
            };
        }

        private static JsonObject Biz(string resultCode, GatewayOrder o)
        {
            return new JsonObject { ["result_code"] = resultCode, ["data"] = Data(o) };
        }

        private static JsonObject Fail(string errorCode, string message)
        {
            return new JsonObject { ["result_code"] = "FAIL", ["error_code"] = errorCode, ["error_message"] = message };
        }

        private static JsonObject NotFound()
        {
            return Fail("UPAY_ORDER_NOT_EXISTS", "订单不存在");
        }

        private static string NewKey()
        {
            return Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
        }
    }
}
