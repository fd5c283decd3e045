/*
 * Rounds an amount in place by the mode in Program.SysParainfo.MantissaMethod.
 */
using System;

namespace NordeRia.Service
{
    /// <summary>
    /// 金额尾数处理，方式取自参数 MantissaMethod：1 四舍五入到分，2 四舍五入到角，3 抹分，4 抹角
    /// </summary>
    public static class AmountHandleService
    {
        public static void UpdateAmount(ref decimal amount)
        {
            // Any value other than "2", "3" or "4", including "1" or null, rounds to two decimals.
            // For 12.345: "2" gives 12.3, "3" gives 12.3, "4" gives 12, and the default gives
            // 12.35; truncation goes toward zero, so -12.37 with "3" gives -12.3.
            switch (Program.SysParainfo.MantissaMethod)
            {
                case "2":
                    amount = Math.Round(amount, 1, MidpointRounding.AwayFromZero);
                    break;
                case "3":
                    amount = Math.Truncate(amount * 10) / 10;
                    break;
                case "4":
                    amount = Math.Truncate(amount);
                    break;
                default:
                    amount = Math.Round(amount, 2, MidpointRounding.AwayFromZero);
                    break;
            }
        }
    }
}
