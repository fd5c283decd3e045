/*
 * Exercises storing, uploading and paying for sales against the server reached through Url. The
 * constructor logs in with store 101's vendor parameters and syncs goods, so each test starts with
 * goods and payment credentials in place. StoreSale writes a sale in the order header, lines,
 * payments, because the last two are keyed by the header's Id; Upload then sends it. The barcode
 * tests activate a terminal first, since pay fails before activation, and CustomerPays asks the
 * server to mark a pending order paid while a pay call waits on another task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using NordeRia.Entity;
using NordeRia.Service;
using Xunit;

namespace NordeRia.Tests
{
    public class PaymentTests : TillTestBase
    {
        /// <summary>
        /// Every Sysparms row here is keyed by this store id. StoreSale and ServerStock write the
        /// literal 101, so both must change with it.
        /// </summary>
        private const long Store = 101;

        public PaymentTests()
        {
            // These five values are what ActivateTerminal later reads back through the
            // BaseService.GetWoSai getters.
            LogIn(new Sysparms(Store, Constants.DEVICE_CODE, "01"),
                new Sysparms(Store, Constants.WOSAI_STOREID, "80001234"),
                new Sysparms(Store, Constants.WOSAI_APP_ID, "91800001"),
                new Sysparms(Store, Constants.WOSAI_APP_KEY, "5d8925676647adfcc9ab893add63e5de"),
                new Sysparms(Store, Constants.WOSAI_CHANNEL_CODE, "2018000001"));
            // Without the synced goods, FindGoods in Line has nothing to resolve the barcodes
            // against.
            SyncGoods();
        }

        private static BillItems Line(string code, decimal num)
        {
            // A null member means no member price, and tradetype.sale keeps the quantity and total
            // positive.
            return SaleService.BuildBillItem(SaleService.FindGoods(code), tradetype.sale, num, null);
        }

        private static PaymentDetail Paid(paymentmethod method, decimal total, string bak = null)
        {
            // For a bank card payment, bak carries the card number, as the first test reads back.
            return new PaymentDetail { paymethod = method, total = total, bak = bak };
        }

        /// <summary>
        /// Stores a fully paid sale with the calls and values of the payment window's UpdatePaymentDB.
        /// </summary>
        private static SellInfo StoreSale(string billid, IList<BillItems> lines, params PaymentDetail[] paid)
        {
            // The original total equals the total, so no discount is recorded. Received is the sum
            // of the payments, and change and duein are zero, so the payments are expected to add
            // up to the lines. For example, two colas at 3.50 plus one chocolate at 12.80 give
            // 19.80, paid as 10 cash plus 9.80 card.
            decimal total = SaleService.GetTotal(lines);
            SellInfo sell = new SellInfo { original = total, total = total, received = paid.Sum(p => p.total), change = 0, duein = 0 };
            sell.userid = 1001;
            sell.cashier = 1001;
            sell.storeid = 101;
            sell.parentstoreid = 100;
            // The bill number travels in note.
            sell.note = billid;
            sell.paymethod = tradetype.sale;
            // A value of 0 marks the sale as not yet uploaded. GetPaymentInfo("0") lists such
            // sales, and the tests use it to see what is still pending.
            sell.IsUpdate = 0;
            // The line and payment rows copy this time, so all three tables share one timestamp.
            sell.CreateTime = DateTime.Now;
            ObservableCollection<SellInfoRela> rela = new ObservableCollection<SellInfoRela>();
            foreach (BillItems item in lines)
            {
                // Row numbers start at 1 in bill order. The price field takes the line's possibly
                // member-adjusted price, and original takes the shelf price.
                rela.Add(new SellInfoRela
                {
                    rowno = rela.Count + 1, productid = item.Id, shopcode = item.GoodsCode, goodsname = item.GoodsName, count = item.GoodsNum,
                    Rcount = item.GoodsNum, price = item.GoodsPrice, original = item.Sellprice, total = item.TotalPrice, CreateTime = sell.CreateTime
                });
            }
            // The loops below read sell.Id after this insert, so the header must be stored before
            // its lines and payments.
            DbService.InsertPaymentInfo(sell);
            foreach (SellInfoRela item in rela)
            {
                item.PaymentId = sell.Id;
            }
            DbService.InsertPaymentRelaInfo(rela);
            for (int i = 0; i < paid.Length; i++)
            {
                // Payments are numbered from 1 in the order passed, and the first test reads them
                // back in that order.
                paid[i].rowno = i + 1;
                paid[i].PaymentId = sell.Id;
                paid[i].CreateTime = sell.CreateTime;
            }
            DbService.InsertPaymentDetailInfo(paid.ToList());
            return sell;
        }

        /// <summary>
        /// The payment window's upload after a sale: this sale, then any earlier ones not yet sent.
        /// </summary>
        private static void Upload(SellInfo sell)
        {
            // When offline, nothing is sent and the sale keeps IsUpdate 0 until a later upload.
            if (ClientSynRequest.CheckIsOnline())
            {
                ClientSynRequest.UploadPaymentInfo(sell);
                // The offline test relies on this second call to carry the earlier unsent sale up
                // with the new one.
                ClientSynRequest.UploadPaymentInfo();
            }
        }

        private static int ServerStock(string code)
        {
            // Single throws unless the server returns exactly one inventory record for the code.
            return ClientSynRequest.GetInventoryInfos(new tradequeryInfo { storeid = 101, note = code }).Single().count;
        }

        [Fact]
        public void ASalePaidPartCashPartBankCardIsStoredWithItsLinesAndPaymentsAndUploaded()
        {
            List<BillItems> lines = new List<BillItems> { Line("6901234500028", 2), Line("6901234500059", 1) };
            SellInfo sell = StoreSale("202503010001", lines, Paid(paymentmethod.Cash, 10m), Paid(paymentmethod.BankCard, 9.80m, "6222020200112233"));
            Upload(sell);

            List<SellInfoRela> stored = DbService.GetPaymentRelaInfo(sell.Id.ToString());
            Assert.Equal(new[] { "6901234500028", "6901234500059" }, stored.Select(r => r.shopcode));
            Assert.Equal(2m, stored[0].Rcount);
            Assert.Equal(7.00m, stored[0].total);
            List<PaymentDetail> payments = DbService.GetPaymentDetailInfo(sell.Id.ToString());
            Assert.Equal(new[] { paymentmethod.Cash, paymentmethod.BankCard }, payments.Select(p => p.paymethod));
            Assert.Equal(9.80m, payments[1].total);
            Assert.Equal("6222020200112233", payments[1].bak);

            // After a successful upload, no sale is left waiting to be sent.
            Assert.Empty(DbService.GetPaymentInfo("0"));
            // 178 here and 177 in the offline test both fit a starting count of 180, less 2 and
            // then 3 colas sold.
            Assert.Equal(178, ServerStock("6901234500028"));
            Assert.Equal(29, ServerStock("6901234500059"));
        }

        [Fact]
        public void ASaleStoredWhileTheServerIsUnreachableGoesUpInTheNextBatch()
        {
            // Nothing answers on this address, so Upload sends nothing and the sale stays pending.
            Constants.SERVER_URL = "http://127.0.0.1:1";
            SellInfo offline = StoreSale("202503010001", new[] { Line("6901234500028", 2) }, Paid(paymentmethod.Cash, 7m));
            Upload(offline);
            Assert.Equal(offline.Id, DbService.GetPaymentInfo("0").Single().Id);

            // The real base address is restored so the next upload reaches the server.
            Constants.SERVER_URL = Url;
            SellInfo online = StoreSale("202503010002", new[] { Line("6901234500028", 1) }, Paid(paymentmethod.Cash, 3.50m));
            Upload(online);
            Assert.Empty(DbService.GetPaymentInfo("0"));
            // Both sales are now counted on the server: 2 colas offline and 1 online.
            Assert.Equal(177, ServerStock("6901234500028"));
        }

        private static JObject ActivateTerminal()
        {
            // The terminal_sn and terminal_key returned here are saved as store parameters, which
            // is where GetWoSaiTerminalSN and GetWoSaiTerminalKey read them from later.
            JObject terminal = PaymentService.ShowQianBaV2_activate(BaseService.GetWoSaiAppId(Store), BaseService.GetWoSaiAppKey(Store),
                BaseService.GetWoSaiStoreId(Store), BaseService.GetWoSaiChannelCode(Store));
            CompareSynVersion.UpdateSysParams(new List<Sysparms>
            {
                new Sysparms(Store, Constants.WOSAI_TERMINAL_SN, terminal["terminal_sn"].ToString()),
                new Sysparms(Store, Constants.WOSAI_TERMINAL_KEY, terminal["terminal_key"].ToString())
            });
            return terminal;
        }

        [Fact]
        public void TheTerminalIsActivatedWithTheLoginVendorValuesAndChecksInForANewKey()
        {
            // A wrong store id yields null rather than an exception.
            Assert.Null(PaymentService.ShowQianBaV2_activate(BaseService.GetWoSaiAppId(Store), BaseService.GetWoSaiAppKey(Store), "00000000", BaseService.GetWoSaiChannelCode(Store)));

            JObject terminal = ActivateTerminal();
            // Check-in keeps the terminal serial but hands back a different key. An unknown
            // terminal gets null.
            JObject checkin = PaymentService.ShowQianBaV2_checkin(BaseService.GetWoSaiTerminalSN(Store), BaseService.GetWoSaiTerminalKey(Store));
            Assert.Equal(terminal["terminal_sn"].ToString(), checkin["terminal_sn"].ToString());
            Assert.NotEqual(terminal["terminal_key"].ToString(), checkin["terminal_key"].ToString());
            Assert.Null(PaymentService.ShowQianBaV2_checkin("unknown", "key"));
        }

        private void CustomerPays(string clientSn)
        {
            using (HttpClient http = new HttpClient())
            {
                // Result blocks until the server answers, and EnsureSuccessStatusCode throws on a
                // failed status, so a rejected hook fails the test.
                http.PostAsync(Url + "/__test/pay?sn=" + clientSn, null).Result.EnsureSuccessStatusCode();
            }
        }

        [Fact]
        public void AWeChatBarcodePaymentCompletesOnceTheCustomerHasPaid()
        {
            string billno = "202503010001";
            // The pay call fails before any terminal has been activated.
            Assert.False(PaymentService.ShowQianBaV2_pay(billno, "1980", "134567890123456789", "", "3").Success);
            ActivateTerminal();

            // Pay waits until the order is settled, so it runs on its own task. The 500 ms sleep
            // gives it time to create the order before CustomerPays marks it paid.
            Task<PaymentService.PaymentResult> pay = Task.Run(() => PaymentService.ShowQianBaV2_pay(billno, "1980", "134567890123456789", "", "3"));
            Thread.Sleep(500);
            CustomerPays(billno);
            Assert.True(pay.Result.Success);
            Assert.Equal(billno, pay.Result.ClientSN);
            // Reusing a client serial that already has an order is refused with
            // CLIENT_SN_CONFLICT.
            Assert.Equal("CLIENT_SN_CONFLICT", PaymentService.ShowQianBaV2_pay(billno, "1980", "134567890123456789", "", "3").ErrorCode);
            // The query finds the order by client serial, with an empty order number.
            PaymentService.PaymentResult query = PaymentService.ShowQianBav2_query("", billno);
            Assert.True(query.Success);
            Assert.Equal("PAID", query.OrderStatus);
            Assert.Equal(billno, query.ClientSN);
            Assert.False(string.IsNullOrEmpty(query.OrderNo));
        }

        [Fact]
        public void AWeChatBarcodePaymentLeftUnpaidIsCancelledAndRetriedUnderANewNumber()
        {
            ActivateTerminal();
            string billno = "202503010001";
            // With nobody paying, the pay call reports failure, yet the order stays CREATED, as
            // the query below shows.
            Assert.False(PaymentService.ShowQianBaV2_pay(billno, "1980", "134567890123456789", "", "3").Success);
            Assert.Equal("CLIENT_SN_CONFLICT", PaymentService.ShowQianBaV2_pay(billno, "1980", "134567890123456789", "", "3").ErrorCode);
            PaymentService.PaymentResult query = PaymentService.ShowQianBav2_query("", billno);
            Assert.Equal("CREATED", query.OrderStatus);
            // Cancel takes the order number that the query returned.
            PaymentService.PaymentResult cancel = PaymentService.ShowQianBav2_cancel(query.OrderNo, "");
            Assert.True(cancel.Success);
            Assert.Equal("PAY_CANCELED", PaymentService.ShowQianBav2_query("", billno).OrderStatus);

            // The old serial would conflict, so a time-of-day suffix makes a new one. For example,
            // 09:30:05 gives 202503010001_093005. An empty ErrorCode means the order was accepted.
            string retrySn = billno + "_" + DateTime.Now.TimeOfDay.ToString("hhmmss");
            Assert.Equal("", PaymentService.ShowQianBaV2_pay(retrySn, "1980", "134567890123456789", "", "3").ErrorCode);
            Assert.Equal("CREATED", PaymentService.ShowQianBav2_query("", retrySn).OrderStatus);
        }

        [Fact]
        public void AWeChatBarcodePaymentCarriesASubjectWithQuotesAndBackslashes()
        {
            ActivateTerminal();
            string billno = "202503010001";
            // The subject holds a double quote, non-ASCII text and a backslash. Pay succeeds only
            // if these survive the request encoding.
            Task<PaymentService.PaymentResult> pay = Task.Run(() => PaymentService.ShowQianBaV2_pay(billno, "1980", "134567890123456789", "12\" 披萨 A\\B", "3"));
            Thread.Sleep(500);
            CustomerPays(billno);
            Assert.True(pay.Result.Success);
        }

        /// <summary>
        /// Passes every gateway call on to the stand-in, but breaks the connection instead of answering a barcode payment.
        /// </summary>
        private HttpListener GatewayLosingPayReplies()
        {
            string relay = "http://127.0.0.1:" + FreePort();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(relay + "/");
            listener.Start();
            Task.Run(() =>
            {
                using (HttpClient http = new HttpClient())
                {
                    // GetContext throws once the test's using block closes the listener, and that
                    // exception ends this loop's task.
                    while (true)
                    {
                        HttpListenerContext call = listener.GetContext();
                        // Each call is forwarded as a POST to the same path on Url, with its body
                        // and Authorization header copied over.
                        HttpRequestMessage forward = new HttpRequestMessage(HttpMethod.Post, Url + call.Request.Url.AbsolutePath);
                        forward.Content = new StringContent(new StreamReader(call.Request.InputStream).ReadToEnd());
                        forward.Headers.TryAddWithoutValidation("Authorization", call.Request.Headers["Authorization"]);
                        // The reply is read before the path is checked, so the server has already
                        // handled a pay request by the time its answer is dropped.
                        byte[] reply = http.SendAsync(forward).Result.Content.ReadAsByteArrayAsync().Result;
                        if (call.Request.Url.AbsolutePath == "/upay/v2/pay")
                        {
                            // Aborting breaks the connection, so the client gets no answer even
                            // though the order exists.
                            call.Response.Abort();
                            continue;
                        }
                        call.Response.OutputStream.Write(reply, 0, reply.Length);
                        call.Response.Close();
                    }
                }
            });
            // This is a global setting: from here on, every payment call goes through the relay.
            Constants.ShouQianBa_URI = relay;
            return listener;
        }

        [Fact]
        public void ABarcodePaymentWhoseReplyIsLostCountsOnlyOnceTheOrderIsFoundPaid()
        {
            ActivateTerminal();
            using (HttpListener relay = GatewayLosingPayReplies())
            {
                Task<PaymentService.PaymentResult> pay = Task.Run(() => PaymentService.ShowQianBaV2_pay("202503010001", "1980", "134567890123456789", "", "3"));
                Thread.Sleep(500);
                CustomerPays("202503010001");
                // With its reply lost, pay still ends in success once the order it finds is paid.
                Assert.True(pay.Result.Success);
                Assert.Equal("202503010001", pay.Result.ClientSN);

                // When the reply is lost and nobody pays, pay fails and the order ends up
                // cancelled.
                Assert.False(PaymentService.ShowQianBaV2_pay("202503010002", "1980", "134567890123456789", "", "3").Success);
                Assert.Equal("PAY_CANCELED", PaymentService.ShowQianBav2_query("", "202503010002").OrderStatus);
            }
        }
    }
}
