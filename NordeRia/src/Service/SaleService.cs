/*
 * Supports checkout. It finds goods by barcode or scale code, decodes scale-printed barcodes and
 * serial scale readings, builds and prices sale lines, numbers bills per day, and stores suspended
 * bills. Pricing runs through BuildBillItem and PriceBillItem: promotion first, then member price,
 * then the subtotal. RepriceBillItem resets to the shelf price before running the same steps. Bill
 * numbers take three steps: GetOrderNo reads the last number, BuildBillId forms the id, and
 * SaveOrderNo records it. Without that save, GetOrderNo keeps returning the same number. Scale
 * settings come from parainfo strings, with defaults when they are not numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using NordeRia.Entity;

namespace NordeRia.Service
{
    /// <summary>
    /// 收银：查商品、条码秤条码、销售行价格、单号与挂单
    /// </summary>
    public static class SaleService
    {
        /// <summary>
        /// 条码秤条码中商品码的位数
        /// </summary>
        public const int ScaleItemCodeLength = 5;

        #region 商品
        /// <summary>
        /// 按商品条码查商品，找不到再按一品多码查
        /// </summary>
        public static Goods FindGoods(string code)
        {
            // If the main barcode finds nothing, the multi-barcode table is tried.
            Goods goods = DbService.GetGoodsByCode(code);
            if (goods == null)
            {
                goods = DbService.GetGoodsByMultCode(code);
            }
            return goods;
        }

        /// <summary>
        /// 按条码秤的商品码查商品（PLU、商品码或秤商品的内码/外码），去掉前导零再查一次
        /// </summary>
        public static Goods FindScaleGoods(string itemcode)
        {
            Goods goods = DbService.GetGoodsByScaleCode(itemcode);
            // "00123" is retried as "123". An all-zero code trims to empty and a code with no
            // leading zero is unchanged, and neither is retried.
            string trimcode = itemcode.TrimStart('0');
            if (goods == null && trimcode.Length > 0 && trimcode != itemcode)
            {
                goods = DbService.GetGoodsByScaleCode(trimcode);
            }
            return goods;
        }

        /// <summary>
        /// 是否称重商品
        /// </summary>
        public static bool IsWeighGoods(Goods goods)
        {
            // Null goods is not weighed. Only Valuationtype "1" counts.
            return goods != null && goods.Valuationtype == ((int)EnumValuationType.Weigh).ToString();
        }

        /// <summary>
        /// 解析条码秤条码：前缀(DigitalScaleBarCodeId) + 商品码(5位) + 重量(DigitalScaleWeightLength位，默认5)
        /// + 金额(余下各位，可无) + 校验位；条码长度为 DigitalScaleBarCodeType 位加1位校验，类型12即13位条码。
        /// 重量、金额按 DigitalScaleWeightPrecision / DigitalScaleAmountPrecision 位小数；计件商品的重量位为件数。
        /// 按商品码查不到商品时不是条码秤条码
        /// </summary>
        public static bool ParseScaleBarcode(string barcode, parainfo para, out Goods goods, out decimal weight, out decimal amount)
        {
            goods = null;
            weight = 0;
            amount = 0;
            string prefix = para.DigitalScaleBarCodeId;
            int datalength;
            // DigitalScaleBarCodeType is the barcode length without its check digit. A missing
            // prefix or a non-numeric type means nothing is parsed.
            if (string.IsNullOrEmpty(barcode) || string.IsNullOrEmpty(prefix) || !int.TryParse(para.DigitalScaleBarCodeType, out datalength))
            {
                return false;
            }
            int weightlength;
            // A missing or negative setting gets a default: 5 weight digits, 3 weight decimals and
            // 2 amount decimals.
            if (!int.TryParse(para.DigitalScaleWeightLength, out weightlength) || weightlength < 0)
            {
                weightlength = 5;
            }
            int weightprecision;
            if (!int.TryParse(para.DigitalScaleWeightPrecision, out weightprecision) || weightprecision < 0)
            {
                weightprecision = 3;
            }
            int amountprecision;
            if (!int.TryParse(para.DigitalScaleAmountPrecision, out amountprecision) || amountprecision < 0)
            {
                amountprecision = 2;
            }
            // Type 12 requires exactly 13 characters that start with the prefix.
            if (barcode.Length != datalength + 1 || !barcode.StartsWith(prefix))
            {
                return false;
            }
            // Every character must be an ASCII digit, so the decimal.Parse calls below see digits
            // only.
            foreach (char c in barcode)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            // The amount takes the digits left over. With type 12, a 1-digit prefix and 5 weight
            // digits, the amount has 12-1-5-5 = 1 digit. A 2-digit prefix leaves none. The final
            // check digit falls outside every field.
            int amountlength = datalength - prefix.Length - ScaleItemCodeLength - weightlength;
            // A layout with neither weight nor amount digits is rejected.
            if (amountlength < 0 || (weightlength == 0 && amountlength == 0))
            {
                return false;
            }
            // The 5-digit item code starts right after the prefix. If no good matches, the barcode
            // is treated as not a scale barcode.
            goods = FindScaleGoods(barcode.Substring(prefix.Length, ScaleItemCodeLength));
            if (goods == null)
            {
                return false;
            }
            if (weightlength > 0)
            {
                // With 3 decimals, weight digits "01250" give 1.250. For count goods the value
                // stays 1250, read as pieces.
                weight = decimal.Parse(barcode.Substring(prefix.Length + ScaleItemCodeLength, weightlength));
                if (goods.Valuationtype != ((int)EnumValuationType.Count).ToString())
                {
                    weight = weight / Pow10(weightprecision);
                }
            }
            if (amountlength > 0)
            {
                // With 2 decimals, amount digits "001250" give 12.50.
                amount = decimal.Parse(barcode.Substring(prefix.Length + ScaleItemCodeLength + weightlength, amountlength)) / Pow10(amountprecision);
            }
            return true;
        }

        /// <summary>
        /// 电子秤串口数据：按通讯分隔符(DigitalScaleCmd)及回车换行分帧，取最后一个完整帧中的数字为重量，
        /// 单位为 G 时换算为千克，按 DigitalScaleWeightPrecision 位小数取整；未完的帧留在 buffer 中
        /// </summary>
        public static bool ReadScaleWeight(ref string buffer, string data, parainfo para, out decimal weight)
        {
            weight = 0;
            // Text left over from earlier reads is joined with the new data, so a frame split
            // across two reads is still put together.
            buffer = (buffer ?? "") + (data ?? "");
            List<string> separators = new List<string>();
            separators.Add("\r");
            separators.Add("\n");
            if (!string.IsNullOrEmpty(para.DigitalScaleCmd))
            {
                separators.Add(para.DigitalScaleCmd);
            }
            // A CRLF pair yields an empty frame between the CR and the LF. It holds no digits, so
            // the scan skips it.
            string[] frames = buffer.Split(separators.ToArray(), StringSplitOptions.None);
            // The last piece has no ending separator yet. It is kept as the buffer, and only the
            // earlier pieces count as complete frames.
            buffer = frames[frames.Length - 1];
            // A buffer longer than 256 characters is dropped, so it cannot grow without limit when
            // no separator arrives.
            if (buffer.Length > 256)
            {
                buffer = "";
            }
            // The newest complete frame is scanned first, and the first frame with a number wins.
            for (int i = frames.Length - 2; i >= 0; i--)
            {
                // Takes the first signed number in the frame. "N 1250 g" gives 1250, which becomes
                // 1.25 when the unit is G.
                Match match = Regex.Match(frames[i], @"-?\d+(\.\d+)?");
                if (match.Success)
                {
                    weight = decimal.Parse(match.Value, CultureInfo.InvariantCulture);
                    if (string.Equals(para.DigitalScaleWeightUnit, "G", StringComparison.OrdinalIgnoreCase))
                    {
                        weight = weight / 1000;
                    }
                    int precision;
                    if (int.TryParse(para.DigitalScaleWeightPrecision, out precision) && precision >= 0)
                    {
                        // Math.Round without a mode rounds midpoints to even.
                        weight = Math.Round(weight, precision);
                    }
                    return true;
                }
            }
            // No complete frame had a number. The buffer has still been updated.
            return false;
        }

        private static decimal Pow10(int n)
        {
            // n of 0 or less returns 1, leaving the value unscaled.
            decimal value = 1;
            for (int i = 0; i < n; i++)
            {
                value *= 10;
            }
            return value;
        }
        #endregion

        #region 销售行
        /// <summary>
        /// 生成销售行：数量（退货为负）、促销、会员价、小计
        /// </summary>
        public static BillItems BuildBillItem(Goods goods, tradetype type, decimal num, memberinfo member)
        {
            BillItems item = new BillItems(goods, type, num);
            // Weighed goods are marked as scale lines.
            item.IsElectScale = IsWeighGoods(goods);
            PriceBillItem(item, member);
            return item;
        }

        /// <summary>
        /// 临时商品行
        /// </summary>
        public static BillItems BuildTempBillItem(decimal price, decimal num, tradetype type)
        {
            // Here the quantity is negated explicitly for returns before the type is set, and
            // Caluate computes the subtotal.
            BillItems item = new BillItems(price, type == tradetype.retreat ? -num : num);
            item.Type = type;
            item.Caluate();
            return item;
        }

        /// <summary>
        /// 按促销与会员价定价并计算小计；促销的会员等级取 Program.main.meminfo，member 应为同一会员
        /// </summary>
        public static void PriceBillItem(BillItems item, memberinfo member)
        {
            // Promotion is applied only once Program.promotion has been loaded.
            if (Program.promotion != null)
            {
                GoodsService.UpdateGoodsWithPromo(item);
            }
            if (member != null)
            {
                // The member price step runs after the promotion step on the same item.
                item.GoodsPrice = MemberService.GetMemberPrice(member.prefetype, member.percent, item);
            }
            // Caluate runs last so the subtotal uses the final price.
            item.Caluate();
        }

        /// <summary>
        /// 从原价重新定价（换会员后）
        /// </summary>
        public static void RepriceBillItem(BillItems item, memberinfo member)
        {
            // Restoring Sellprice and clearing the promotion fields keeps the last member's prices
            // from carrying over.
            item.GoodsPrice = item.Sellprice;
            item.IsPromo = false;
            item.PromoId = 0;
            PriceBillItem(item, member);
        }

        /// <summary>
        /// 合计
        /// </summary>
        public static decimal GetTotal(IEnumerable<BillItems> items)
        {
            // An empty sequence totals 0.
            decimal total = 0;
            foreach (BillItems item in items)
            {
                total += item.TotalPrice;
            }
            return total;
        }
        #endregion

        #region 单号
        /// <summary>
        /// 当前单据的流水号：当天为上次流水号加1，跨天从1开始
        /// </summary>
        public static long GetOrderNo(long storeid, DateTime now)
        {
            string lastno = BaseService.GetSysparmKeyValue(storeid, Constants.Last_ORDER_NO);
            string lastdate = BaseService.GetSysparmKeyValue(storeid, Constants.Last_ORDER_NO_DATE);
            DateTime date;
            long no;
            // If the last date is today and the last number is 7, this returns 8. An earlier date
            // or a value that does not parse restarts at 1.
            if (DateTime.TryParse(lastdate, out date) && date.Date == now.Date && long.TryParse(lastno, out no))
            {
                return no + 1;
            }
            return 1;
        }

        /// <summary>
        /// 单号：日期 yyyyMMdd + 4位流水号
        /// </summary>
        public static string BuildBillId(DateTime now, long orderno)
        {
            // Number 8 becomes "0008" after the yyyyMMdd date. Past 9999, PadLeft adds nothing and
            // the id gets longer.
            return now.ToString("yyyyMMdd") + orderno.ToString().PadLeft(4, '0');
        }

        /// <summary>
        /// 记下已用的流水号与日期
        /// </summary>
        public static void SaveOrderNo(long storeid, long orderno, DateTime now)
        {
            List<Sysparms> parms = new List<Sysparms>();
            // The date is saved with the current culture's ToString, and GetOrderNo reads it back
            // with DateTime.TryParse.
            parms.Add(new Sysparms(storeid, Constants.Last_ORDER_NO_DATE, now.Date.ToString()));
            parms.Add(new Sysparms(storeid, Constants.Last_ORDER_NO, orderno.ToString()));
            CompareSynVersion.UpdateSysParams(parms);
        }
        #endregion

        #region 挂单
        /// <summary>
        /// 挂单：保存单头与各行，返回挂单号
        /// </summary>
        public static string SuspendBill(IList<BillItems> items, string membercode, long storeid)
        {
            List<SaleFlows> flows = new List<SaleFlows>();
            string billno = null;
            int rowno = 0;
            DateTime now = DateTime.Now;
            foreach (BillItems item in items)
            {
                // The first line's generated BillNo becomes the suspended bill number for all
                // lines.
                SaleFlows flow = new SaleFlows(item);
                if (billno == null)
                {
                    billno = flow.BillNo;
                }
                rowno++;
                flow.BillNo = billno;
                flow.StoreId = storeid;
                flow.RowNo = rowno;
                // RowNo and rowno are both set to the same 1-based row number.
                flow.rowno = rowno;
                // All lines and the header share one timestamp.
                flow.CreateTime = now;
                flows.Add(flow);
            }
            if (billno == null)
            {
                // With no items there is no bill number, and nothing is saved.
                return null;
            }
            Billinfo bill = new Billinfo(billno, storeid, membercode);
            bill.Salemoney = GetTotal(items);
            bill.CreateTime = now;
            // The header is inserted before its lines.
            DbService.InsertBillInfo(bill);
            DbService.InsertSaleInfo(flows);
            return billno;
        }
        #endregion
    }
}
