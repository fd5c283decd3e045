/*
 * Turns pole display types and payment methods into the Chinese labels shown to users, and looks
 * up a payment method name by numeric code in the local database. An enum value without a case,
 * and a code with no stored method, both give an empty string.
 */
namespace NordeRia.Service
{
   public class EnumService
    {
        public static string returndistype(PoleDisplayType method)
        {
            string str = "";
            // Any display type not listed below leaves str empty, so the caller gets an empty
            // string rather than an exception.
            switch (method)
            {
                case PoleDisplayType.Change:
                    str = "找零";
                    break;
                case PoleDisplayType.Payment:
                    str = "付款";
                    break;
                case PoleDisplayType.Price:
                    str = "单价";
                    break;
                case PoleDisplayType.Total:
                    str = "总价";
                    break;
            }
            return str;
        }

        public static string returnpaytype(paymentmethod method)
        {
            string str = "";
            switch (method)
            {
                case paymentmethod.AliPay:
                    str = "支付宝";
                    break;
                case paymentmethod.BankCard:
                    str = "银行卡";
                    break;
                case paymentmethod.Cash:
                    str = "现金";
                    break;
                case paymentmethod.WeChatPay:
                    str = "微信支付";
                    break;
                // Cash change shares its label with PoleDisplayType.Change in returndistype.
                case paymentmethod.CashChange:
                    str = "找零";
                    break;
                case paymentmethod.CashReturn:
                    str = "现金退款";
                    break;
                case paymentmethod.BankCardReturn:
                    str = "银行卡退款";
                    break;
                case paymentmethod.AliPayReturn:
                    str = "支付宝退款";
                    break;
                case paymentmethod.WeChatPayReturn:
                    str = "微信支付退款";
                    break;
                case paymentmethod.MemberPay:
                    str = "储值卡";
                    break;
                case paymentmethod.MemberPayReturn:
                    str = "储值卡退款";
                    break;
            }
            return str;
        }

        /// <summary>
        /// Overload by code reads the name from DbService instead of a fixed table; an unknown code
        /// gives an empty string, like an unlisted value in the enum overload.
        /// </summary>
        public static string returnpaytype(int code)
        {
            var data = DbService.GetPayMethod(code);
            if (data != null)
            {
                return data.name;
            }
            return "";
        }
    }
}
