/*
 * Shared strings for the whole client: server and payment gateway addresses, the Keyid values used
 * in the sysparms table, scale export labels, defaults for temporary goods, and the prompt texts
 * shown to users. The fields are public static and not readonly, so any code may reassign them;
 * Program.LoadSettings does so for the two addresses at start-up. Each key string equals its field
 * name and is the text actually stored. Changing one therefore leaves rows saved under the old
 * text unreachable.
 */
namespace NordeRia
{
    /// <summary>
    /// 常量：参数键、提示语与地址
    /// </summary>
    public class Constants
    {
        #region 地址
        /// <summary>
        /// 服务器地址，启动时由 App.config 的 SERVER_URL / TEST_SERVER_URL 覆盖
        /// </summary>
        public static string SERVER_URL = "http://127.0.0.1:5080";
        /// <summary>
        /// 支付网关地址，启动时由 App.config 的 ShouQianBa_URI 覆盖
        /// </summary>
        public static string ShouQianBa_URI = "http://127.0.0.1:5080";
        /// <summary>
        /// These two addresses are fixed and are not rebuilt when LoadSettings replaces SERVER_URL.
        /// </summary>
        public static string RegisterURI = "http://127.0.0.1:5080/register";
        public static string ForgetPassURI = "http://127.0.0.1:5080/forgetpass";
        /// <summary>
        /// A WPF pack URI pointing at a resource built into the application, not a file on disk.
        /// </summary>
        public static string DorreliaIconPath = "pack://application:,,,/resource/logo.png";
        #endregion

        #region 参数键
        /// <summary>
        /// These barcode printing keys are stored as text like every other value, so numeric ones
        /// must be parsed by whoever reads them.
        /// </summary>
        public static string BarcodePrintColNum = "BarcodePrintColNum";
        public static string BarcodePrintNum = "BarcodePrintNum";
        public static string BarcodePrintPrice = "BarcodePrintPrice";
        public static string BarcodePrintType = "BarcodePrintType";
        public static string BarcodePrinter = "BarcodePrinter";
        /// <summary>
        /// Read by BaseService.GetCashierInterId.
        /// </summary>
        public static string CashierEnterId = "CashierEnterId";
        public static string CASHIER_AUTHORITY = "CASHIER_AUTHORITY";
        public static string DEVICE_CODE = "DEVICE_CODE";
        public static string EXPIRATION = "EXPIRATION";
        public static string ICCARD_AUTH_CODE = "ICCARD_AUTH_CODE";
        /// <summary>
        /// LAST_LOGIN_* values are kept under store 0 and serve as the fallbacks in BaseService
        /// when no session value is set.
        /// </summary>
        public static string LAST_LOGIN_ACCOUNT = "LAST_LOGIN_ACCOUNT";
        public static string LAST_LOGIN_CODE = "LAST_LOGIN_CODE";
        public static string LAST_LOGIN_ID = "LAST_LOGIN_ID";
        public static string LAST_LOGIN_PARENT_STORE_ID = "LAST_LOGIN_PARENT_STORE_ID";
        public static string LAST_LOGIN_PW = "LAST_LOGIN_PW";
        public static string LAST_LOGIN_SHORT = "LAST_LOGIN_SHORT";
        public static string LAST_LOGIN_STORE_ID = "LAST_LOGIN_STORE_ID";
        public static string LAST_LOGIN_STORE_NAME = "LAST_LOGIN_STORE_NAME";
        public static string LAST_LOGIN_USERID = "LAST_LOGIN_USERID";
        public static string Last_ORDER_NO = "Last_ORDER_NO";
        public static string Last_ORDER_NO_DATE = "Last_ORDER_NO_DATE";
        /// <summary>
        /// Read by BaseService.GetMinDiscount, which returns 0 when the value is missing or not a
        /// number.
        /// </summary>
        public static string MIN_DISCOUNT = "MIN_DISCOUNT";
        public static string StoreCode = "StoreCode";
        public static string VIP_MONEY = "VIP_MONEY";
        public static string WOSAI_APP_ID = "WOSAI_APP_ID";
        public static string WOSAI_APP_KEY = "WOSAI_APP_KEY";
        public static string WOSAI_CHANNEL_CODE = "WOSAI_CHANNEL_CODE";
        public static string WOSAI_STOREID = "WOSAI_STOREID";
        public static string WOSAI_TERMINAL_KEY = "WOSAI_TERMINAL_KEY";
        public static string WOSAI_TERMINAL_SN = "WOSAI_TERMINAL_SN";
        /// <summary>
        /// LAST_ADDMONEY_NO and LAST_DATA_VERSION are read per store rather than under store 0.
        /// </summary>
        public static string LAST_ADDMONEY_NO = "LAST_ADDMONEY_NO";
        public static string LAST_DATA_VERSION = "LAST_DATA_VERSION";
        /// <summary>
        /// Each *_JSON key holds a whole JSON document in one value. HARDWEAR_INFO_JSON is read
        /// under store 0, PROMOTION_INFO_JSON under the login store.
        /// </summary>
        public static string HARDWEAR_INFO_JSON = "HARDWEAR_INFO_JSON";
        public static string MEMBER_TYPE_JSON = "MEMBER_TYPE_JSON";
        public static string PROMOTION_INFO_JSON = "PROMOTION_INFO_JSON";
        /// <summary>
        /// Read under store id -1.
        /// </summary>
        public static string SQL_VERSION = "SQL_VERSION";
        /// <summary>
        /// Not a key but a group tag. It is passed as the last Sysparms argument, and Program.Main
        /// loads this group into SysParainfo.
        /// </summary>
        public static string Para_Set = "Para_Set";
        public static string SHORT_CUT_KEY = "SHORT_CUT_KEY";
        #endregion

