/*
 * Applies time-limited promotions held in Program.promotion to goods and bill lines, and mirrors
 * which goods are on promotion into the database. UpdateGoodsTrue and UpdateGoodsFalse set and
 * clear a database promotion flag per product code. UpdateGoodsWithPromo checks the item's promo
 * flag to skip goods no promotion covers, then lowers the price of a goods or bill item when an
 * active promotion lists its code and the current member state matches. The IsPromo flag it sets
 * keeps later promotions from changing the same item.
 */
using NordeRia.Entity;
using System;
using System.Data.SQLite;
using NordeRia.Controls;

namespace NordeRia.Service
{
    public class GoodsService
    {
        public static void UpdateGoodsTrue()
        {
            // Flags each product code in every promotion's relation list; a code listed in several
            // promotions is flagged once per listing.
            foreach (var pro in Program.promotion)
            {
                foreach (var rela in pro.relaList)
                {
                    DbService.UpdateGoodsPromoTrue(rela.productcode);
                }
            }
        }

        public static void UpdateGoodsFalse()
        {
            DbService.UpdateGoodsPromoFalse();
        }

        public static void UpdateGoodsWithPromo(object goods)
        {
            if (Program.promotion == null)
            {
                return;
            }
            var goodsinfo = goods as Goods;
            var billItem = goods as BillItems;
            // An item not flagged promo, whether Goods or BillItems, is left untouched; an object
            // of another type passes this check but matches nothing in the loop below.
            if ((goodsinfo != null && !goodsinfo.promo) || (billItem != null && !billItem.promo))
            {
                return;
            }
            foreach (var pro in Program.promotion)
            {
                // Dates and times are parsed from strings on every pass; a value DateTime.Parse or
                // TimeSpan.Parse cannot read throws out of this method.
                string level = pro.memberfor.ToLower();
                DateTime datenow =DateTime.Now.Date;
                TimeSpan timenow = DateTime.Now.TimeOfDay;
                DateTime startdate = DateTime.Parse(pro.startDate);
                DateTime enddate = DateTime.Parse(pro.endDate);
                TimeSpan starttime = TimeSpan.Parse(pro.startTime);
                TimeSpan endtime = TimeSpan.Parse(pro.endTime);
                // Both windows are inclusive and checked separately, so a promotion from 09:00 to
                // 18:00 over several dates applies during those hours on each of those days, not
                // continuously from the first day's start time.
                if (datenow >= startdate && datenow <= enddate && timenow >= starttime && timenow <= endtime)
                {
                    foreach (var rela in pro.relaList)
                    {
                        // The !IsPromo check makes the first active, matching promotion in list
                        // order win; later ones skip an item already priced.
                        if (goodsinfo != null && rela.productcode == goodsinfo.Code && !goodsinfo.IsPromo)
                        {
                            // Member rule: "all" matches everyone, "y" needs a logged-in member,
                            // "n" needs none, and any other value must equal the member's level
                            // ignoring case.
                            if (level.ToLower() == "all" || (level.ToLower() == "y" && Program.main.meminfo != null) || (level.ToLower() == "n" && Program.main.meminfo == null) || Program.main.meminfo != null && level.ToLower() == Program.main.meminfo.level.ToLower())
                            {
                                switch (pro.model)
                                {
                                    // Model 1 is a fixed promotional price and the lower price is
                                    // kept: 12.00 with promo 10.00 gives 10.00, while promo 15.00
                                    // leaves 12.00.
                                    case "1":
                                        var promoPrice = decimal.Parse(rela.sellprice);
                                        goodsinfo.Sellprice = goodsinfo.Sellprice > promoPrice ? promoPrice : goodsinfo.Sellprice;
                                        break;
                                    case "2":
                                        // Model 2 treats discount as a percentage: 12.00 with
                                        // discount 85 gives 12.00 * 85 / 100 = 10.20, kept because
                                        // it is lower; Math.Round here rounds midpoints to even.
                                        var discountedPrice = Math.Round((goodsinfo.Sellprice * decimal.Parse(rela.discount) / 100), 2);
                                        goodsinfo.Sellprice = goodsinfo.Sellprice > discountedPrice ? discountedPrice : goodsinfo.Sellprice;
                                        break;
                                }
                                // The item is flagged and tagged with the promotion id even when
                                // the price did not drop or the model is neither 1 nor 2.
                                goodsinfo.IsPromo = true;
                                goodsinfo.PromoId = int.Parse(pro.id);
                            }
                        }
                        else if (billItem != null && rela.productcode == billItem.GoodsCode && !billItem.IsPromo)
                        {
                            // Same member rule and pricing as for Goods above, applied to the bill
                            // line's GoodsPrice.
                            if (level.ToLower() == "all" || (level.ToLower() == "y" && Program.main.meminfo != null) || (level.ToLower() == "n" && Program.main.meminfo == null) || Program.main.meminfo != null && level.ToLower() == Program.main.meminfo.level.ToLower())
                            {
                                switch (pro.model)
                                {
                                    case "1":
                                        var promoPrice = decimal.Parse(rela.sellprice);
                                        billItem.GoodsPrice = billItem.GoodsPrice > promoPrice ? promoPrice : billItem.GoodsPrice;
                                        break;
                                    case "2":
                                        var discountedPrice = Math.Round((billItem.GoodsPrice * decimal.Parse(rela.discount) / 100), 2);
                                        billItem.GoodsPrice = billItem.GoodsPrice > discountedPrice ? discountedPrice : billItem.GoodsPrice;
                                        break;
                                }
                                billItem.IsPromo = true;
                                billItem.PromoId = int.Parse(pro.id);
                            }
                        }
                    }
                }
            }
        }
    }
}
