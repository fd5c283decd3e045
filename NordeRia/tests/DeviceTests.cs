/*
 * Tests the device settings side of the till. It covers saving and reloading printer, drawer and
 * display parameters, and reading the synced hardware dictionary. It also covers building
 * electronic-scale PLU exports for each vendor format, writing one format as an Excel workbook,
 * and keeping the list of weighed goods sent to scales. The constructor registers the code-page
 * provider, making non-Unicode code pages available, then logs in. Program.SysParainfo is static
 * state shared by these tests: SyncStore loads it, some tests set fields on it directly, and the
 * export output depends on what it holds.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;
using NordeRia.Entity;
using NordeRia.Service;
using Xunit;

namespace NordeRia.Tests
{
    public class DeviceTests : TillTestBase
    {
        public DeviceTests()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            LogIn();
        }

        /// <summary>
        /// What the sync saves for the device window: goods, categories, scale settings and the
        /// hardware dictionary; then the settings are read as Program.Main reads them at start.
        /// </summary>
        private static void SyncStore()
        {
            SyncGoods();
            CompareSynVersion.InsertCategories(ClientSynRequest.CheckTypes(1, 20));
            CompareSynVersion.UpdateSysParams(ClientSynRequest.CheckElescale());
            CompareSynVersion.SaveSysParams(new Sysparms(0, Constants.HARDWEAR_INFO_JSON, ClientSynRequest.GetHardwearInfo()));
            // Loads the Para_Set parameters of the logged-in store into the shared
            // Program.SysParainfo, so code running after SyncStore sees the synced scale settings.
            DbService.GetParamsForParaSet(BaseService.GetLoginStoreId(), Constants.Para_Set, Program.SysParainfo);
        }

        private static Goods Apple()
        {
            // The apple has Valuationtype "1" and the eggs "2". The Excel export below writes
            // these as 称重 and 计件, and most text formats as 0 and 1, with TaiHang reversed.
            return new Goods { Code = "2000001", Name = "红富士苹果", Unitname = "千克", Sellprice = 9.80m, Valuationtype = "1", PluCode = "00001" };
        }

        private static Goods Eggs()
        {
            return new Goods { Code = "2000004", Name = "散装鸡蛋", Unitname = "个", Sellprice = 0.80m, Valuationtype = "2", PluCode = "00004" };
        }

        private static string[] Lines(string export)
        {
            // Splits on CRLF and drops empty entries, so a trailing line break leaves no empty
            // last element.
            return export.Split(new[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void SavedSettingsAreReadBackIntoParainfoAndLeaveOtherParametersAlone()
        {
            SyncStore();
            // A parameter with store id -1 in the same Para_Set group. GetSQLVersion checks below
            // that SaveParaSet leaves it untouched.
            DbService.InsertSysParams(new Sysparms(-1, Constants.SQL_VERSION, "5", Constants.Para_Set));
            parainfo info = new parainfo();
            DbService.GetParamsForParaSet(BaseService.GetLoginStoreId(), Constants.Para_Set, info);
            // The scale barcode id comes from the synced scale settings, not from anything set on
            // this object.
            Assert.Equal("20", info.DigitalScaleBarCodeId);

            info.PrinterPort = "COM2";
            info.PrinterName = "通用80mm热敏打印机";
            info.DrawerPort = "LPT1";
            info.DisplayType = "2";
            info.NeedShopName = "1";
            info.DigitalScaleBarCodeRetention = "7";
            ParaSetService.SaveParaSet(info);

            // A fresh object proves the values are read back from storage, not from the instance
            // that was saved.
            Program.SysParainfo = new parainfo();
            DbService.GetParamsForParaSet(BaseService.GetLoginStoreId(), Constants.Para_Set, Program.SysParainfo);
            Assert.Equal("COM2", Program.SysParainfo.PrinterPort);
            Assert.Equal("通用80mm热敏打印机", Program.SysParainfo.PrinterName);
            Assert.Equal("LPT1", Program.SysParainfo.DrawerPort);
            Assert.Equal("2", Program.SysParainfo.DisplayType);
            Assert.Equal("1", Program.SysParainfo.NeedShopName);
            Assert.Equal("7", Program.SysParainfo.DigitalScaleBarCodeRetention);
            Assert.Equal("20", Program.SysParainfo.DigitalScaleBarCodeId);
            Assert.Equal("5", BaseService.GetSQLVersion());
            Assert.NotEmpty(BaseService.ReadHardwearInfo());
        }

        [Fact]
        public void SavedHardwareDictionaryBuildsThePrinterList()
        {
            // Before any sync the dictionary is empty rather than null, and reading it does not
            // throw.
            Assert.Empty(BaseService.ReadHardwearInfo());

            SyncStore();
            Dictionary<string, List<HardWare>> dict = BaseService.ReadHardwearInfo();
            // Entries are grouped under keys. This test reads printers under PRT, export formats
            // under EXP and the scale command under ELC.
            List<HardWare> printers = dict["PRT"];
            Assert.Equal(new[] { "通用58mm热敏打印机", "通用80mm热敏打印机" }, printers.Select(p => p.Name));
            HardWare wide = printers.Single(p => p.Name == "通用80mm热敏打印机");
            Assert.Equal("48", wide.ReceiptLength);
            Assert.Equal("29,86,66,0,0,0", wide.CutpageCmd);
            Assert.Contains("COM1", wide.Ports);
            Assert.Contains("格式1", dict["EXP"].Single(e => e.Name == Constants.DigitalScaleBarCodeExportName_DaHua).ExpFormat);
            Assert.Equal("R", dict["ELC"].Single().ElcCmd);
        }

        [Fact]
        public void EachScaleVendorExportWritesItsLineForAWeighedGood()
        {
            // Retention 7 appears in every vendor line. Id 20 and type 12 are written only by the
            // DiBao format.
            Program.SysParainfo.DigitalScaleBarCodeRetention = "7";
            Program.SysParainfo.DigitalScaleBarCodeId = "20";
            Program.SysParainfo.DigitalScaleBarCodeType = "12";
            ObservableCollection<Goods> goods = new ObservableCollection<Goods> { Apple(), Eggs() };
            // Each key is a vendor name and a format joined by '|'. Depending on the vendor,
            // prices appear as 9.80 or in cents as 980.
            Dictionary<string, string[]> expected = new Dictionary<string, string[]>
            {
                { Constants.DigitalScaleBarCodeExportName_TuoLiDuo + "|txt", new[] { "1\t2000001\t红富士苹果\t9.80\t0\t7\t千克", "4\t2000004\t散装鸡蛋\t0.80\t1\t7\t个" } },
                { Constants.DigitalScaleBarCodeExportName_TaiHang + "|txt", new[] { "1,2000001,红富士苹果,980,1,7", "4,2000004,散装鸡蛋,80,0,7" } },
                { Constants.DigitalScaleBarCodeExportName_DaHua + "|TM系列", new[] { "1\t2000001\t980\t0\t7\t红富士苹果", "4\t2000004\t80\t1\t7\t散装鸡蛋" } },
                { Constants.DigitalScaleBarCodeExportName_ShuHeng + "|txt", new[] { "1|2000001|红富士苹果|9.80|0|7|千克", "4|2000004|散装鸡蛋|0.80|1|7|个" } },
                { Constants.DigitalScaleBarCodeExportName_YouSheng + "|txt", new[] { "1;2000001;红富士苹果;980;0;7", "4;2000004;散装鸡蛋;80;1;7" } },
                { Constants.DigitalScaleBarCodeExportName_DiBao + "|txt", new[] { "20,1,2000001,红富士苹果,980,0,12,7", "20,4,2000004,散装鸡蛋,80,1,12,7" } },
                { Constants.DigitalScaleBarCodeExportName_DingJian + "|新SDK格式", new[] { "1,2000001,红富士苹果,980,0,7,千克", "4,2000004,散装鸡蛋,80,1,7,个" } },
                { Constants.DigitalScaleBarCodeExportName_DingJian + "|旧格式", new[] { "1\t2000001\t红富士苹果\t9.80\t0\t7", "4\t2000004\t散装鸡蛋\t0.80\t1\t7" } },
                { Constants.DigitalScaleBarCodeExportName_RongDa + "|txt", new[] { "1,2000001,红富士苹果,9.80,千克,0,7", "4,2000004,散装鸡蛋,0.80,个,1,7" } }
            };
            foreach (KeyValuePair<string, string[]> vendor in expected)
            {
                // This split relies on vendor names and formats never containing '|'.
                string[] nameAndFormat = vendor.Key.Split('|');
                Assert.Equal(vendor.Value, Lines(ElectronicService.BuildExportString(goods, nameAndFormat[0], nameAndFormat[1])));
            }
        }

        [Fact]
        public void PluNumbersKeepTheGoodsOwnAndFillTheGapsAndNamesLoseTheSeparator()
        {
            // A non-numeric retention is written as 0, as the last field of each expected line
            // shows.
            Program.SysParainfo.DigitalScaleBarCodeRetention = "不限";
            ObservableCollection<Goods> goods = new ObservableCollection<Goods>
            {
                new Goods { Code = "A", Name = "苹果,红", PluCode = "2", Valuationtype = "1" },
                new Goods { Code = "B", Name = "香蕉", PluCode = "", Valuationtype = "1" },
                new Goods { Code = "C", Name = "梨\r\n", PluCode = "2", Valuationtype = "1" },
                new Goods { Code = "D", Name = "桃", PluCode = "P9", Valuationtype = "1" }
            };
            string[] lines = Lines(ElectronicService.BuildExportString(goods, Constants.DigitalScaleBarCodeExportName_TaiHang, "txt"));
            // A keeps its own PLU 2, B has none and gets 1, the lowest free number. C repeats 2
            // and gets 3, and D's P9 is not a number and gets 4. The comma in the name becomes a
            // space so it cannot split the field, and CR and LF each become a space. Price is 0
            // because no Sellprice was set.
            Assert.Equal(new[] { "2,A,苹果 红,0,1,0", "1,B,香蕉,0,1,0", "3,C,梨  ,0,1,0", "4,D,桃,0,1,0" }, lines);
        }

        [Fact]
        public void DaHuaFormat1IsWrittenAsAnExcelWorkbookWithAHeaderRow()
        {
            Program.SysParainfo.DigitalScaleBarCodeRetention = "7";
            // An empty goods list still builds dataTableReturn, with no rows. That static table
            // holds the result of the latest call.
            ElectronicService.BuildExportString(new ObservableCollection<Goods>(), Constants.DigitalScaleBarCodeExportName_DaHua, "格式1");
            Assert.Equal(0, ElectronicService.dataTableReturn.Rows.Count);

            ElectronicService.BuildExportString(new ObservableCollection<Goods> { Apple(), Eggs() }, Constants.DigitalScaleBarCodeExportName_DaHua, "格式1");
            string path = Path.Combine(Folder, "plu.xlsx");
            // The workbook is written from the static dataTableReturn, not from the returned
            // string.
            ExcelService.ExportExcel(ElectronicService.dataTableReturn, path);

            using (XLWorkbook book = new XLWorkbook(path))
            {
                IXLWorksheet sheet = book.Worksheet(1);
                // Three rows: the header plus one per good.
                Assert.Equal(3, sheet.LastRowUsed().RowNumber());
                Assert.Equal(new[] { "PLU号", "商品码", "品名", "单价", "单位", "计价方式", "保质期" }, sheet.Row(1).Cells(1, 7).Select(c => c.GetString()));
                Assert.Equal(new[] { "1", "2000001", "红富士苹果", "9.80", "千克", "称重", "7" }, sheet.Row(2).Cells(1, 7).Select(c => c.GetString()));
                Assert.Equal("计件", sheet.Cell(3, 6).GetString());
            }
        }

        [Fact]
        public void WeighedGoodsJoinTheScaleListOnceEachAndTheListIsSavedAndReloaded()
        {
            SyncStore();
            ObservableCollection<goodsbranchInfo> list = new ObservableCollection<goodsbranchInfo>();
            DbService.GetGoodsBranch(list, null);
            Assert.Empty(list);

            // Only the weighed goods of the logged-in store are fetched; the sync is expected to
            // provide the three checked below.
            List<Goods> weighed = DbService.QueryGoods(int.Parse(BaseService.GetLoginStoreId()), EnumValuationType.Weigh, false);
            ElectronicService.BuildEList(weighed, list);
            // Adding the first good again must not duplicate it: the list stays at three, numbered
            // 1 to 3.
            ElectronicService.BuildEList(weighed.Take(1).ToList(), list);
            Assert.Equal(new[] { "2000001", "2000002", "2000003" }, list.Select(g => g.item_no));
            Assert.Equal(new[] { 1, 2, 3 }, list.Select(g => g.rowno));
            Assert.All(list, g => Assert.Equal("12", g.bartype));

            DbService.InsertGoodsBranch(list);
            ObservableCollection<goodsbranchInfo> reloaded = new ObservableCollection<goodsbranchInfo>();
            DbService.GetGoodsBranch(reloaded, null);
            Assert.Equal(new[] { "2000001", "2000002", "2000003" }, reloaded.Select(g => g.item_no));
            // The first good's price, 9.80, survives the save and reload.
            Assert.Equal(9.80m, reloaded[0].sellprice);
        }
    }
}
