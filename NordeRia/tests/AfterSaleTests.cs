/*
 * Exercises after-sale paths of the till through DbService and ClientSynRequest: receipts and
 * partial refunds, the cashier's transaction query, shift float and handover, withdrawals, stock
 * lookup and mall order status. Each test logs in from its constructor. Receipts are seeded with
 * Save, which writes the header before its lines and payments because both need the header's new
 * Id. Header amounts are derived from the line totals, so total, original and received always
 * agree. Tests that call the server depend on data it serves, such as a stocked product or a
 * pending mall order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NordeRia.Entity;
using NordeRia.Service;
using Xunit;

namespace NordeRia.Tests
{
    public class AfterSaleTests : TillTestBase
    {
        public AfterSaleTests()
        {
            // Stores the last login account, and store code 101 under store id 101, matching the
            // storeid that Receipt gives every seeded receipt.
            LogIn(new Sysparms(0, Constants.LAST_LOGIN_ACCOUNT, "nordemart"), new Sysparms(101, Constants.StoreCode, "NR0101"));
        }

        private static SellInfo Receipt(string note, tradetype type, int userid, DateTime time)
        {
            // userid and cashier take the same id, and every receipt belongs to store 101 under
            // parent 100.
            return new SellInfo { note = note, paymethod = type, userid = userid, cashier = userid, storeid = 101, parentstoreid = 100, CreateTime = time };
        }

        /// <summary>
        /// Saves a receipt as the payment window and Rejection do: the header, then its lines and
        /// payment lines under the new header id.
        /// </summary>
        private static SellInfo Save(SellInfo sell, SellInfoRela[] lines, params PaymentDetail[] payments)
        {
            // The header total is the sum of the line totals, e.g. 3 × 3.50 + 2 × 3.00 = 16.50.
            // Payments are not checked against it.
            sell.total = lines.Sum(l => l.total);
            sell.original = sell.total;
            sell.received = sell.total;
            // Must come before the line and payment inserts, since sell.Id is read right after and
            // this insert is expected to fill it.
            DbService.InsertPaymentInfo(sell);
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].PaymentId = sell.Id;
                // Row numbers start at 1 in array order, which the tests rely on when they assert
                // the order of lines and payments.
                lines[i].rowno = i + 1;
            }
            DbService.InsertPaymentRelaInfo(new ObservableCollection<SellInfoRela>(lines));
            for (int i = 0; i < payments.Length; i++)
            {
                payments[i].PaymentId = sell.Id;
                payments[i].rowno = i + 1;
            }
            DbService.InsertPaymentDetailInfo(payments.ToList());
            return sell;
        }

        private static SellInfoRela Line(long productid, string name, decimal count, decimal price)
        {
            // Rcount, the count still returnable, starts equal to count on sale lines and at 0 on
            // negative return lines. For example, Line(2, …, -1, 3.50m) gives total -3.50 and
            // Rcount 0.
            return new SellInfoRela { productid = productid, goodsname = name, count = count, Rcount = count > 0 ? count : 0, price = price, original = price, total = count * price };
        }

        private static PaymentDetail Paid(paymentmethod method, decimal total)
        {
            return new PaymentDetail { paymethod = method, total = total };
        }

        private static tradequeryInfo LastDay(int userid)
        {
            // The window runs from exactly one day ago to now, as formatted text, so a receipt
            // dated two days back falls outside it.
            return new tradequeryInfo
            {
                userid = userid,
                maxdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                mindate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss")
            };
        }

        [Fact]
        public void APartRefundKeepsTheLowerReturnableCountAndTheNegativeReturnBecomesTheLatestReceipt()
        {
            DateTime now = DateTime.Now;
            // The sale takes sequence 1 and the return sequence 2. The return's note must be the
            // larger for GetMaxPaymentNote to report it below.
            string saleNote = SaleService.BuildBillId(now, 1);
            Save(Receipt(saleNote, tradetype.sale, 1001, now), new[] { Line(2, "可口可乐330ml", 3, 3.50m), Line(12, "伊利纯牛奶250ml", 2, 3.00m) }, Paid(paymentmethod.Cash, 16.50m));

            tradequeryInfo query = new tradequeryInfo { note = DbService.GetMaxPaymentNote() };
            SellInfo sale = DbService.GetPaymentInfo(null, query);
            Assert.Equal(saleNote, sale.note);
            Assert.Equal(tradetype.sale, sale.paymethod);
            ObservableCollection<SellInfoRela> lines = new ObservableCollection<SellInfoRela>();
            DbService.GetPaymentRelaInfo(sale.Id.ToString(), lines);
            Assert.Equal(new[] { 3m, 2m }, lines.Select(l => l.Rcount));

            // Returning one of the three colas lowers that sale line's returnable count from 3 to
            // 2. This happens before the negative return receipt is saved.
            lines[0].Rcount = 2;
            DbService.UpdatePaymentRelaInfoRcount(lines[0]);
            string returnNote = SaleService.BuildBillId(now, 2);
            SellInfo back = Receipt(returnNote, tradetype.retreat, 1001, now);
            back.RelaNote = saleNote;
            Save(back, new[] { Line(2, "可口可乐330ml", -1, 3.50m) }, Paid(paymentmethod.Cash, -3.50m));

            // Only the first line changed; the milk line keeps 2. The return is stored as its own
            // receipt with negative total and count, linked to the sale through RelaNote.
            Assert.Equal(new[] { 2m, 2m }, DbService.GetPaymentRelaInfo(sale.Id.ToString()).Select(l => l.Rcount));
            Assert.Equal(returnNote, DbService.GetMaxPaymentNote());
            SellInfo stored = DbService.GetPaymentInfo(null, new tradequeryInfo { note = returnNote });
            Assert.Equal(tradetype.retreat, stored.paymethod);
            Assert.Equal(saleNote, stored.RelaNote);
            Assert.Equal(-3.50m, stored.total);
            Assert.Equal(-1m, DbService.GetPaymentRelaInfo(stored.Id.ToString()).Single().count);
        }

        [Fact]
        public void TransactionQueryListsOnlyThisCashiersReceiptsOfTheLastDayWithTheirLinesAndPayments()
        {
            DateTime now = DateTime.Now;
            // Three receipts are seeded: one two days old, one by cashier 1001 today with two
            // lines and two payments, and one by cashier 1002 today. Only the middle one may
            // match.
            Save(Receipt(SaleService.BuildBillId(now.AddDays(-2), 1), tradetype.sale, 1001, now.AddDays(-2)), new[] { Line(1, "农夫山泉", 1, 2.00m) }, Paid(paymentmethod.Cash, 2.00m));
            SellInfo mine = Save(Receipt(SaleService.BuildBillId(now, 1), tradetype.sale, 1001, now), new[] { Line(1, "农夫山泉", 2, 2.00m), Line(2, "可口可乐", 1, 3.50m) }, Paid(paymentmethod.Cash, 5.00m), Paid(paymentmethod.BankCard, 2.50m));
            Save(Receipt(SaleService.BuildBillId(now, 2), tradetype.sale, 1002, now), new[] { Line(2, "可口可乐", 1, 3.50m) }, Paid(paymentmethod.Cash, 3.50m));

            ObservableCollection<SellInfo> receipts = new ObservableCollection<SellInfo>();
            // Save never sets a header rowno, yet the single match comes back as 1, so the query
            // numbers its results itself.
            DbService.GetPaymentInfo(null, receipts, LastDay(1001), true);
            Assert.Equal(mine.note, receipts.Single().note);
            Assert.Equal(1, receipts[0].rowno);
            // 7.50 = 2 × 2.00 + 1 × 3.50, the line sum that Save wrote into the header.
            Assert.Equal(7.50m, receipts[0].total);

            ObservableCollection<SellInfoRela> lines = new ObservableCollection<SellInfoRela>();
            ObservableCollection<PaymentDetail> payments = new ObservableCollection<PaymentDetail>();
            DbService.GetPaymentRelaInfo(receipts[0].Id.ToString(), lines);
            DbService.GetPaymentDetailInfo(receipts[0].Id.ToString(), payments);
            Assert.Equal(new[] { "农夫山泉", "可口可乐" }, lines.Select(l => l.goodsname));
            Assert.Equal(new[] { paymentmethod.Cash, paymentmethod.BankCard }, payments.Select(p => p.paymethod));
            // The same payments list is passed again, this time with a null id and the time
            // window. Exactly two totals are expected, so this overload must replace the list's
            // contents, not append to them.
            DbService.GetPaymentDetailInfo(null, payments, LastDay(1001));
            Assert.Equal(new decimal?[] { 5.00m, 2.50m }, payments.Select(p => p.total));
        }

        [Fact]
        public void DrawerFloatAndHandoverKeepTheShiftIdTheServerGives()
        {
            // Each successful call returns a shift id from the server. Storing it under
            // CashierEnterId makes GetCashierInterId hand it to the next call.
            string shift = ClientSynRequest.CashierOperation(BaseService.GetCashierInterId(), 100m, 1);
            Assert.False(string.IsNullOrEmpty(shift));
            CompareSynVersion.SaveSysParams(new Sysparms(0, Constants.CashierEnterId, shift));
            Assert.Equal(shift, BaseService.GetCashierInterId());

            string next = ClientSynRequest.CashierOperation(BaseService.GetCashierInterId(), 300m, 3);
            Assert.False(string.IsNullOrEmpty(next));
            Assert.NotEqual(shift, next);

            // With the server pointed at a port nothing listens on, the failure comes back as an
            // empty string, not null or an exception.
            Constants.SERVER_URL = "http://127.0.0.1:1";
            Assert.Equal(string.Empty, ClientSynRequest.CashierOperation(next, 50m, 1));
        }

        [Fact]
        public void AWithdrawalIsSentToTheShiftAndKeptForTheStatement()
        {
            string shift = ClientSynRequest.CashierOperation(BaseService.GetCashierInterId(), 100m, 1);
            withdrawinfo info = new withdrawinfo { userid = 1001, storeid = 101, amount = 60m };
            // The 60 withdrawal is first sent to the server as operation 2 under the open shift,
            // then stored locally.
            Assert.False(string.IsNullOrEmpty(ClientSynRequest.CashierOperation(shift, info.amount, 2)));
            DbService.InsertWithDraw(info);
            // Two decoys follow: another cashier's withdrawal, and one of 1001 dated two days back
            // outside LastDay. Only the 60 may be returned.
            DbService.InsertWithDraw(new withdrawinfo { userid = 1002, storeid = 101, amount = 40m });
            DbService.InsertWithDraw(new withdrawinfo { userid = 1001, storeid = 101, amount = 30m, CreateTime = DateTime.Now.AddDays(-2) });

            ObservableCollection<withdrawinfo> withdrawals = new ObservableCollection<withdrawinfo>();
            DbService.GetWithDraw(withdrawals, LastDay(1001));
            Assert.Equal(60m, withdrawals.Single().amount);
            // CreateTime was left unset on the 60 withdrawal, so the insert is expected to stamp
            // it with the current time.
            Assert.True(withdrawals[0].CreateTime > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void StockQueryFindsTheGoodsByNameAndAMissLeavesTheListEmpty()
        {
            ObservableCollection<inventoryinfo> stock = new ObservableCollection<inventoryinfo>();
            // Here note carries the search text, not a bill number.
            ClientSynRequest.GetInventoryInfos(new tradequeryInfo { note = "可口可乐", storeid = 101 }, stock);
            inventoryinfo cola = stock.Single();
            Assert.Equal("6901234500028", cola.productcode);
            Assert.Equal(180, cola.count);
            Assert.Equal(1, cola.rowno);

            // The same list is reused, so an empty result shows the call clears earlier entries
            // before filling.
            ClientSynRequest.GetInventoryInfos(new tradequeryInfo { note = "没有这个商品", storeid = 101 }, stock);
            Assert.Empty(stock);
        }

        [Fact]
        public void AMallOrderMovesFromPendingToDoneAndBackAndAnUnknownOrderIsRefused()
        {
            // The server starts with one pending order for store 101. SETTLEMENT drops it from the
            // count, and CHECKOUT brings it back.
            Assert.Equal(1, ClientSynRequest.GetMallOrderCount("101"));
            Assert.True(ClientSynRequest.UpdateMallOrderStatus("MO2024000001", (int)Enumerations.SellInfoStatus.SETTLEMENT));
            Assert.Equal(0, ClientSynRequest.GetMallOrderCount("101"));
            Assert.True(ClientSynRequest.UpdateMallOrderStatus("MO2024000001", (int)Enumerations.SellInfoStatus.CHECKOUT));
            Assert.Equal(1, ClientSynRequest.GetMallOrderCount("101"));

            // An unknown order number gives false rather than throwing.
            Assert.False(ClientSynRequest.UpdateMallOrderStatus("MO2099999999", (int)Enumerations.SellInfoStatus.SETTLEMENT));
        }
    }
}
