/*
 * Computes a member's price for a bill item, builds operation bill numbers and checks member and
 * store status. The static billnoCounter links three calls: GetOperBillNo sets it,
 * GetOperBillNoCounter reads it back and UpdateBillNoCounter stores it in system parameters. For
 * the last two to see a fresh value, GetOperBillNo must run first.
 */
using NordeRia.Controls;
using NordeRia.Entity;
using System;
using System.Collections.Generic;

namespace NordeRia.Service
{
    internal class MemberService
    {
        public static long billnoCounter = 0;
        /// <summary>
        /// Returns GoodsPrice unchanged for a null prefetype or any value other than 2 or 3.
        /// </summary>
        public static decimal GetMemberPrice(int? prefetype, int? percent, BillItems goods)
        {
            decimal goodsPrice = goods.GoodsPrice;

            if (prefetype.HasValue)
            {
                switch (prefetype.Value)
                {
                    case 2://特价
                        // Type 2 takes Vipprice only when it is positive and below GoodsPrice.
                        if (goods.Vipprice > 0 && goods.Vipprice < goods.GoodsPrice)
                        {
                            goodsPrice = goods.Vipprice;
                        }
                        break;
                    case 3: //会员优惠
                        // Type 3 applies percent only to items whose PriceChange is "1" or "on".
                        // It applies to promotion items only when promotionPercent is "Y", and
                        // only when percent is given.
                        if ( goods.PriceChange == "1" || goods.PriceChange == "on")
                        {
                            if (!goods.IsPromo || Program.SysParainfo.promotionPercent == "Y")
                            {
                                if (percent.HasValue)
                                {
                                    // With memberPercent "1", the discount is taken from Sellprice
                                    // and kept only if lower than GoodsPrice: Sellprice 20 at 90
                                    // gives 18, which is used when GoodsPrice is 19. Otherwise
                                    // GoodsPrice itself is scaled, so 19 at 90 gives 17.1.
                                    if (Program.SysParainfo.memberPercent == "1")
                                    {
                                        if (goods.Sellprice * percent.Value / 100 < goods.GoodsPrice)
                                        {
                                            goodsPrice = Math.Round(goods.Sellprice * percent.Value / 100, 3);
                                        }
                                    }
                                    else
                                    {
                                        goodsPrice = Math.Round(goods.GoodsPrice * percent.Value / 100, 3);
                                    }

                                }
                            }
                        }

                        break;

                }
            }


            return goodsPrice;
        }

        public static string GetOperBillNo()
        {
            long storeid = long.Parse(BaseService.GetLoginStoreId());
            string devicecode = BaseService.GetDeviceCode(storeid);

            string lastAddMoneyNo = BaseService.GetLastAddMoneyNo(storeid);
            if (string.IsNullOrWhiteSpace(lastAddMoneyNo))
            {
                lastAddMoneyNo = "0";
            }

            // The counter continues from the stored last number, so "41" becomes 42, padded to
            // "0042"; values past 9999 keep all their digits. Nothing is saved here.
            billnoCounter = long.Parse(lastAddMoneyNo) + 1;
            string counterText = billnoCounter.ToString().PadLeft(4, '0');
            return devicecode + BaseService.GetLoginCode() + DateTime.Now.ToString("yyMMdd") + counterText;
        }

        public static long GetOperBillNoCounter()
        {
            return billnoCounter;
        }

        public static void UpdateBillNoCounter()
        {
            long storeid = long.Parse(BaseService.GetLoginStoreId());
            List<Sysparms> newParms = new List<Sysparms> { new Sysparms(storeid, Constants.LAST_ADDMONEY_NO, billnoCounter.ToString()) };
            CompareSynVersion.UpdateSysParams(newParms);
        }

        public static int CheckMemberStatus(memberinfo info)
        {
            if (info == null)
            {
                // A null member passes the check. Only status 6 or 7 shows a message and returns
                // -1.
                return 1;
            }
            if (info.status == 6)
            {
                CMessageBox.Show(Constants.MemberHasStop);
                return -1;
            }

            if (info.status == 7)
            {
                CMessageBox.Show(Constants.MemberHasLoss);
                return -1;
            }

            return 1;
        }

        public static int CheckMemberVipMoney(bool showmsg)
        {
            long storeid = long.Parse(BaseService.GetLoginStoreId());
            // Returns -1 unless the login store's vip money setting is exactly "1"; showmsg only
            // controls whether the message box appears.
            if (BaseService.GetVipMoney(storeid) != "1")
            {
                if (showmsg)
                {
                    CMessageBox.Show(Constants.StoreNoOpenVipMoney);
                }

                return -1;
            }

            return 1;
        }
    }
}
