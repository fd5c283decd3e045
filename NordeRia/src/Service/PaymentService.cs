/*
 * Sends payment-gateway requests for terminal activation and check-in, barcode pay, QR precreate,
 * query, refund, cancel and revoke, and turns each reply into a PaymentResult or a JObject. The
 * order-level methods read the logged-in store's terminal serial and key from BaseService, build
 * and sign the body, post it through HttpUtils and check the reply at two levels: the outer
 * result_code must be "200", then biz_response carries the business result_code and its data. Pay
 * falls back to query and cancel when no error reply was read. Precreate shows the QR window,
 * posts a paid amount to the open payment window and cancels orders that end unpaid.
 */
using NordeRia.Entity;
using NordeRia.Ui;
using NordeRia.Ui.Main;
using NordeRia.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace NordeRia.Service
{
    /// <summary>
    /// Calls to the mobile-payment gateway. Every request body is JSON text built by concatenation
    /// and signed with an MD5 of that exact text followed by a key. Values go in JSON-escaped.
    /// </summary>
    public class PaymentService
    {
        /// <summary>
        /// Reads a plain-text reply. Success is set when the text contains "Pay Success.", and the
        /// numbers are filled only when splitting on "&amp;" gives exactly two parts. For "Pay
        /// Success.123&amp;456" the dot is at index 11, so PaymentNo is ".123" with the dot kept
        /// and OrderNo is "456". Any other part count leaves both null, and a null msg throws at
        /// Contains.
        /// </summary>
        public static PaymentResult ParsePayment(String msg)
        {
          

            PaymentResult result = new PaymentResult();

            result.Success = msg.Contains("Pay Success.");
            
            String[] parts = msg.Split(new string[] { "&" }, StringSplitOptions.None);

            if (parts.Length == 2)
            {
                int index = parts[0].IndexOf(".");

                result.PaymentNo = parts[0].Substring(index, parts[0].Length - index);
                result.OrderNo = parts[1];
            }

            return result;
        }

        public static PaymentResult WosaiPay(int pay, string billcode, string payway)
        {
            byte[] receive = new byte[1024];

            var msg = System.Text.Encoding.UTF8.GetString(receive);

            return ParsePayment(msg);
        }

        /// <summary>
        /// Activates a terminal with the vendor credentials and an activation code. The body is
        /// signed with vendor_key and posted under vendor_sn, and the returned terminal_sn and
        /// terminal_key are used at once for a check-in. Returns the check-in's biz_response when
        /// that is not null, else the activation's own biz_response, so the caller gets terminal
        /// credentials either way. A non-200 reply, an empty reply or any exception gives null.
        /// </summary>
        public static JObject ShowQianBaV2_activate(string vendor_sn, string vendor_key, string code, string channelcode)
        {

            string strURI = Constants.ShouQianBa_URI + "/terminal/activate";
            StringBuilder param = new StringBuilder();
            param.Append("{");
            param.Append("\"app_id\":" + JsonConvert.ToString(channelcode));
            param.Append(",\"code\":" + JsonConvert.ToString(code));
            // The device id comes from BaseService.GetHWUniqueID, the same value the check-in
            // sends.
            param.Append(",\"device_id\":" + JsonConvert.ToString(BaseService.GetHWUniqueID()));
            param.Append(",\"sdk_version\":\"C# SDK v1.0\"");
            param.Append("}");
            string jsonparam = param.ToString();

            // The signature covers the exact body string that is posted. Any change to jsonparam
            // after this line would make the body no longer match its signature.
            string sign = EncryptionUtils.Md5(jsonparam + vendor_key);

            try
            {
                string result = HttpUtils.httpPost(strURI, jsonparam, vendor_sn, sign);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject reply = (JObject)JsonConvert.DeserializeObject(result);

                    string result_code = reply["result_code"].ToString();
                    if (!"200".Equals(result_code))
                    {
                        return null;
                    }
                    string resultjson = reply["biz_response"].ToString();
                    // biz_response is turned back into text and parsed again into its own JObject.
                    // A missing key makes the indexer return null and the ToString call below
                    // throw, which the empty catch turns into a null result.
                    JObject bizResponse = (JObject)JsonConvert.DeserializeObject(resultjson);

                    string terminal_sn = bizResponse["terminal_sn"].ToString();
                    string terminal_key = bizResponse["terminal_key"].ToString();

                    if (terminal_sn == null || terminal_key == null)
                    {
                        return null;
                    }
                   // Check-in is signed with the new terminal_key, so it can only run after
                   // activation has returned one.
                   JObject data= ShowQianBaV2_checkin(terminal_sn, terminal_key);
                   if (data == null)
                   {
                       return bizResponse;
                   }
                   else
                   {
                       return data;
                   }
                }
                return null;
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Checks a terminal in. The body holds terminal_sn and the device id, is signed with
        /// terminal_key and is posted under terminal_sn. Returns biz_response on an outer "200",
        /// and null on any other code, an empty reply or an exception.
        /// </summary>
        public static JObject ShowQianBaV2_checkin(string terminal_sn, string terminal_key)
        {

            string strURI = Constants.ShouQianBa_URI + "/terminal/checkin";

            StringBuilder param = new StringBuilder();
            param.Append("{");
            param.Append("\"terminal_sn\":" + JsonConvert.ToString(terminal_sn));
            param.Append(",\"device_id\":" + JsonConvert.ToString(BaseService.GetHWUniqueID()));
            param.Append("}");
            string jsonparam = param.ToString();


            string sign = EncryptionUtils.Md5(jsonparam + terminal_key);

            try
            {
                string result = HttpUtils.httpPost(strURI, jsonparam, terminal_sn, sign);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject reply = (JObject)JsonConvert.DeserializeObject(result);

                    string result_code = reply["result_code"].ToString();
                    if (!"200".Equals(result_code))
                    {
                        return null;
                    }
                    string resultjson = reply["biz_response"].ToString();
                    JObject bizResponse = (JObject)JsonConvert.DeserializeObject(resultjson);

                    if (bizResponse["terminal_sn"].ToString() == null || bizResponse["terminal_key"].ToString() == null)
                    {
                        return null;
                    }

                    return bizResponse;
                }
                return null;
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Barcode payment against the scanned dynamic_id. The result starts as a failure. When the
        /// reply is empty or cannot be read, the order is looked up by client_sn: a paid one is
        /// returned as success, any other is cancelled.
        /// </summary>
        public static PaymentResult ShowQianBaV2_pay(string client_sn, string total_amount, string dynamic_id, string subject, string payway)
        {
            string strURI = Constants.ShouQianBa_URI + "/upay/v2/pay";
            // long.Parse runs before any try, so a missing or non-numeric store id throws to the
            // caller instead of returning a failed result. The other v2 methods read the store id
            // the same way.
            long storeId = long.Parse(BaseService.GetLoginStoreId());

            string terminal_sn = BaseService.GetWoSaiTerminalSN(storeId);
            string terminal_key = BaseService.GetWoSaiTerminalKey(storeId);

            PaymentService.PaymentResult paymentresult = new  PaymentService.PaymentResult();
            paymentresult.Success = false;
            paymentresult.Message = "支付失败";

            // Blank terminal credentials return at once with the setup warning, before any request
            // and before the query-and-cancel step.
            if (String.IsNullOrWhiteSpace(terminal_sn) || String.IsNullOrWhiteSpace(terminal_key))
            {
                paymentresult.Message = "终端号或终端密钥无效," + Constants.PaymentSetWarning;
                return paymentresult;

            }
            // An empty subject is replaced by a default order title.
            if (string.IsNullOrEmpty(subject))
            {
                subject = "商品POS订单";
            }

            string code = BaseService.GetLoginCode();

            StringBuilder param = new StringBuilder();
            param.Append("{");
            param.Append("\"terminal_sn\":" + JsonConvert.ToString(terminal_sn));
            param.Append(",\"client_sn\":" + JsonConvert.ToString(client_sn));
            param.Append(",\"total_amount\":" + JsonConvert.ToString(total_amount));
            param.Append(",\"dynamic_id\":" + JsonConvert.ToString(dynamic_id));
            param.Append(",\"subject\":" + JsonConvert.ToString(subject));
            // operator is the logged-in user's code from BaseService.
            param.Append(",\"operator\":" + JsonConvert.ToString(code));
            param.Append(",\"payway\":" + JsonConvert.ToString(payway));
            param.Append("}");
            string jsonparam = param.ToString();

            string sign = EncryptionUtils.Md5(jsonparam + terminal_key);

            try
            {
                string result = HttpUtils.httpPost(strURI, jsonparam, terminal_sn, sign);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject reply = (JObject)JsonConvert.DeserializeObject(result);

                    // ResultCode first holds the outer code. When that code is "200", it is
                    // overwritten with biz_response's result_code, so callers see the inner code
                    // for business results.
                    paymentresult.ResultCode = reply["result_code"].ToString();
                    if ("200".Equals(paymentresult.ResultCode))
                    {
                        string resultjson = reply["biz_response"].ToString();
                        JObject bizResponse = (JObject)JsonConvert.DeserializeObject(resultjson);


                        paymentresult.ResultCode = bizResponse["result_code"].ToString();
                        // Only an exact "PAY_SUCCESS" counts. Any other inner code copies
                        // error_code and error_message, and the set ErrorCode keeps the
                        // query-and-cancel step below from running.
                        if ("PAY_SUCCESS".Equals(paymentresult.ResultCode))
                        {
                            string data = bizResponse["data"].ToString();
                            JObject payData = (JObject)JsonConvert.DeserializeObject(data);
                            // trade_no becomes PaymentNo, the gateway's sn becomes OrderNo, and
                            // the echoed client_sn becomes ClientSN.
                            paymentresult.PaymentNo = payData["trade_no"].ToString();
                            paymentresult.OrderNo = payData["sn"].ToString();
                            paymentresult.ClientSN = payData["client_sn"].ToString();
                            paymentresult.Message = "支付成功";
                            paymentresult.Success = true;
                        }
                        else
                        {
                            paymentresult.ErrorCode = bizResponse["error_code"].ToString();
                            paymentresult.Message = bizResponse["error_message"].ToString();
                        }
                    }
                    else
                    {
                        paymentresult.ErrorCode = reply["error_code"].ToString();
                        paymentresult.Message = reply["error_message"].ToString();
                    }
                }
            }
            catch
            {

            }
            // ErrorCode is still null only when no error reply was read: the reply was empty, or
            // an exception came before any error_code was stored. The order state is then unknown,
            // so it is looked up by client_sn. A PAID order returns the query result with the
            // success message; otherwise the order is cancelled and the original failure is
            // returned.
            if (!paymentresult.Success && paymentresult.ErrorCode == null)
            {
                // An empty sn makes query look the order up by client_sn.
                PaymentResult query = ShowQianBav2_query("", client_sn);
                if ("PAID".Equals(query.OrderStatus))
                {
                    query.Message = "支付成功";
                    return query;
                }
                // The cancel result is not examined; the failure built above is what the caller
                // gets.
                ShowQianBav2_cancel("", client_sn);
            }
            return paymentresult;
        }

        /// <summary>
        /// Refunds refund_amount of order sn under refund_request_no. Only an exact inner
        /// "REFUND_SUCCESS" counts, and then the trade number, order sn and payway are filled from
        /// data. Error replies fill ErrorCode and Message, and an exception leaves the preset
        /// failure message.
        /// </summary>
        public static  PaymentResult ShowQianBav2_refund(string sn, string refund_request_no, string refund_amount)
        {
            string strURI = Constants.ShouQianBa_URI + "/upay/v2/refund";
            long storeId = long.Parse(BaseService.GetLoginStoreId());

            string terminal_sn = BaseService.GetWoSaiTerminalSN(storeId);
            string terminal_key = BaseService.GetWoSaiTerminalKey(storeId);
            string code = BaseService.GetLoginCode();

            StringBuilder param = new StringBuilder();
            param.Append("{");
            param.Append("\"terminal_sn\":" + JsonConvert.ToString(terminal_sn));
            param.Append(",\"sn\":" + JsonConvert.ToString(sn));
            param.Append(",\"refund_request_no\":" + JsonConvert.ToString(refund_request_no));
            param.Append(",\"refund_amount\":" + JsonConvert.ToString(refund_amount));
            param.Append(",\"operator\":" + JsonConvert.ToString(code));
            param.Append("}");
            string jsonparam = param.ToString();

            string sign = EncryptionUtils.Md5(jsonparam + terminal_key);
            PaymentService.PaymentResult paymentresult = new  PaymentService.PaymentResult();
            paymentresult.Success = false;
            paymentresult.Message = "退款失败"; 

            try
            {
                string result = HttpUtils.httpPost(strURI, jsonparam, terminal_sn, sign);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject reply = (JObject)JsonConvert.DeserializeObject(result);

                    paymentresult.ResultCode = reply["result_code"].ToString();
                    if ("200".Equals(paymentresult.ResultCode))
                    {
                        string resultjson = reply["biz_response"].ToString();
                        JObject bizResponse = (JObject)JsonConvert.DeserializeObject(resultjson);

                        paymentresult.ResultCode = bizResponse["result_code"].ToString();
                        if ("REFUND_SUCCESS".Equals(paymentresult.ResultCode))
                        {
                            paymentresult.Success = true;
                            string data = bizResponse["data"].ToString();
                            JObject payData = (JObject)JsonConvert.DeserializeObject(data);
                            paymentresult.Message = "退款成功";
                            paymentresult.PaymentNo = payData["trade_no"].ToString();
                            paymentresult.OrderNo = payData["sn"].ToString();
                            paymentresult.PayWay = payData["payway"].ToString();
                            
                        }
                        else
                        {
                            paymentresult.ErrorCode = bizResponse["error_code"].ToString();
                            paymentresult.Message = bizResponse["error_message"].ToString();
                        }
                    }
                    else
                    {
                        paymentresult.ErrorCode = reply["error_code"].ToString();
                        paymentresult.Message = reply["error_message"].ToString();
                    }
                }
            }
            catch
            {

            }
            return paymentresult;
        }

        /// <summary>
        /// Looks up one order, by sn when sn is not blank, else by client_sn, so exactly one of the
        /// two goes into the body. Success needs the inner code "SUCCESS" exactly. OrderStatus then
        /// carries the order's state, which pay and precreate compare with "PAID".
        /// </summary>
        public static PaymentResult ShowQianBav2_query(string sn, string client_sn)
        {
            string strURI = Constants.ShouQianBa_URI + "/upay/v2/query";
            long storeId = long.Parse(BaseService.GetLoginStoreId());

            string terminal_sn = BaseService.GetWoSaiTerminalSN(storeId);
            string terminal_key = BaseService.GetWoSaiTerminalKey(storeId);

            StringBuilder param = new StringBuilder();
            param.Append("{");
            param.Append("\"terminal_sn\":" + JsonConvert.ToString(terminal_sn));
            if (!String.IsNullOrWhiteSpace(sn))
            {
                param.Append(",\"sn\":" + JsonConvert.ToString(sn));
            }
            else
            {
                param.Append(",\"client_sn\":" + JsonConvert.ToString(client_sn));
            }
            param.Append("}");
            string jsonparam = param.ToString();

            string sign = EncryptionUtils.Md5(jsonparam + terminal_key);
            PaymentService.PaymentResult paymentresult = new PaymentService.PaymentResult();
            paymentresult.Success = false;
            paymentresult.Message = "查询失败";

            try
            {
                string result = HttpUtils.httpPost(strURI, jsonparam, terminal_sn, sign);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject reply = (JObject)JsonConvert.DeserializeObject(result);

                    paymentresult.ResultCode = reply["result_code"].ToString();
                    if ("200".Equals(paymentresult.ResultCode))
                    {
                        string resultjson = reply["biz_response"].ToString();
                        JObject bizResponse = (JObject)JsonConvert.DeserializeObject(resultjson);

                        paymentresult.ResultCode = bizResponse["result_code"].ToString();
                        if ("SUCCESS".Equals(paymentresult.ResultCode))
                        {
                            paymentresult.Success = true;
                            string data = bizResponse["data"].ToString();
                            JObject payData = (JObject)JsonConvert.DeserializeObject(data);
                            paymentresult.Message = "查询成功";
                            paymentresult.OrderNo = payData["sn"].ToString();
                            paymentresult.OrderStatus = payData["order_status"].ToString();
                            paymentresult.ClientSN = payData["client_sn"].ToString();
                        }
                        else
                        {
                            paymentresult.ErrorCode = bizResponse["error_code"].ToString();
                            paymentresult.Message = bizResponse["error_message"].ToString();
                        }
                    }
                    else
                    {
                        paymentresult.ErrorCode = reply["error_code"].ToString();
                        paymentresult.Message = reply["error_message"].ToString();
                    }
                }
            }
            catch
            {

            }
            return paymentresult;
        }

        /// <summary>
        /// Cancels an order chosen the same way as in query. Any inner code that contains "SUCCESS"
        /// counts, not only an exact match. Pay and precreate call this for their automatic cancel.
        /// </summary>
        public static PaymentResult ShowQianBav2_cancel(string sn, string client_sn)
        {
            string strURI = Constants.ShouQianBa_URI + "/upay/v2/cancel";
            long storeId = long.Parse(BaseService.GetLoginStoreId());

            string terminal_sn = BaseService.GetWoSaiTerminalSN(storeId);
            string terminal_key = BaseService.GetWoSaiTerminalKey(storeId);

            StringBuilder param = new StringBuilder();
            param.Append("{");
            param.Append("\"terminal_sn\":" + JsonConvert.ToString(terminal_sn));
            if (!String.IsNullOrWhiteSpace(sn))
            {
                param.Append(",\"sn\":" + JsonConvert.ToString(sn));
            }
            else
            {
                param.Append(",\"client_sn\":" + JsonConvert.ToString(client_sn));
            }
            param.Append("}");
            string jsonparam = param.ToString();

            string sign = EncryptionUtils.Md5(jsonparam + terminal_key);
            PaymentService.PaymentResult paymentresult = new PaymentService.PaymentResult();
            paymentresult.Success = false;
            paymentresult.Message = "自动撤单失败"; 

            try
            {
                string result = HttpUtils.httpPost(strURI, jsonparam, terminal_sn, sign);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject reply = (JObject)JsonConvert.DeserializeObject(result);

                    paymentresult.ResultCode = reply["result_code"].ToString();
                    if ("200".Equals(paymentresult.ResultCode))
                    {
                        string resultjson = reply["biz_response"].ToString();
                        JObject bizResponse = (JObject)JsonConvert.DeserializeObject(resultjson);

                        paymentresult.ResultCode = bizResponse["result_code"].ToString();
                        if (paymentresult.ResultCode.Contains("SUCCESS"))
                        {
                            paymentresult.Success = true;
                            string data = bizResponse["data"].ToString();
                            JObject payData = (JObject)JsonConvert.DeserializeObject(data);
                            paymentresult.Message = "自动撤单成功";
                            paymentresult.OrderNo = payData["sn"].ToString();
                            paymentresult.OrderStatus = payData["order_status"].ToString();
                        }
                        else
                        {
                            paymentresult.ErrorCode = bizResponse["error_code"].ToString();
                            paymentresult.Message = bizResponse["error_message"].ToString();
                        }
                    }
                    else
                    {
                        paymentresult.ErrorCode = reply["error_code"].ToString();
                        paymentresult.Message = reply["error_message"].ToString();
                    }
                }
            }
            catch
            {

            }
            return paymentresult;
        }

        /// <summary>
        /// Same request shape and success rule as cancel, posted to the revoke path with its own
        /// preset messages.
        /// </summary>
        public static PaymentResult ShowQianBav2_revoke(string sn, string client_sn)
        {
            string strURI = Constants.ShouQianBa_URI + "/upay/v2/revoke";
            long storeId = long.Parse(BaseService.GetLoginStoreId());

            string terminal_sn = BaseService.GetWoSaiTerminalSN(storeId);
            string terminal_key = BaseService.GetWoSaiTerminalKey(storeId);

            StringBuilder param = new StringBuilder();
            param.Append("{");
            param.Append("\"terminal_sn\":" + JsonConvert.ToString(terminal_sn));
            if (!String.IsNullOrWhiteSpace(sn))
            {
                param.Append(",\"sn\":" + JsonConvert.ToString(sn));
            }
            else
            {
                param.Append(",\"client_sn\":" + JsonConvert.ToString(client_sn));
            }
            param.Append("}");
            string jsonparam = param.ToString();

            string sign = EncryptionUtils.Md5(jsonparam + terminal_key);
            PaymentService.PaymentResult paymentresult = new PaymentService.PaymentResult();
            paymentresult.Success = false;
            paymentresult.Message = "手动撤单失败";

            try
            {
                string result = HttpUtils.httpPost(strURI, jsonparam, terminal_sn, sign);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject reply = (JObject)JsonConvert.DeserializeObject(result);

                    paymentresult.ResultCode = reply["result_code"].ToString();
                    if ("200".Equals(paymentresult.ResultCode))
                    {
                        string resultjson = reply["biz_response"].ToString();
                        JObject bizResponse = (JObject)JsonConvert.DeserializeObject(resultjson);

                        paymentresult.ResultCode = bizResponse["result_code"].ToString();
                        if (paymentresult.ResultCode.Contains("SUCCESS"))
                        {
                            paymentresult.Success = true;
                            string data = bizResponse["data"].ToString();
                            JObject payData = (JObject)JsonConvert.DeserializeObject(data);
                            paymentresult.Message = "手动撤单成功";
                            paymentresult.OrderNo = payData["sn"].ToString();
                            paymentresult.OrderStatus = payData["order_status"].ToString();
                        }
                        else
                        {
                            paymentresult.ErrorCode = bizResponse["error_code"].ToString();
                            paymentresult.Message = bizResponse["error_message"].ToString();
                        }
                    }
                    else
                    {
                        paymentresult.ErrorCode = reply["error_code"].ToString();
                        paymentresult.Message = reply["error_message"].ToString();
                    }
                }
            }
            catch
            {

            }
            return paymentresult;
        }

        /// <summary>
        /// Creates a QR order, shows it in a modal QRCodePay window and applies the outcome.
        /// </summary>
        public static PaymentResult ShowQianBav2_precreate(string client_sn, string total_amount,  string subject, string payway)
        {
            string strURI = Constants.ShouQianBa_URI + "/upay/v2/precreate";
            long storeId = long.Parse(BaseService.GetLoginStoreId());

            string terminal_sn = BaseService.GetWoSaiTerminalSN(storeId);
            string terminal_key = BaseService.GetWoSaiTerminalKey(storeId);

            PaymentService.PaymentResult paymentresult = new PaymentService.PaymentResult();
            paymentresult.Success = false;
            paymentresult.Message = "支付失败";

            if (String.IsNullOrWhiteSpace(terminal_sn) || String.IsNullOrWhiteSpace(terminal_key))
            {
                paymentresult.Message = "终端号或终端密钥无效," + Constants.PaymentSetWarning;
                return paymentresult;

            }
            if (string.IsNullOrEmpty(subject))
            {
                subject = "商品POS订单";
            }

            string code = BaseService.GetLoginCode();
            // For example, client_sn "A100" at 14:03:09 becomes "A100_140309". A retry for the
            // same sale a second or more later therefore sends a different client_sn.
            string client_sn_time = client_sn + '_' + DateTime.Now.TimeOfDay.ToString(@"hhmmss"); //增加时分秒
            StringBuilder param = new StringBuilder();
            // The body matches pay's except that it has no dynamic_id. The QR code comes back in
            // qr_code instead.
            param.Append("{");
            param.Append("\"terminal_sn\":" + JsonConvert.ToString(terminal_sn));
            param.Append(",\"client_sn\":" + JsonConvert.ToString(client_sn_time));
            param.Append(",\"total_amount\":" + JsonConvert.ToString(total_amount));
            param.Append(",\"subject\":" + JsonConvert.ToString(subject));
            param.Append(",\"operator\":" + JsonConvert.ToString(code));
            param.Append(",\"payway\":" + JsonConvert.ToString(payway));
            param.Append("}");
            string jsonparam = param.ToString();

            string sign = EncryptionUtils.Md5(jsonparam + terminal_key);

            try
            {
                string result = HttpUtils.httpPost(strURI, jsonparam, terminal_sn, sign);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject reply = (JObject)JsonConvert.DeserializeObject(result);

                    paymentresult.ResultCode = reply["result_code"].ToString();
                    if ("200".Equals(paymentresult.ResultCode))
                    {
                        string resultjson = reply["biz_response"].ToString();
                        JObject bizResponse = (JObject)JsonConvert.DeserializeObject(resultjson);

                        paymentresult.ResultCode = bizResponse["result_code"].ToString();
                        // Any inner code that contains "SUCCESS" is accepted here.
                        if (paymentresult.ResultCode.Contains("SUCCESS"))
                        {
                            paymentresult.Success = true;
                            string data = bizResponse["data"].ToString();
                            JObject payData = (JObject)JsonConvert.DeserializeObject(data);
                            paymentresult.Message = "预下单成功";
                            paymentresult.PaymentNo = payData["trade_no"].ToString();
                            paymentresult.OrderNo = payData["sn"].ToString();
                            paymentresult.OrderStatus = payData["order_status"].ToString();
                            paymentresult.QrCode = payData["qr_code"].ToString();
                            paymentresult.PayWay = payData["payway"].ToString();
                            paymentresult.ClientSN = payData["client_sn"].ToString();

                            // The window receives the precreate result through QueryResult before
                            // ShowDialog, which blocks until the window closes. Whatever result
                            // the window then holds replaces paymentresult, so the status checked
                            // below comes from the window.
                            Program.WindowQRCodePay = new QRCodePay();
                            Program.WindowQRCodePay.QueryResult = paymentresult;
                            Program.WindowQRCodePay.ShowDialog();

                            paymentresult = Program.WindowQRCodePay.QueryResult;

                            // When the window's result is successful, the order status decides
                            // what follows. PAID posts the payment, PAY_CANCELED starts a new
                            // precreate, and any other status turns the result into a failure.
                            if (paymentresult.Success)//如果收钱吧返回支付成功，业务也处理成功
                            {
                                if ("PAID".Equals(paymentresult.OrderStatus))
                                {
                                    // Converts minor units to currency: "1250" becomes 12.50.
                                    decimal paymoney = Convert.ToDecimal(total_amount) / 100;
                                    // The amount goes to the pole display, which writes it on a
                                    // background thread and returns at once.
                                    PoleDisplayer.Display(paymoney.ToString(), PoleDisplayType.Payment);
                                    // The payment is always posted; the sale is saved once it
                                    // covers the whole outstanding amount, else the rest stays due
                                    // as the next tender. A member top-up has no payment window;
                                    // its caller records it.
                                    if (Program.WindowPayment != null && Program.WindowPayment.sell.duein != null)
                                    {
                                        // Example with a total of 100 and nothing received: paying
                                        // 60 gives paidUp false, received 60, duein 40 and change
                                        // 0. Then paying 50 against a duein of 40 gives paidUp
                                        // true, received 110, duein 0 and change 10.
                                        bool paidUp = paymoney >= Program.WindowPayment.sell.duein;
                                        Program.WindowPayment.sell.received += paymoney;
                                        Program.WindowPayment.sell.duein = paidUp ? 0 : Program.WindowPayment.sell.total - Program.WindowPayment.sell.received;
                                        Program.WindowPayment.sell.change = paidUp ? Program.WindowPayment.sell.received - Program.WindowPayment.sell.total : 0;

                                        // detail is the payment window's current row. It is filled
                                        // and added to paydetail here, then replaced below, so the
                                        // next tender does not change the added row.
                                        Program.WindowPayment.detail.total = paymoney;
                                        // payway "1" and "3" set the method; any other value
                                        // leaves paymethod as it already was.
                                        if (payway == "1")
                                        {
                                            Program.WindowPayment.detail.paymethod = paymentmethod.AliPay;
                                        }
                                        else if (payway == "3")
                                        {
                                            Program.WindowPayment.detail.paymethod = paymentmethod.WeChatPay;
                                        }
                                        // rowno is 1-based: with two rows already in paydetail,
                                        // this row gets 3.
                                        Program.WindowPayment.detail.rowno = Program.WindowPayment.paydetail.Count + 1;
                                        Program.WindowPayment.detail.wx_trade = paymentresult.OrderNo;
                                        Program.WindowPayment.detail.wx_client_sn = paymentresult.ClientSN;
                                        Program.WindowPayment.paydetail.Add(Program.WindowPayment.detail);

                                        if (paidUp)
                                        {
                                            // UpdatePaymentDB is called only when paidUp holds,
                                            // and only after this row has been added to paydetail.
                                            Program.WindowPayment.UpdatePaymentDB();
                                        }

                                        Program.WindowPayment.detail = new PaymentDetail();
                                        // The next row starts at the remaining due amount, which
                                        // is 0 when paid up, and the amount box shows it.
                                        Program.WindowPayment.detail.total = Program.WindowPayment.sell.duein;
                                        Program.WindowPayment.TxtNow.Text = Program.WindowPayment.detail.total.ToString();
                                    }

                                }
                                else if ("PAY_CANCELED".Equals(paymentresult.OrderStatus))
                                {
                                    // The new call passes an empty subject, so the default title
                                    // is used. Its result is returned directly, so no cancel is
                                    // sent for the cancelled order.
                                    return ShowQianBav2_precreate(client_sn, total_amount,  "", payway);
                                }
                                else
                                {
                                    // A successful window result with any other status is marked
                                    // failed, which sends the cancel below.
                                    paymentresult.Success = false;
                                }
                            }

                            if (!paymentresult.Success)//如果业务支付不成功，则测试撤单
                            {
                                // Cancel prefers sn, so it uses the gateway's OrderNo when that is
                                // set and the time-suffixed client_sn otherwise.
                                ShowQianBav2_cancel(paymentresult.OrderNo, client_sn_time);
                            }
                        }
                        else
                        {
                            // On a business failure, Message is replaced by the gateway's
                            // error_message.
                            paymentresult.ErrorCode = bizResponse["error_code"].ToString();
                            paymentresult.Message = bizResponse["error_message"].ToString();
                        }
                    }
                    else
                    {
                        paymentresult.ErrorCode = reply["error_code"].ToString();
                        paymentresult.Message = reply["error_message"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other v2 methods, an exception here replaces the message with the
                // exception text. By then paymentresult may already be the window's result.
                paymentresult.Success = false;
                paymentresult.Message = ex.Message;
            }
            return paymentresult;
        }
        /// <summary>
        /// Holds one gateway outcome. Which fields are set depends on the call; fields that are not
        /// filled stay null, and Success stays false.
        /// </summary>
        public class PaymentResult
        {
            public bool Success;
            public String PaymentNo;
            public String OrderNo;
            public String Message;
            public String OrderStatus;
            public String QrCode;
            public String PayWay;
            public String ClientSN;
            /// <summary>
            /// Holds the outer result_code, replaced by biz_response's result_code whenever the
            /// outer one is "200".
            /// </summary>
            public String ResultCode;
            /// <summary>
            /// Stays null unless an error reply was read. Pay relies on this to tell an unknown
            /// outcome from a rejected one.
            /// </summary>
            public String ErrorCode;

        }
    }
}
