/*
 * Checks goods lookup, line building and pricing, weighed-label barcodes, suspended bills and
 * daily bill numbers through SaleService and DbService. The constructor logs in, syncs goods and
 * loads extra barcodes, so FindGoods can resolve codes of either kind.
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
    public class SellingTests : TillTestBase
    {
        public SellingTests()
        {
            LogIn();
            SyncGoods();
            // A single page of up to 5000 extra barcodes is fetched.
            CompareSynVersion.InsertGoodsMultCode(ClientSynRequest.CheckProductMultcodes(1, 5000));
        }

        [Fact]
        public void GoodsFoundByBarcodeOrExtraBarcodeMakeALineWithItsTotal()
        {
            Goods cola = SaleService.FindGoods("6901234500028");
            BillItems line = SaleService.BuildBillItem(cola, tradetype.sale, 2, null);
            Assert.Equal("可口可乐330ml", line.GoodsName);
            Assert.Equal(3.50m, line.GoodsPrice);
            Assert.Equal(7.00m, line.TotalPrice);

            // An extra barcode resolves to its main goods, and an unknown code gives null.
            Assert.Equal("6901234500028", SaleService.FindGoods("6901234500103").Code);
            Assert.Null(SaleService.FindGoods("6900000000000"));
            BillItems milk = SaleService.BuildBillItem(SaleService.FindGoods("6901234500110"), tradetype.sale, 1, null);
            // Cola 7.00 plus milk 3.00 gives 10.00.
            Assert.Equal(10.00m, SaleService.GetTotal(new[] { line, milk }));
        }

        [Fact]
        public void TemporaryGoodsAndReturnLinesTakeTheSignOfTheTrade()
        {
            BillItems temp = SaleService.BuildTempBillItem(12.5m, 1, tradetype.sale);
            Assert.Equal(Constants.TempShopCode, temp.GoodsCode);
            Assert.Equal(12.50m, temp.TotalPrice);
            // A return negates the total, so 12.5 becomes -12.50.
            Assert.Equal(-12.50m, SaleService.BuildTempBillItem(12.5m, 1, tradetype.retreat).TotalPrice);

            BillItems back = SaleService.BuildBillItem(SaleService.FindGoods("6901234500028"), tradetype.retreat, 2, null);
            // A return line negates both the quantity and the total.
            Assert.Equal(-2m, back.GoodsNum);
            Assert.Equal(-7.00m, back.TotalPrice);
        }

        [Fact]
        public void AWeighedLabelBarcodeGivesWeightAndAmount()
        {
            // The scale settings come from the server into system parameters, then into para.
            CompareSynVersion.UpdateSysParams(ClientSynRequest.CheckElescale());
            parainfo para = new parainfo();
            DbService.GetParamsForParaSet("101", Constants.Para_Set, para);

            Goods apple;
            decimal weight;
            decimal amount;
            // Under the default layout, 2000001001250 splits into goods 2000001, the field 00125
            // read as 0.125 and a final digit.
            Assert.True(SaleService.ParseScaleBarcode("2000001001250", para, out apple, out weight, out amount));
            Assert.Equal(0.125m, weight);
            Assert.True(SaleService.IsWeighGoods(apple));
            BillItems line = SaleService.BuildBillItem(apple, tradetype.sale, weight, null);
            Assert.True(line.IsElectScale);
            // 0.125 at 9.80 gives 1.225, which rounds to 1.23.
            Assert.Equal(1.23m, line.TotalPrice);
            Goods eggs;
            // For this goods the same field 00012 is read as 12, not 0.012.
            Assert.True(SaleService.ParseScaleBarcode("2000004000120", para, out eggs, out weight, out amount));
            Assert.Equal(12m, weight);

            // Type 17 switches to the 18-digit layout: goods code, weight 01234 as 1.234, and
            // amount 01209 as 12.09.
            para.DigitalScaleBarCodeType = "17";
            Assert.True(SaleService.ParseScaleBarcode("200000101234012090", para, out apple, out weight, out amount));
            Assert.Equal(1.234m, weight);
            Assert.Equal(12.09m, amount);
            // Changing the second digit makes the parse fail.
            Assert.False(SaleService.ParseScaleBarcode("210000101234012090", para, out apple, out weight, out amount));
            // Under type 17, a 13-digit code is rejected.
            Assert.False(SaleService.ParseScaleBarcode("2000001001250", para, out apple, out weight, out amount));
        }

        [Fact]
        public void TheMantissaSettingRoundsOrCutsTheLineTotal()
        {
            Goods apple = SaleService.FindGoods("2000001");
            string[] methods = { "1", "2", "3", "4" };
            // 1.234 at 9.80 is 12.0932: method 1 gives 12.09, method 2 gives 12.1, method 3 gives
            // 12.0 and method 4 gives 12. The global MantissaMethod is left at 4 afterwards.
            decimal[] totals = { 12.09m, 12.1m, 12.0m, 12m };
            for (int i = 0; i < methods.Length; i++)
            {
                Program.SysParainfo.MantissaMethod = methods[i];
                Assert.Equal(totals[i], SaleService.BuildBillItem(apple, tradetype.sale, 1.234m, null).TotalPrice);
            }
        }

        [Fact]
        public void AMemberPriceChangesTheLinePriceByTheMemberType()
        {
            // Type 2 makes cola 3.20. Type 3 at 90 takes 12.80 to 11.52, which is 23.04 for two,
            // while the third goods keeps 5.90.
            memberinfo special = new memberinfo { code = "80000001", prefetype = 2, percent = 100 };
            memberinfo percent = new memberinfo { code = "80000002", prefetype = 3, percent = 90 };

            Assert.Equal(3.20m, SaleService.BuildBillItem(SaleService.FindGoods("6901234500028"), tradetype.sale, 1, special).GoodsPrice);
            BillItems chocolate = SaleService.BuildBillItem(SaleService.FindGoods("6901234500059"), tradetype.sale, 2, percent);
            Assert.Equal(11.52m, chocolate.GoodsPrice);
            Assert.Equal(23.04m, chocolate.TotalPrice);
            Assert.Equal(5.90m, SaleService.BuildBillItem(SaleService.FindGoods("6901234500066"), tradetype.sale, 1, percent).GoodsPrice);

            // Repricing with no member restores 12.80, so two cost 25.60.
            SaleService.RepriceBillItem(chocolate, null);
            Assert.Equal(25.60m, chocolate.TotalPrice);
        }

        [Fact]
        public void ASuspendedBillIsRecalledWithTheSameLines()
        {
            // Cola is flagged as a promotion so the promo flag can be checked after the round
            // trip.
            DbService.UpdateGoodsPromoTrue("6901234500028");
            List<BillItems> lines = new List<BillItems>
            {
                SaleService.BuildBillItem(SaleService.FindGoods("6901234500028"), tradetype.sale, 2, null),
                SaleService.BuildBillItem(SaleService.FindGoods("2000001"), tradetype.sale, 0.125m, null)
            };
            // Each suspend call returns a distinct bill number.
            string billno = SaleService.SuspendBill(lines, "80000001", 101);
            string other = SaleService.SuspendBill(new[] { SaleService.BuildTempBillItem(5m, 1, tradetype.sale) }, "", 101);
            Assert.NotEqual(billno, other);

            ObservableCollection<Billinfo> bills = new ObservableCollection<Billinfo>();
            DbService.GetBillInfo(101, bills);
            Billinfo bill = bills.Single(b => b.Billno == billno);
            Assert.Equal("80000001", bill.membercode);
            // Cola 7.00 plus apples 1.23 gives 8.23.
            Assert.Equal(8.23m, bill.Salemoney);

            ObservableCollection<SaleFlows> flows = new ObservableCollection<SaleFlows>();
            DbService.GetSaleInfo(billno, flows);
            // The recalled lines are rebuilt from their stored flows, and every priced field must
            // match the lines suspended.
            List<BillItems> recalled = flows.Select(f => new BillItems(f)).ToList();
            Assert.Equal(lines.Count, recalled.Count);
            for (int i = 0; i < lines.Count; i++)
            {
                Assert.Equal(lines[i].Id, recalled[i].Id);
                Assert.Equal(lines[i].GoodsCode, recalled[i].GoodsCode);
                Assert.Equal(lines[i].GoodsNum, recalled[i].GoodsNum);
                Assert.Equal(lines[i].GoodsPrice, recalled[i].GoodsPrice);
                Assert.Equal(lines[i].TotalPrice, recalled[i].TotalPrice);
                Assert.Equal(lines[i].Sellprice, recalled[i].Sellprice);
                Assert.Equal(lines[i].Vipprice, recalled[i].Vipprice);
                Assert.Equal(lines[i].Minprice, recalled[i].Minprice);
                Assert.Equal(lines[i].PriceChange, recalled[i].PriceChange);
                Assert.Equal(lines[i].promo, recalled[i].promo);
            }
            Assert.True(recalled[0].promo);

            // After the header and lines are deleted, the only bill listed for the store is the
            // other one.
            DbService.DeleteBillInfo(billno);
            DbService.DeleteSaleInfo(billno);
            DbService.GetBillInfo(101, bills);
            Assert.Equal(other, bills.Single().Billno);
        }

        [Fact]
        public void TheBillNumberRunsOnWithinADayAndRestartsTheNext()
        {
            DateTime day = new DateTime(2025, 3, 1, 9, 30, 0);
            // The first number of a day is 1. After 1 is saved, the same day gives 2, and
            // BuildBillId makes 202503010002. The next day restarts at 1.
            Assert.Equal(1, SaleService.GetOrderNo(101, day));
            SaleService.SaveOrderNo(101, 1, day);
            long next = SaleService.GetOrderNo(101, day.AddHours(8));
            Assert.Equal("202503010002", SaleService.BuildBillId(day, next));
            Assert.Equal(1, SaleService.GetOrderNo(101, day.AddDays(1)));
        }
    }
}