        #region 条码秤
        /// <summary>
        /// Text labels for the scale barcode export choices; no format data is attached to them
        /// here.
        /// </summary>
        public static string DigitalScaleBarCodeExportName_DaHua = "大华";
        public static string DigitalScaleBarCodeExportName_DingJian = "顶尖";
        public static string DigitalScaleBarCodeExportName_TuoLiDuo = "托利多";
        public static string DigitalScaleBarCodeExportName_YouSheng = "友声";
        public static string DigitalScaleBarCodeExportName_DiBao = "迪宝";
        public static string DigitalScaleBarCodeExportName_RongDa = "容大";
        public static string DigitalScaleBarCodeExportName_ShuHeng = "书衡";
        public static string DigitalScaleBarCodeExportName_TaiHang = "太航";
        #endregion

        #region 默认值
        /// <summary>
        /// Fallback name and shop code for goods sold as temporary items.
        /// </summary>
        public static string TempGoodsName = "临时商品";
        public static string TempShopCode = "000000";
        #endregion

        #region 提示语
        /// <summary>
        /// User-facing prompt texts. Any of them can be passed to CMessageBox.Show, which adds a
        /// default caption.
        /// </summary>
        public static string BankCardCodeInput = "请输入银行卡号";
        public static string CardReaderReadWarning = "读卡失败，请检查读卡器与会员卡";
        public static string CardReaderRestoreOK = "会员卡已恢复为空白卡";
        public static string CardReaderRestoreWarning = "恢复会员卡失败，请检查读卡器与会员卡";
        public static string CardReaderWriteOK = "会员卡写入成功";
        public static string CardReaderWriteWarning = "写卡失败，请检查读卡器与会员卡";
        public static string CashierWithdrawWarning = "请输入大于0的金额";
        public static string CheckAccountNoRecord = "当前没有对账记录";
        public static string DelAllWarning = "是否删除全部商品？";
        public static string ExportNoDetail = "没有可导出的商品";
        public static string ExportOK = "导出成功";
        public static string ExportPathWarning = "请选择导出路径";
        public static string ExportRetentionWarning = "请选择导出格式与条码秤类型";
        public static string WelcomeParaSet = "欢迎使用收银设备设置";
        public static string DiscountLowPriceWarning = "价格不能低于商品最低售价";
        public static string WelcomeSettleDiscount = "请输入折扣（%）";
        public static string WelcomeSettleNumber = "请输入数量";
        public static string WelcomeSettleValue = "请输入价格";
        public static string NumberLowerZeroWarning = "数值不能小于0";
        public static string EmployeeSelWarning = "请选择营业员";
        public static string ExchangeFuncButtonTips = "功能位置已交换";
        public static string LoadDefaultShortCutSetSuccess = "已恢复默认快捷键";
        public static string PaymentFuncDefaultMain = "付款功能固定在主界面第一位，不能交换";
        /// <summary>
        /// Says changes take effect after the next login, which fits Program.Main loading
        /// SysParainfo once before the UI starts.
        /// </summary>
        public static string SaveSuccessfulRS = "保存成功，重新登录后生效";
        public static string ShortCutKeySetStr = "请选择功能后按下新的快捷键";
        public static string ShortCutKeyWarning = "该按键不能作为快捷键或已被占用";
        public static string WelcomeShortCutKeySet = "欢迎使用快捷键设置";
        public static string IsLoadDefaultShortCutSet = "是否恢复默认快捷键？";
        public static string ForceGetLastestVersion = "当前版本已停用，请更新到最新版本";
        public static string InstallingTips = "正在安装，请稍候...";
        public static string PleaseHoldingTips = "正在加载，请稍候...";
        public static string MemberHasLoss = "该会员卡已挂失";
        public static string MemberHasStop = "该会员已停用";
        public static string StoreNoOpenVipMoney = "本店未开通会员储值";
        public static string MemberInfoInputWarning = "请输入会员卡号或手机号";
        public static string PointsNotEnoughPay = "会员积分不足";
        public static string SelectProductBeforeExchange = "请先选择要兑换的礼品";
        public static string MemberInfoNullTips = "请先读取会员";
        public static string MemberPwdError = "会员密码错误";
        public static string MemberPointsWarning = "请输入调整的积分";
        public static string MemberPointsLowerZeroWarning = "调整后积分不能小于0";
        public static string MobileMallTips = "商城订单";
        public static string UpdateMallOrderFalse = "订单状态更新失败";
        public static string OfflineExecutionWaning = "当前离线，不能执行此操作";
        public static string ParaSetDisplayNotSetWarning = "未设置客显端口";
        public static string ParaSetDrawerNotSetWarning = "未设置钱箱端口";
        public static string ParaSetPrinterNotSetWarning = "未设置打印机端口";
        public static string PaymentHigherZero = "付款金额必须大于0";
        public static string PaymentNotZero = "金额不能为0";
        public static string PaymentPayHigherDuein = "付款金额不能大于应收金额";
        public static string PaymentSettleAuth = "折扣低于最低折扣，需要授权";
        public static string PaymentSettleAuthSuccessful = "授权成功";
        public static string PaymentSetWarning = "请检查支付设置";
        public static string PaymentSuccessful = "支付成功";
        public static string RGoodsOverFlowTips = "退货数量不能大于可退数量";
        public static string RetreatGoodsTips = "请输入退货数量";
        public static string ReturnAmountIsZeroWarning = "退款金额为0，不能退货";
        public static string SaveSuccessful = "保存成功";
        public static string WeChatCodeInput = "请扫描顾客付款码";
        public static string WelcomePaymentSettleDiscount = "请输入整单折扣（%）";
        public static string WelcomePaymentSettleValue = "请输入优惠金额";
        #endregion
    }
}
