/*
 * Keeps the goods list for barcode scales, turns goods into a PLU file in the layout each scale
 * vendor expects, and stores and sends that file to scales over TCP. BuildEList merges goods into
 * the observable list on screen. BuildExportString gets PLU numbers from BuildPluNo and reads the
 * retention days and scale parameters from Program.SysParainfo. It then writes one delimited line
 * per item, using Clean to keep free text from adding columns. The DaHua "格式1" export instead
 * fills the shared static dataTableReturn, which each BuildExportString call replaces, so read it
 * only after that call. The scale list is kept as JSON in the login store's parameters under
 * WeigherKeyId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using NordeRia.Entity;

namespace NordeRia.Service
{
    /// <summary>
    /// 条码秤：电子秤商品列表、各厂家PLU导出与下传
    /// </summary>
    public static class ElectronicService
    {
        /// <summary>
        /// 大华"格式1"导出的表格，由 BuildExportString 填充
        /// </summary>
        public static DataTable dataTableReturn = new DataTable();

        /// <summary>
        /// 条码秤列表在参数表中的键（登录门店）
        /// </summary>
        public static string WeigherKeyId = "ELECTRONIC_WEIGHER_JSON";

        /// <summary>
        /// 下传连接超时（毫秒）
        /// </summary>
        public static int ConnectTimeout = 3000;

        /// <summary>
        /// 把商品加入电子秤商品列表，已在列表中的商品码不重复加入，序号重排
        /// </summary>
        public static void BuildEList(List<Goods> glist, ObservableCollection<goodsbranchInfo> elist)
        {
            // Duplicates are matched on item_no against goods.Code. Because each new item is added
            // inside the loop, a second good with the same code in glist is also skipped.
            foreach (Goods goods in glist)
            {
                goodsbranchInfo exist = elist.FirstOrDefault(c => c.item_no == goods.Code);
                if (exist != null)
                {
                    continue;
                }
                goodsbranchInfo info = new goodsbranchInfo(goods);
                // usedate is a text date in yyyy-MM-dd form, set only on newly added rows.
                info.usedate = DateTime.Now.ToString("yyyy-MM-dd");
                elist.Add(info);
            }
            // Numbering covers the whole list, old rows included, so rowno always runs 1..Count
            // even after rows were removed elsewhere.
            for (int i = 0; i < elist.Count; i++)
            {
                elist[i].rowno = i + 1;
            }
        }

        /// <summary>
        /// 按厂家与格式生成PLU导出内容，每个商品一行；大华"格式1"另填 dataTableReturn（Excel）
        /// </summary>
        public static string BuildExportString(ObservableCollection<Goods> goodslist, string exportName, string exportFormat)
        {
            // The table is reset on every call, so exports other than DaHua "格式1" leave it with no
            // columns.
            dataTableReturn = new DataTable();
            List<Goods> list = goodslist.ToList();
            // pluNos is matched to list by index: pluNos[i] is the PLU for list[i].
            List<int> pluNos = BuildPluNo(list);
            int days = GetRetentionDays();
            string barcodeType = Program.SysParainfo.DigitalScaleBarCodeType ?? string.Empty;
            string scaleId = Program.SysParainfo.DigitalScaleBarCodeId ?? string.Empty;
            // A null format becomes empty so that the Contains call in the DingJian branch cannot
            // throw.
            exportFormat = exportFormat ?? string.Empty;

            if (exportName == Constants.DigitalScaleBarCodeExportName_DaHua && exportFormat == "格式1")
            {
                return BuildDaHuaTable(list, pluNos, days);
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                Goods goods = list[i];
                string plu = pluNos[i].ToString();
                string code = goods.Code ?? string.Empty;
                // Price is sent two ways. Yuan uses two decimals, so 12.5 becomes "12.50". Fen is
                // a whole number of cents, so 12.5 becomes "1250".
                string price = FormatYuan(goods.Sellprice);
                string priceFen = FormatFen(goods.Sellprice);
                // The unit is cleaned against all three of comma, semicolon and pipe, because it
                // can end up in layouts that use any of them.
                string unit = Clean(goods.Unitname, ",;|");
                // 计价方式：0 称重，1 计件
                string weigh = IsCount(goods) ? "1" : "0";
                string line;

                // Each branch fixes the field order for one vendor. Fields are joined without
                // quoting, so the name is cleaned with that branch's own delimiter.
                if (exportName == Constants.DigitalScaleBarCodeExportName_TuoLiDuo)
                {
                    line = Join("\t", plu, code, CleanName(goods, "\t"), price, weigh, days.ToString(), unit);
                }
                else if (exportName == Constants.DigitalScaleBarCodeExportName_TaiHang)
                {
                    // 太航：计价方式 1 称重，0 计件
                    line = Join(",", plu, code, CleanName(goods, ","), priceFen, IsCount(goods) ? "0" : "1", days.ToString());
                }
                else if (exportName == Constants.DigitalScaleBarCodeExportName_DaHua)
                {
                    // DaHua formats other than "格式1" put the price in fen and the name last, with
                    // no unit.
                    line = Join("\t", plu, code, priceFen, weigh, days.ToString(), CleanName(goods, "\t"));
                }
                else if (exportName == Constants.DigitalScaleBarCodeExportName_ShuHeng)
                {
                    line = Join("|", plu, code, CleanName(goods, "|"), price, weigh, days.ToString(), unit);
                }
                else if (exportName == Constants.DigitalScaleBarCodeExportName_YouSheng)
                {
                    line = Join(";", plu, code, CleanName(goods, ";"), priceFen, weigh, days.ToString());
                }
                else if (exportName == Constants.DigitalScaleBarCodeExportName_DiBao)
                {
                    // DiBao lines begin with the configured scale barcode id and include the
                    // barcode type. Either one may be an empty string.
                    line = Join(",", scaleId, plu, code, CleanName(goods, ","), priceFen, weigh, barcodeType, days.ToString());
                }
                else if (exportName == Constants.DigitalScaleBarCodeExportName_DingJian)
                {
                    // Any DingJian format whose name contains "新SDK格式" uses the comma layout with
                    // fen and unit. All other DingJian formats use tabs and yuan.
                    if (exportFormat.Contains("新SDK格式"))
                    {
                        line = Join(",", plu, code, CleanName(goods, ","), priceFen, weigh, days.ToString(), unit);
                    }
                    else
                    {
                        line = Join("\t", plu, code, CleanName(goods, "\t"), price, weigh, days.ToString());
                    }
                }
                else if (exportName == Constants.DigitalScaleBarCodeExportName_RongDa)
                {
                    line = Join(",", plu, code, CleanName(goods, ","), price, unit, weigh, days.ToString());
                }
                else
                {
                    // Unrecognised export names fall back to the same tab layout as TuoLiDuo.
                    line = Join("\t", plu, code, CleanName(goods, "\t"), price, weigh, days.ToString(), unit);
                }
                sb.Append(line);
                // CRLF follows every line, the last one included.
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 大华"格式1"：首行为列名，其后每个商品一行
        /// </summary>
        private static string BuildDaHuaTable(List<Goods> list, List<int> pluNos, int days)
        {
            string[] columns = new string[] { "PLU号", "商品码", "品名", "单价", "单位", "计价方式", "保质期" };
            foreach (string column in columns)
            {
                // Columns are added before the empty check. An empty list still leaves a table
                // with headers but returns an empty string.
                dataTableReturn.Columns.Add(column, typeof(string));
            }
            if (list.Count == 0)
            {
                return string.Empty;
            }
            // The column names are also added as the first data row, so both the table and the
            // text start with a header line.
            dataTableReturn.Rows.Add(columns);
            for (int i = 0; i < list.Count; i++)
            {
                Goods goods = list[i];
                // Price is in yuan here. The unit goes in as stored, with null turned into empty,
                // and the mode is written as the words 计件 or 称重.
                dataTableReturn.Rows.Add(pluNos[i].ToString(), goods.Code ?? string.Empty, CleanName(goods, "\t"), FormatYuan(goods.Sellprice),
                    goods.Unitname ?? string.Empty, IsCount(goods) ? "计件" : "称重", days.ToString());
            }
            StringBuilder sb = new StringBuilder();
            foreach (DataRow row in dataTableReturn.Rows)
            {
                // Each row, the header row included, becomes one tab-joined line.
                sb.Append(string.Join("\t", row.ItemArray.Select(c => c.ToString())));
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// PLU号：商品有数字PLU码时用它，其余按顺序取未被占用的号
        /// </summary>
        public static List<int> BuildPluNo(List<Goods> list)
        {
            List<int> result = new List<int>();
            HashSet<int> used = new HashSet<int>();
            foreach (Goods goods in list)
            {
                int plu;
                // The first pass keeps a PluCode only if it parses as a positive int not already
                // taken. A later duplicate or an invalid code is marked 0.
                if (int.TryParse(goods.PluCode, out plu) && plu > 0 && !used.Contains(plu))
                {
                    used.Add(plu);
                    result.Add(plu);
                }
                else
                {
                    result.Add(0);
                }
            }
            // The second pass fills each 0 with the lowest free number. Example: codes "3", "",
            // "1", "3" give [3,0,1,0] after pass one, then [3,2,1,4] after pass two.
            int next = 1;
            for (int i = 0; i < result.Count; i++)
            {
                if (result[i] == 0)
                {
                    while (used.Contains(next))
                    {
                        next++;
                    }
                    used.Add(next);
                    result[i] = next;
                }
            }
            return result;
        }

        /// <summary>
        /// 保质期天数，取自条码包保留天数参数，非数字为0
        /// </summary>
        private static int GetRetentionDays()
        {
            int days;
            // If parsing fails, days is 0, so null or non-numeric text gives 0. A negative number
            // passes through unchanged.
            int.TryParse(Program.SysParainfo.DigitalScaleBarCodeRetention, out days);
            return days;
        }

        private static bool IsCount(Goods goods)
        {
            // Valuationtype is a string compared with "2". Any other value, Normal included,
            // counts as weighed in the exports.
            return goods.Valuationtype == ((int)EnumValuationType.Count).ToString();
        }

        private static string FormatYuan(decimal price)
        {
            return price.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string FormatFen(decimal price)
        {
            // Rounds to whole cents with midpoints away from zero. For example 12.345 becomes
            // 1234.5, which rounds to "1235".
            return ((long)Math.Round(price * 100, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 品名中的分隔符与换行换成空格
        /// </summary>
        private static string CleanName(Goods goods, string separator)
        {
            return Clean(goods.Name, separator);
        }

        /// <summary>
        /// 文字中的分隔符字符与换行、制表符换成空格
        /// </summary>
        private static string Clean(string text, string separators)
        {
            // Null text yields an empty string. Each character of separators is tested on its own,
            // and length is preserved because matches are replaced one for one.
            StringBuilder sb = new StringBuilder(text ?? string.Empty);
            for (int i = 0; i < sb.Length; i++)
            {
                if (separators.IndexOf(sb[i]) >= 0 || sb[i] == '\r' || sb[i] == '\n' || sb[i] == '\t')
                {
                    sb[i] = ' ';
                }
            }
            return sb.ToString();
        }

        private static string Join(string separator, params string[] fields)
        {
            return string.Join(separator, fields);
        }

        #region 条码秤下传
        /// <summary>
        /// 读取保存的条码秤列表（IP、端口）
        /// </summary>
        public static List<electronicweigher> GetWeighers()
        {
            long storeid;
            // If the store id does not parse, id 0 is used.
            long.TryParse(BaseService.GetLoginStoreId(), out storeid);
            string json = BaseService.GetSysparmKeyValue(storeid, WeigherKeyId);
            List<electronicweigher> list = null;
            if (!string.IsNullOrWhiteSpace(json))
            {
                list = JsonConvert.DeserializeObject<List<electronicweigher>>(json);
            }
            // Missing or blank JSON, or JSON that deserialises to null, gives an empty list rather
            // than null.
            return list ?? new List<electronicweigher>();
        }

        /// <summary>
        /// 保存条码秤列表
        /// </summary>
        public static void SaveWeighers(IEnumerable<electronicweigher> weighers)
        {
            long storeid;
            long.TryParse(BaseService.GetLoginStoreId(), out storeid);
            // The whole list is written as one JSON value under the same key GetWeighers reads.
            string json = JsonConvert.SerializeObject(weighers.ToList());
            DbService.InsertSysParams(new Sysparms(storeid, WeigherKeyId, json));
        }

        /// <summary>
        /// 经TCP把导出内容发送到条码秤；成功返回 null，失败返回原因
        /// </summary>
        public static string SendToWeigher(electronicweigher weigher, byte[] data)
        {
            int port;
            // The port must parse and lie in 1..65535. A blank IP also fails here before any
            // socket is opened.
            if (string.IsNullOrWhiteSpace(weigher.ipaddress) || !int.TryParse(weigher.port, out port) || port <= 0 || port > 65535)
            {
                return "IP地址或端口未设置";
            }
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // Waits at most ConnectTimeout milliseconds for the connect. On timeout it
                    // returns the timeout text, and the using block disposes the client.
                    if (!client.ConnectAsync(weigher.ipaddress.Trim(), port).Wait(ConnectTimeout))
                    {
                        return "连接超时";
                    }
                    NetworkStream stream = client.GetStream();
                    // A write is allowed up to 10 seconds, separate from the connect timeout.
                    stream.WriteTimeout = 10000;
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                    // Shutting down the send side tells the scale that the data has ended before
                    // the client is disposed.
                    client.Client.Shutdown(SocketShutdown.Send);
                }
                // Null is the success value. Every failure path returns a message string.
                return null;
            }
            catch (AggregateException ex)
            {
                // Errors raised while waiting on the connect arrive wrapped in AggregateException,
                // so the inner message is returned when there is one.
                return ex.InnerException != null ? ex.InnerException.Message : ex.Message;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        #endregion
    }
}
