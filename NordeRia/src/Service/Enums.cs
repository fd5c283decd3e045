/*
 * Holds the enumerations used by the cash register services. Several numeric values double as
 * outside codes: server payment method codes, the n in the pole display's ESC s n, and the string
 * form of a good's Valuationtype. The two shortcut enums list the same functions in the same
 * order, one in Chinese and one in English.
 */
namespace NordeRia.Service
{
    /// <summary>
    /// 交易类型
    /// </summary>
    public enum tradetype
    {
        sale = 0,
        sales = 1,
        /// <summary>
        /// SaleService.BuildTempBillItem negates the quantity when the type is retreat.
        /// </summary>
        retreat = 2
    }

    /// <summary>
    /// 支付方式，取值即服务器支付方式编码
    /// </summary>
    public enum paymentmethod
    {
        /// <summary>
        /// These numbers are the server's payment codes. Each return method has its own code apart
        /// from its payment method, such as Cash 1 and CashReturn 6.
        /// </summary>
        Cash = 1,
        BankCard = 2,
        AliPay = 3,
        WeChatPay = 4,
        CashChange = 5,
        CashReturn = 6,
        BankCardReturn = 7,
        AliPayReturn = 8,
        WeChatPayReturn = 9,
        MemberPay = 10,
        MemberPayReturn = 11
    }

    /// <summary>
    /// 客显显示类型，取值即 ESC s n 的 n
    /// </summary>
    public enum PoleDisplayType
    {
        /// <summary>
        /// The numeric value is sent as the n byte of the display command.
        /// </summary>
        Bubble = 0,
        Price = 1,
        Total = 2,
        Payment = 3,
        Change = 4
    }

    /// <summary>
    /// 授权操作
    /// </summary>
    public enum EnumAuthHandle
    {
        discount
    }

    /// <summary>
    /// 整单优惠方式
    /// </summary>
    public enum EnumPaymentSettle
    {
        Discount,
        Value
    }

    /// <summary>
    /// 计价方式，取值即商品的 Valuationtype
    /// </summary>
    public enum EnumValuationType
    {
        /// <summary>
        /// Code compares these with Valuationtype as decimal strings. Weigh is checked as "1" and
        /// Count as "2".
        /// </summary>
        Normal = 0,
        Weigh = 1,
        Count = 2
    }

    /// <summary>
    /// 会员窗口按钮结果
    /// </summary>
    public enum EnumButtonFunc
    {
        Cancel,
        Sure
    }

    /// <summary>
    /// 主界面功能（中文名）
    /// </summary>
    public enum EnumShortKeyCH
    {
        /// <summary>
        /// Position pairs each name with EnumShortKeyEN, so 付款 and Pay are both first and 退出 and
        /// Exit both last.
        /// </summary>
        付款,
        数量,
        改价,
        折扣,
        删除,
        挂单,
        取单,
        会员,
        会员中心,
        营业员,
        退货,
        交易查询,
        存钱,
        取款,
        交班,
        对账,
        库存查询,
        条码打印,
        商城订单,
        设备设置,
        快捷键设置,
        修改密码,
        绑定手机,
        数据同步,
        开钱箱,
        退货模式,
        退出
    }

    /// <summary>
    /// 主界面功能（英文名），与 EnumShortKeyCH 一一对应；方法名为 "ShortCut" + 英文名
    /// </summary>
    public enum EnumShortKeyEN
    {
        /// <summary>
        /// For example, Pay names the method ShortCutPay.
        /// </summary>
        Pay,
        Number,
        PriceChange,
        Discount,
        Delete,
        Suspend,
        Recall,
        Member,
        MemberCenter,
        Salesclerk,
        Rejection,
        TransactionQuery,
        Deposit,
        Withdraw,
        Handover,
        CheckAccount,
        Inventory,
        BarcodePrint,
        MobileMall,
        DeviceSetting,
        ShortKeySetting,
        UpdatePwd,
        BindMobile,
        Sync,
        OpenDrawer,
        Retreat,
        Exit
    }

    /// <summary>
    /// The nested enum is reached as Enumerations.SellInfoStatus.
    /// </summary>
    public static class Enumerations
    {
        /// <summary>
        /// 商城订单收银状态
        /// </summary>
        public enum SellInfoStatus
        {
            CHECKOUT = 0,
            SETTLEMENT = 1
        }
    }
}
