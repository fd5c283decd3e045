/*
 * Pulls master data from the server through ClientSynRequest, writes it locally through
 * CompareSynVersion, and checks the local tables. PullGoods keeps requesting pages while each
 * comes back full, carrying the deleted ids and the checkdel flag from one page's call to the
 * next.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dapper;
using NordeRia.Entity;
using NordeRia.Service;
using Xunit;

namespace NordeRia.Tests
{
    public class SyncTests : TillTestBase
    {
        public SyncTests()
        {
            LogIn();
        }

        /// <summary>
        /// Pages counts the requests made, because it is incremented before each call. Twelve goods
        /// at size 5 arrive as 5, 5 and 2, so 3 requests. A total that is an exact multiple of the
        /// page size costs one extra, empty request.
        /// </summary>
        private static List<Goods> PullGoods(int pageSize, out List<long> deleted, out int pages)
        {
            List<Goods> all = new List<Goods>();
            deleted = new List<long>();
            bool checkdel = false;
            bool more;
            pages = 0;
            do
            {
                List<Goods> page = new List<Goods>();
                ClientSynRequest.CheckInfos(++pages, pageSize, page, ref deleted, ref checkdel);
                more = page.Count >= pageSize;
                all.AddRange(page);
            } while (more);
            return all;
        }

        [Fact]
        public void SyncFillsEveryTableAndReadsLaterPagesOfGoods()
        {
            List<long> deleted;
            int pages;
            List<Goods> goods = PullGoods(5, out deleted, out pages);
            // At a page size of 5, the 12 goods need 3 pages.
            Assert.Equal(3, pages);
            CompareSynVersion.UpdateGoods(goods, deleted);
            CompareSynVersion.InsertCategories(ClientSynRequest.CheckTypes(1, 20));
            CompareSynVersion.InsertGoodsMultCode(ClientSynRequest.CheckProductMultcodes(1, 20));
            CompareSynVersion.InsertMembers(ClientSynRequest.CheckMembers(1, 20));
            CompareSynVersion.InsertCashier(ClientSynRequest.CheckCashier(1, 20));
            CompareSynVersion.InsertSaleUsers(ClientSynRequest.CheckSalesUser(1, 20));
            CompareSynVersion.InsertPayMethods(ClientSynRequest.checkPayMethod(1, 20));
            CompareSynVersion.UpdateSysParams(ClientSynRequest.CheckElescale());

            Assert.Equal(12, DbService.GetGoodsCount(101));
            Assert.Contains(DbService.QueryGoods(101, EnumValuationType.Weigh, false), g => g.Code == "2000001" && g.Sellprice == 9.80m);
            ObservableCollection<Categories> categories = new ObservableCollection<Categories>();
            DbService.QueryCategories(101, categories);
            Assert.NotEmpty(categories);
            Assert.Equal("微信", DbService.GetPayMethod((int)paymentmethod.WeChatPay).name);
            ObservableCollection<employeeInfo> clerks = new ObservableCollection<employeeInfo>();
            DbService.GetemployeeInfoList(101, clerks);
            Assert.Contains(clerks, c => c.code == "S001");
            Assert.NotNull(AccountDbService.GetCashierAccount("lisi"));
            // The member and barcode tables are read directly with Dapper SQL.
            using (var conn = DbUtils.getConnection())
            {
                Assert.Equal(3, conn.ExecuteScalar<int>("SELECT COUNT(*) FROM memberinfo"));
                Assert.Equal(200m, conn.ExecuteScalar<decimal>("SELECT nowmoney FROM memberinfo WHERE code = '80000001'"));
                Assert.Equal(1L, conn.ExecuteScalar<long>("SELECT Goodsid FROM goodsmultcodes WHERE Code = '6901234500127'"));
            }
            Assert.False(string.IsNullOrEmpty(BaseService.GetSysparmKeyValue(101, "DigitalScaleBarCodeType")));
        }

        [Fact]
        public void AGoodDeletedOnTheServerIsRemovedLocally()
        {
            // Goods 99 exists only locally, so the next sync must report it as deleted.
            CompareSynVersion.UpdateGoods(new List<Goods> { new Goods { Id = 99, Storeid = 101, Code = "OLD", Name = "旧商品" } }, new List<long>());
            Assert.Equal(1, DbService.GetGoodsCount(101));

            List<long> deleted;
            int pages;
            // A single page of 5000 takes every goods item at once.
            List<Goods> goods = PullGoods(5000, out deleted, out pages);
            Assert.Contains(99L, deleted);
            CompareSynVersion.UpdateGoods(goods, deleted);
            // Only the server's 12 goods remain, because 99 was removed.
            Assert.Equal(12, DbService.GetGoodsCount(101));
        }
    }
}
