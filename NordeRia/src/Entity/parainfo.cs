/*
 * Holds the point-of-sale settings as string properties, with defaults set in the field
 * initializers. They cover system behaviour, the receipt printer and layout, card reader, scale,
 * cash drawer, customer display, second screen, pricing switches and receipt header and footer
 * text. Every value is a string, including counts, widths, baud rates and flags, so readers must
 * parse them and handle null where a field has no initializer. Properties down to memberPercent
 * are virtual and call NotifyPropertyChanged with their own name after storing. The later ones are
 * not virtual, raise no notification, and several turn any input other than "1" into "0".
 */
using System;

namespace NordeRia.Entity
{
    ///<summary>
    ///parainfo
    ///</summary>
    [Serializable]
    public class parainfo : NewClass
    {

        #region 字段类型

		/// <summary>
		/// Most flags here use "1" for on and "0" for off. This one starts off, while the
		/// neighbouring system and payment flags start on.
		/// </summary>
		private string m_SystemTwoLevelCategories = "0" ;
		/// <summary>
		/// No initializer, so SystemCashierOperation reads null until set. The same holds for every
		/// field in this class declared without a value.
		/// </summary>
		private string m_SystemCashierOperation ;
		/// <summary>
		/// SystemShowGoodsFullName, SystemAutoAccumCount, SystemAutoCreate and PaymentAutoShut all
		/// start as "1". A fresh instance therefore has them enabled before any stored settings are
		/// applied.
		/// </summary>
		private string m_SystemShowGoodsFullName = "1" ;
		private string m_SystemAutoAccumCount = "1" ;
		private string m_SystemAutoCreate = "1" ;
		private string m_PaymentAutoShut = "1" ;
		/// <summary>
		/// Counted in seconds. The default is zero seconds.
		/// </summary>
		private string m_PaymentShutTime = "0" ;
		/// <summary>
		/// Ports default to the literal "NONE", here and for the scale, drawer and display ports
		/// below, rather than to null or an empty string. A check for "no device" has to compare
		/// against that exact, case-sensitive text.
		/// </summary>
		private string m_PrinterPort = "NONE" ;
		/// <summary>
		/// The printer type default is a Chinese label meaning no printer. It is stored as display
		/// text rather than as a code.
		/// </summary>
		private string m_PrinterType = "无打印机" ;
		private string m_PrinterName = "POS58打印机" ;
		/// <summary>
		/// Paper width and the start, end, auto-cut and cut-command settings have no default and
		/// read null until configured.
		/// </summary>
		private string m_PrinterPaperWidth ;
		private string m_PrinterStartCmd ;
		private string m_PrinterEndCmd ;
		private string m_PrinterAutoCut ;
		private string m_PrinterAutoCutCmd ;
		/// <summary>
		/// Top rows start null while bottom rows start "0", so the two blank-line counts need
		/// different handling when nothing has been configured.
		/// </summary>
		private string m_ReceiptTopRows ;
		private string m_ReceiptBottomRows = "0" ;
		/// <summary>
		/// Copies defaults to "1". Because it is a string, a value such as "" or "two" is stored
		/// without complaint and fails only where it is parsed.
		/// </summary>
		private string m_ReceiptCopys = "1" ;
		/// <summary>
		/// The price, count and total columns start on ("1"). The goods code and original price
		/// flags have no initializer and start null, neither on nor off.
		/// </summary>
		private string m_ReceiptGoodsPrice = "1" ;
		private string m_ReceiptGoodsCount = "1" ;
		private string m_ReceiptGoodsTotal = "1" ;
		/// <summary>
		/// The default column widths add up to the line width: 14 for the name plus 6 each for
		/// count, price and total gives 32 characters. Nothing here keeps that sum when one width
		/// is changed.
		/// </summary>
		private string m_ReceiptLength = "32" ;
		private string m_ReceiptGoodsNameLength = "14" ;
		private string m_ReceiptGoodsCountLength = "6" ;
		private string m_ReceiptGoodsPriceLength = "6" ;
		private string m_ReceiptGoodsTotalLength = "6" ;
		/// <summary>
		/// The tips, pay and amount widths each default to 8 characters. That is 24 together, which
		/// fits within the 32-character line.
		/// </summary>
		private string m_ReceiptTipsLength = "8" ;
		private string m_ReceiptPayLength = "8" ;
		private string m_ReceiptAmountLength = "8" ;
		private string m_ReceiptGoodsCode ;
		private string m_ReceiptGoodsOriginal ;
		private string m_ReceiptBigTitle = "1" ;
		/// <summary>
		/// The card reader type defaults to a Chinese label for a serial reader, with port "0" and
		/// baud rate "115200". All of these are text that must be parsed wherever the port is
		/// opened, and the card type has no default.
		/// </summary>
		private string m_CardReaderType = "串口读卡器" ;
		private string m_CardReaderPort = "0" ;
		private string m_CardReaderBaudRate = "115200" ;
		private string m_CardReaderCardType ;
		private string m_DigitalScaleType = "迪宝G系列" ;
		/// <summary>
		/// The barcode type defaults to "12" and the scale ID to "99". The ID ranges from 0 to 99,
		/// so the default sits at the top of that range.
		/// </summary>
		private string m_DigitalScaleBarCodeType = "12" ;
		private string m_DigitalScaleBarCodeId = "99" ;
		/// <summary>
		/// The export path is a verbatim string, so the backslash is kept literally. The default
		/// points to a file at the root of drive C.
		/// </summary>
		private string m_DigitalScaleDefaultExport = @"C:\output.txt" ;
		/// <summary>
		/// The amount, weight and price precisions each default to "2" and, like every numeric
		/// setting here, are stored as text.
		/// </summary>
		private string m_DigitalScaleAmountPrecision = "2" ;
		private string m_DigitalScaleWeightPrecision = "2" ;
		private string m_DigitalScalePricePrecision = "2" ;
		/// <summary>
		/// Weight length has no default, while the weight unit below defaults to "KG".
		/// </summary>
		private string m_DigitalScaleWeightLength ;
		private string m_DigitalScaleWeightUnit = "KG" ;
		private string m_DigitalScalePort = "NONE" ;
		/// <summary>
		/// The calculation type defaults to a Chinese label meaning automatic pricing.
		/// </summary>
		private string m_DigitalScaleCalType = "自动计价" ;
		/// <summary>
		/// Export formats 1 to 3 and the barcode export name and format have no defaults and read
		/// null.
		/// </summary>
		private string m_DigitalScaleExportFormat1 ;
		private string m_DigitalScaleExportFormat2 ;
		private string m_DigitalScaleExportFormat3 ;
		private string m_DigitalScaleBarCodeExportName ;
		private string m_DigitalScaleBarCodeExportFormat ;
		/// <summary>
		/// 0 keeps barcode packages forever, but this field starts null rather than "0". Null
		/// therefore needs its own handling wherever retention is applied.
		/// </summary>
		private string m_DigitalScaleBarCodeRetention ;
		private string m_DrawerPort = "NONE" ;
		/// <summary>
		/// The drawer command default is five comma-separated decimal numbers. It must be split on
		/// commas and each part parsed before it can be used as bytes.
		/// </summary>
		private string m_DrawerCommand = "27,112,0,128,128" ;
		private string m_DisplayPort = "NONE" ;
		/// <summary>
		/// DisplayType also defaults to "NONE", so both the display port and the display type
		/// signal "no customer display" out of the box.
		/// </summary>
		private string m_DisplayType = "NONE" ;
		/// <summary>
		/// The scale and display baud rates both default to "2400", while the card reader uses
		/// "115200". Each device keeps its own rate.
		/// </summary>
		private string m_DigitalScaleBaudRate = "2400" ;
		/// <summary>
		/// A single "$" is the separator in scale communication.
		/// </summary>
		private string m_DigitalScaleCmd = "$" ;
		private string m_DisplayBaudRate = "2400" ;
		private string m_ShowGoodsCount = "3" ;
		/// <summary>
		/// None of the second-screen settings, from OtherScreen through OtherScreenShowItemPic, has
		/// a default. The same goes for WxPayWay and BalFromDigitalScale, so each reads null until
		/// loaded.
		/// </summary>
		private string m_OtherScreen ;
		private string m_OtherScreenMode ;
		private string m_OtherScreenPicPath ;
		private string m_OtherScreenMediaPath ;
		private string m_OtherScreenMsg ;
		private string m_OtherScreenPicTimer ;
		private string m_OtherScreenShowItem ;
		private string m_OtherScreenMaxScreen ;
		private string m_OtherScreenShowItemPic ;
		private string m_WxPayWay ;
		private string m_BalFromDigitalScale ;
		/// <summary>
		/// promotionPercent starts as "N", a letter rather than the "1"/"0" form used by
		/// memberPercent and most flags here. A reader that tests both for "1" treats the promotion
		/// default as off and the member default as on.
		/// </summary>
		private string m_promotionPercent = "N";
		private string m_memberPercent = "1";

		/// <summary>
		/// These four flags start as "1". Once set, they only ever hold "1" or "0", because their
		/// setters normalize the input.
		/// </summary>
		private string m_needelescal = "1";
		private string m_needbarcode = "1";
		private string m_needcode = "1";
		private string m_changeprice = "1";
		/// <summary>
		/// MaxPrice defaults to "100" and, unlike the flags around it, accepts any string
		/// unchanged.
		/// </summary>
		private string m_maxprice = "100";
		private string m_mantissamethod = "1";
		/// <summary>
		/// Shop-name printing and discount-subtotal printing both start off ("0").
		/// </summary>
		private string m_needshopname = "0";
        private string m_printtotalprefe = "0";
        /// <summary>
        /// The receipt title and the first footer line default to sample Chinese text: a sample
        /// shop name and a thank-you line. The shop line and footers 2 to 8 start null.
        /// </summary>
        private string m_notetitle = "示例商店";
        private string m_noteend1 = "谢谢惠顾!";
        private string m_noteshop;
		private string m_noteend2;
		private string m_noteend3;
		private string m_noteend4;
		private string m_noteend5;
		private string m_noteend6;
		private string m_noteend7;
		private string m_noteend8;
		#endregion 字段类型

        public parainfo()
        {

        }

        /// <summary>
        /// 系统设置
        /// </summary>
        /// <returns></returns>
        virtual public string SystemTwoLevelCategories {
            get {
            return this.m_SystemTwoLevelCategories;
            }
            set {
            this.m_SystemTwoLevelCategories = value;
            // The setter stores the value first and notifies second, so code run from
            // NotifyPropertyChanged that reads the property back sees the new value. Every
            // notifying setter here uses the same order.
            this.NotifyPropertyChanged("SystemTwoLevelCategories");
            }
        }

        /// <summary>
        /// 收银操作员
        /// </summary>
        /// <returns></returns>
        virtual public string SystemCashierOperation {
            get {
            return this.m_SystemCashierOperation;
            }
            set {
            this.m_SystemCashierOperation = value;
            this.NotifyPropertyChanged("SystemCashierOperation");
            }
        }

        /// <summary>
        /// 购物车显示完整商品名称
        /// </summary>
        /// <returns></returns>
        virtual public string SystemShowGoodsFullName {
            get {
            return this.m_SystemShowGoodsFullName;
            }
            set {
            this.m_SystemShowGoodsFullName = value;
            this.NotifyPropertyChanged("SystemShowGoodsFullName");
            }
        }

        /// <summary>
        /// 扫码自动累加
        /// </summary>
        /// <returns></returns>
        virtual public string SystemAutoAccumCount {
            get {
            return this.m_SystemAutoAccumCount;
            }
            set {
            this.m_SystemAutoAccumCount = value;
            this.NotifyPropertyChanged("SystemAutoAccumCount");
            }
        }

        /// <summary>
        /// 自动创建未结算单据
        /// </summary>
        /// <returns></returns>
        virtual public string SystemAutoCreate {
            get {
            return this.m_SystemAutoCreate;
            }
            set {
            this.m_SystemAutoCreate = value;
            this.NotifyPropertyChanged("SystemAutoCreate");
            }
        }

        /// <summary>
        /// 收银单据支付结算后自动打印小票
        /// </summary>
        /// <returns></returns>
        virtual public string PaymentAutoShut {
            get {
            return this.m_PaymentAutoShut;
            }
            set {
            // The flag is stored as any string. The delay in PaymentShutTime is a separate
            // setting, and nothing checks the two against each other.
            this.m_PaymentAutoShut = value;
            this.NotifyPropertyChanged("PaymentAutoShut");
            }
        }

        /// <summary>
        /// 小票打印结束时延迟自动关闭小票窗口的时间（单位：秒）
        /// </summary>
        /// <returns></returns>
        virtual public string PaymentShutTime {
            get {
            return this.m_PaymentShutTime;
            }
            set {
            // Any string is accepted, including negative or non-numeric text, so a caller parsing
            // it must handle failure.
            this.m_PaymentShutTime = value;
            this.NotifyPropertyChanged("PaymentShutTime");
            }
        }

        /// <summary>
        /// 小票打印机通讯方式
        /// </summary>
        /// <returns></returns>
        virtual public string PrinterPort {
            get {
            return this.m_PrinterPort;
            }
            set {
            this.m_PrinterPort = value;
            this.NotifyPropertyChanged("PrinterPort");
            }
        }

        /// <summary>
        /// 小票打印机类型
        /// </summary>
        /// <returns></returns>
        virtual public string PrinterType
        {
            get
            {
                return this.m_PrinterType;
            }
            set
            {
                // Nothing ties PrinterType, PrinterName and PrinterPort together. A port of "NONE"
                // combined with a named printer is stored as given.
                this.m_PrinterType = value;
            this.NotifyPropertyChanged("PrinterType");
            }
        }

        /// <summary>
        /// 小票打印机名称
        /// </summary>
        /// <returns></returns>
        virtual public string PrinterName {
            get {
            return this.m_PrinterName;
            }
            set {
            this.m_PrinterName = value;
            this.NotifyPropertyChanged("PrinterName");
            }
        }

        /// <summary>
        /// 小票打印机纸张宽度
        /// </summary>
        /// <returns></returns>
        virtual public string PrinterPaperWidth {
            get {
            return this.m_PrinterPaperWidth;
            }
            set {
            // Paper width is not linked to ReceiptLength. Changing it leaves the 32-character
            // default line width as it is.
            this.m_PrinterPaperWidth = value;
            this.NotifyPropertyChanged("PrinterPaperWidth");
            }
        }

        /// <summary>
        /// 小票打印内容开始时打印的命令
        /// </summary>
        /// <returns></returns>
        virtual public string PrinterStartCmd {
            get {
            return this.m_PrinterStartCmd;
            }
            set {
            this.m_PrinterStartCmd = value;
            this.NotifyPropertyChanged("PrinterStartCmd");
            }
        }

        /// <summary>
        /// 小票打印内容结束时打印的命令
        /// </summary>
        /// <returns></returns>
        virtual public string PrinterEndCmd {
            get {
            return this.m_PrinterEndCmd;
            }
            set {
            this.m_PrinterEndCmd = value;
            this.NotifyPropertyChanged("PrinterEndCmd");
            }
        }

        /// <summary>
        /// 小票打印自动切纸
        /// </summary>
        /// <returns></returns>
        virtual public string PrinterAutoCut {
            get {
            return this.m_PrinterAutoCut;
            }
            set {
            // The cut flag and the cut command are separate settings. Turning the flag on leaves
            // the command null unless it is also set.
            this.m_PrinterAutoCut = value;
            this.NotifyPropertyChanged("PrinterAutoCut");
            }
        }

        /// <summary>
        /// 小票打印切纸命令
        /// </summary>
        /// <returns></returns>
        virtual public string PrinterAutoCutCmd {
            get {
            return this.m_PrinterAutoCutCmd;
            }
            set {
            this.m_PrinterAutoCutCmd = value;
            this.NotifyPropertyChanged("PrinterAutoCutCmd");
            }
        }

        /// <summary>
        /// 小票顶部走纸空行数
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptTopRows {
            get {
            return this.m_ReceiptTopRows;
            }
            set {
            this.m_ReceiptTopRows = value;
            this.NotifyPropertyChanged("ReceiptTopRows");
            }
        }

        /// <summary>
        /// 小票底部走纸空行数
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptBottomRows {
            get {
            return this.m_ReceiptBottomRows;
            }
            set {
            this.m_ReceiptBottomRows = value;
            this.NotifyPropertyChanged("ReceiptBottomRows");
            }
        }

        /// <summary>
        /// 小票打印份数
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptCopys {
            get {
            return this.m_ReceiptCopys;
            }
            set {
            this.m_ReceiptCopys = value;
            this.NotifyPropertyChanged("ReceiptCopys");
            }
        }

        /// <summary>
        /// 小票上打印商品单价（Y）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptGoodsPrice {
            get {
            return this.m_ReceiptGoodsPrice;
            }
            set {
            // The summary says Y, but the default is "1". The setter stores either form as given,
            // so whichever code reads the flag decides which value counts as on.
            this.m_ReceiptGoodsPrice = value;
            this.NotifyPropertyChanged("ReceiptGoodsPrice");
            }
        }

        /// <summary>
        /// 小票上打印商品数量（Y）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptGoodsCount {
            get {
            return this.m_ReceiptGoodsCount;
            }
            set {
            this.m_ReceiptGoodsCount = value;
            this.NotifyPropertyChanged("ReceiptGoodsCount");
            }
        }

        /// <summary>
        /// 小票上打印商品金额（Y）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptGoodsTotal {
            get {
            return this.m_ReceiptGoodsTotal;
            }
            set {
            this.m_ReceiptGoodsTotal = value;
            this.NotifyPropertyChanged("ReceiptGoodsTotal");
            }
        }

        /// <summary>
        /// 小票总长度（字符）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptLength {
            get {
            return this.m_ReceiptLength;
            }
            set {
            // Setting ReceiptLength does not adjust the column widths below, and each width is
            // notified on its own.
            this.m_ReceiptLength = value;
            this.NotifyPropertyChanged("ReceiptLength");
            }
        }

        /// <summary>
        /// 小票商品名称长度（字符）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptGoodsNameLength {
            get {
            return this.m_ReceiptGoodsNameLength;
            }
            set {
            // With the default 32-character line, widening the name to 16 makes the four columns
            // total 34 unless another column shrinks by 2.
            this.m_ReceiptGoodsNameLength = value;
            this.NotifyPropertyChanged("ReceiptGoodsNameLength");
            }
        }

        /// <summary>
        /// 小票商品数量长度（字符）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptGoodsCountLength {
            get {
            return this.m_ReceiptGoodsCountLength;
            }
            set {
            this.m_ReceiptGoodsCountLength = value;
            this.NotifyPropertyChanged("ReceiptGoodsCountLength");
            }
        }

        /// <summary>
        /// 小票商品单价长度（字符）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptGoodsPriceLength {
            get {
            return this.m_ReceiptGoodsPriceLength;
            }
            set {
            this.m_ReceiptGoodsPriceLength = value;
            this.NotifyPropertyChanged("ReceiptGoodsPriceLength");
            }
        }

        /// <summary>
        /// 小票商品金额长度（字符）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptGoodsTotalLength {
            get {
            return this.m_ReceiptGoodsTotalLength;
            }
            set {
            this.m_ReceiptGoodsTotalLength = value;
            this.NotifyPropertyChanged("ReceiptGoodsTotalLength");
            }
        }

        /// <summary>
        /// 小票摘要金额长度（字符）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptTipsLength {
            get {
            return this.m_ReceiptTipsLength;
            }
            set {
            this.m_ReceiptTipsLength = value;
            this.NotifyPropertyChanged("ReceiptTipsLength");
            }
        }

        /// <summary>
        /// 小票付款金额长度（字符）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptPayLength {
            get {
            return this.m_ReceiptPayLength;
            }
            set {
            this.m_ReceiptPayLength = value;
            this.NotifyPropertyChanged("ReceiptPayLength");
            }
        }

        /// <summary>
        /// 小票总金额长度（字符）
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptAmountLength {
            get {
            return this.m_ReceiptAmountLength;
            }
            set {
            this.m_ReceiptAmountLength = value;
            this.NotifyPropertyChanged("ReceiptAmountLength");
            }
        }

        /// <summary>
        /// 小票打印商品代码
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptGoodsCode {
            get {
            return this.m_ReceiptGoodsCode;
            }
            set {
            this.m_ReceiptGoodsCode = value;
            this.NotifyPropertyChanged("ReceiptGoodsCode");
            }
        }

        /// <summary>
        /// 小票打印商品原价
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptGoodsOriginal {
            get {
            return this.m_ReceiptGoodsOriginal;
            }
            set {
            this.m_ReceiptGoodsOriginal = value;
            this.NotifyPropertyChanged("ReceiptGoodsOriginal");
            }
        }

        /// <summary>
        /// 小票打印大标题
        /// </summary>
        /// <returns></returns>
        virtual public string ReceiptBigTitle {
            get {
            return this.m_ReceiptBigTitle;
            }
            set {
            this.m_ReceiptBigTitle = value;
            this.NotifyPropertyChanged("ReceiptBigTitle");
            }
        }

        /// <summary>
        /// 会员卡读卡器类型
        /// </summary>
        /// <returns></returns>
        virtual public string CardReaderType {
            get {
            return this.m_CardReaderType;
            }
            set {
            this.m_CardReaderType = value;
            this.NotifyPropertyChanged("CardReaderType");
            }
        }

        /// <summary>
        /// 会员卡读卡器端口
        /// </summary>
        /// <returns></returns>
        virtual public string CardReaderPort {
            get {
            return this.m_CardReaderPort;
            }
            set {
            // The port is kept as a string such as the default "0" and is not checked against the
            // ports that exist.
            this.m_CardReaderPort = value;
            this.NotifyPropertyChanged("CardReaderPort");
            }
        }

        /// <summary>
        /// 会员卡读卡器串口波特率
        /// </summary>
        /// <returns></returns>
        virtual public string CardReaderBaudRate {
            get {
            return this.m_CardReaderBaudRate;
            }
            set {
            // Any string is stored. "115200" parses as an int, but text such as "fast" would fail
            // only where it is parsed.
            this.m_CardReaderBaudRate = value;
            this.NotifyPropertyChanged("CardReaderBaudRate");
            }
        }

        /// <summary>
        /// 会员卡读卡器卡类型
        /// </summary>
        /// <returns></returns>
        virtual public string CardReaderCardType {
            get {
            return this.m_CardReaderCardType;
            }
            set {
            this.m_CardReaderCardType = value;
            this.NotifyPropertyChanged("CardReaderCardType");
            }
        }

        /// <summary>
        /// 迪宝G系列电子称型号
        /// </summary>
        virtual public string DigitalScaleType
        {
            get
            {
                return this.m_DigitalScaleType;
            }
            set
            {
                this.m_DigitalScaleType = value;
            this.NotifyPropertyChanged("DigitalScaleType");
            }
        }

        /// <summary>
        /// 迪宝G系列电子称条码类型
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleBarCodeType {
            get {
            return this.m_DigitalScaleBarCodeType;
            }
            set {
            this.m_DigitalScaleBarCodeType = value;
            this.NotifyPropertyChanged("DigitalScaleBarCodeType");
            }
        }

        /// <summary>
        /// 迪宝G系列电子称ID（0~99）
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleBarCodeId {
            get {
            return this.m_DigitalScaleBarCodeId;
            }
            set {
            // The setter does not enforce the 0 to 99 range. "100" or "abc" is stored and notified
            // just like a valid ID.
            this.m_DigitalScaleBarCodeId = value;
            this.NotifyPropertyChanged("DigitalScaleBarCodeId");
            }
        }

        /// <summary>
        /// 迪宝G系列电子称默认导出路径
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleDefaultExport {
            get {
            return this.m_DigitalScaleDefaultExport;
            }
            set {
            // The path is not checked for existence or validity when it is set.
            this.m_DigitalScaleDefaultExport = value;
            this.NotifyPropertyChanged("DigitalScaleDefaultExport");
            }
        }

        /// <summary>
        /// 电子称金额精度
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleAmountPrecision {
            get {
            return this.m_DigitalScaleAmountPrecision;
            }
            set {
            // The precision has no meaning to this class, which only stores and notifies it. A
            // value like "-1" passes through unchanged.
            this.m_DigitalScaleAmountPrecision = value;
            this.NotifyPropertyChanged("DigitalScaleAmountPrecision");
            }
        }

        /// <summary>
        /// 电子称重量精度
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleWeightPrecision {
            get {
            return this.m_DigitalScaleWeightPrecision;
            }
            set {
            this.m_DigitalScaleWeightPrecision = value;
            this.NotifyPropertyChanged("DigitalScaleWeightPrecision");
            }
        }

        /// <summary>
        /// 电子称单价精度
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScalePricePrecision {
            get {
            return this.m_DigitalScalePricePrecision;
            }
            set {
            this.m_DigitalScalePricePrecision = value;
            this.NotifyPropertyChanged("DigitalScalePricePrecision");
            }
        }

        /// <summary>
        /// 电子称重量长度
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleWeightLength {
            get {
            // Returns null until configured, so a caller parsing the weight length needs a
            // fallback of its own.
            return this.m_DigitalScaleWeightLength;
            }
            set {
            this.m_DigitalScaleWeightLength = value;
            this.NotifyPropertyChanged("DigitalScaleWeightLength");
            }
        }

        /// <summary>
        /// 电子称重量单位
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleWeightUnit {
            get {
            return this.m_DigitalScaleWeightUnit;
            }
            set {
            this.m_DigitalScaleWeightUnit = value;
            this.NotifyPropertyChanged("DigitalScaleWeightUnit");
            }
        }

        /// <summary>
        /// 电子称通讯方式
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScalePort {
            get {
            return this.m_DigitalScalePort;
            }
            set {
            // As with the other ports, "NONE" is the unconfigured value, and any other text is
            // stored unchecked.
            this.m_DigitalScalePort = value;
            this.NotifyPropertyChanged("DigitalScalePort");
            }
        }

        /// <summary>
        /// 电子称计价方式
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleCalType {
            get {
            return this.m_DigitalScaleCalType;
            }
            set {
            // The default is display text, so any comparison against it must use the same Chinese
            // label.
            this.m_DigitalScaleCalType = value;
            this.NotifyPropertyChanged("DigitalScaleCalType");
            }
        }

        /// <summary>
        /// 电子称自动导出格式1
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleExportFormat1 {
            get {
            return this.m_DigitalScaleExportFormat1;
            }
            set {
            this.m_DigitalScaleExportFormat1 = value;
            this.NotifyPropertyChanged("DigitalScaleExportFormat1");
            }
        }

        /// <summary>
        /// 电子称自动导出格式2
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleExportFormat2 {
            get {
            return this.m_DigitalScaleExportFormat2;
            }
            set {
            this.m_DigitalScaleExportFormat2 = value;
            this.NotifyPropertyChanged("DigitalScaleExportFormat2");
            }
        }

        /// <summary>
        /// 电子称自动导出格式3
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleExportFormat3 {
            get {
            return this.m_DigitalScaleExportFormat3;
            }
            set {
            this.m_DigitalScaleExportFormat3 = value;
            this.NotifyPropertyChanged("DigitalScaleExportFormat3");
            }
        }

        /// <summary>
        /// 电子称条码包导出格式
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleBarCodeExportFormat {
            get {
            return this.m_DigitalScaleBarCodeExportFormat;
            }
            set {
            // The export name and format are separate strings. Nothing combines them or checks
            // either one when it is set.
            this.m_DigitalScaleBarCodeExportFormat = value;
            this.NotifyPropertyChanged("DigitalScaleBarCodeExportFormat");
            }
        }

        /// <summary>
        /// 电子称条码包导出文件名
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleBarCodeExportName {
            get {
            return this.m_DigitalScaleBarCodeExportName;
            }
            set {
            this.m_DigitalScaleBarCodeExportName = value;
            this.NotifyPropertyChanged("DigitalScaleBarCodeExportName");
            }
        }

        /// <summary>
        /// 电子称条码包保留天数（0为永久）
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleBarCodeRetention {
            get {
            return this.m_DigitalScaleBarCodeRetention;
            }
            set {
            // Negative or non-numeric text is stored as given, so a caller computing a cutoff date
            // from it must parse it first.
            this.m_DigitalScaleBarCodeRetention = value;
            this.NotifyPropertyChanged("DigitalScaleBarCodeRetention");
            }
        }

        /// <summary>
        /// 钱箱通讯方式
        /// </summary>
        /// <returns></returns>
        virtual public string DrawerPort {
            get {
            return this.m_DrawerPort;
            }
            set {
            // Stored as given. The drawer command keeps its value even while the port is "NONE".
            this.m_DrawerPort = value;
            this.NotifyPropertyChanged("DrawerPort");
            }
        }

        /// <summary>
        /// 钱箱指令
        /// </summary>
        /// <returns></returns>
        virtual public string DrawerCommand {
            get {
            return this.m_DrawerCommand;
            }
            set {
            // A new command is stored without checking its comma-separated form.
            this.m_DrawerCommand = value;
            this.NotifyPropertyChanged("DrawerCommand");
            }
        }

        /// <summary>
        /// 客显通讯方式
        /// </summary>
        /// <returns></returns>
        virtual public string DisplayPort {
            get {
            return this.m_DisplayPort;
            }
            set {
            // Port and type are set independently. Pointing one at a real device while the other
            // stays "NONE" is allowed.
            this.m_DisplayPort = value;
            this.NotifyPropertyChanged("DisplayPort");
            }
        }

        /// <summary>
        /// 客显类型
        /// </summary>
        /// <returns></returns>
        virtual public string DisplayType {
            get {
            return this.m_DisplayType;
            }
            set {
            this.m_DisplayType = value;
            this.NotifyPropertyChanged("DisplayType");
            }
        }

        /// <summary>
        /// 电子称波特率
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleBaudRate {
            get {
            return this.m_DigitalScaleBaudRate;
            }
            set {
            this.m_DigitalScaleBaudRate = value;
            this.NotifyPropertyChanged("DigitalScaleBaudRate");
            }
        }

        /// <summary>
        /// 电子称通讯分隔符
        /// </summary>
        /// <returns></returns>
        virtual public string DigitalScaleCmd {
            get {
            return this.m_DigitalScaleCmd;
            }
            set {
            // An empty string or longer text is stored unchanged, and nothing keeps the separator
            // to a single character.
            this.m_DigitalScaleCmd = value;
            this.NotifyPropertyChanged("DigitalScaleCmd");
            }
        }

        /// <summary>
        /// 客显波特率
        /// </summary>
        /// <returns></returns>
        virtual public string DisplayBaudRate {
            get {
            return this.m_DisplayBaudRate;
            }
            set {
            // The display and scale rates share the "2400" default but are separate fields, so
            // changing one leaves the other alone.
            this.m_DisplayBaudRate = value;
            this.NotifyPropertyChanged("DisplayBaudRate");
            }
        }

        /// <summary>
        /// 客显显示商品数量
        /// </summary>
        /// <returns></returns>
        virtual public string ShowGoodsCount {
            get {
            return  this.m_ShowGoodsCount;
            }
            set {
            // Defaults to "3", and the setter stores any text.
            this.m_ShowGoodsCount = value;
            this.NotifyPropertyChanged("ShowGoodsCount");
            }
        }

        /// <summary>
        /// 副屏配置
        /// </summary>
        /// <returns></returns>
        virtual public string OtherScreen {
            get {
            return this.m_OtherScreen;
            }
            set {
            this.m_OtherScreen = value;
            this.NotifyPropertyChanged("OtherScreen");
            }
        }

        /// <summary>
        /// 副屏模式
        /// </summary>
        /// <returns></returns>
        virtual public string OtherScreenMode {
            get {
            return this.m_OtherScreenMode;
            }
            set {
            this.m_OtherScreenMode = value;
            this.NotifyPropertyChanged("OtherScreenMode");
            }
        }

        /// <summary>
        /// 副屏图片路径
        /// </summary>
        /// <returns></returns>
        virtual public string OtherScreenPicPath {
            get {
            return this.m_OtherScreenPicPath;
            }
            set {
            this.m_OtherScreenPicPath = value;
            this.NotifyPropertyChanged("OtherScreenPicPath");
            }
        }

        /// <summary>
        /// 副屏视频路径
        /// </summary>
        /// <returns></returns>
        virtual public string OtherScreenMediaPath {
            get {
            return this.m_OtherScreenMediaPath;
            }
            set {
            this.m_OtherScreenMediaPath = value;
            this.NotifyPropertyChanged("OtherScreenMediaPath");
            }
        }

        /// <summary>
        /// 副屏显示消息
        /// </summary>
        /// <returns></returns>
        virtual public string OtherScreenMsg {
            get {
            return this.m_OtherScreenMsg;
            }
            set {
            this.m_OtherScreenMsg = value;
            this.NotifyPropertyChanged("OtherScreenMsg");
            }
        }

        /// <summary>
        /// 副屏图片间隔
        /// </summary>
        /// <returns></returns>
        virtual public string OtherScreenPicTimer {
            get {
            // The picture interval has no default and no stated unit, so a caller parsing it must
            // handle null.
            return this.m_OtherScreenPicTimer;
            }
            set {
            this.m_OtherScreenPicTimer = value;
            this.NotifyPropertyChanged("OtherScreenPicTimer");
            }
        }

        /// <summary>
        /// 副屏显示信息
        /// </summary>
        /// <returns></returns>
        virtual public string OtherScreenShowItem {
            get {
            return this.m_OtherScreenShowItem;
            }
            set {
            this.m_OtherScreenShowItem = value;
            this.NotifyPropertyChanged("OtherScreenShowItem");
            }
        }

        /// <summary>
        /// 副屏全屏模式下点击退出指定密码
        /// </summary>
        /// <returns></returns>
        virtual public string OtherScreenMaxScreen {
            // This holds a password for leaving full-screen mode. Like every other setting, it is
            // kept as a plain string.
            get {
            return this.m_OtherScreenMaxScreen;
            }
            set {
            this.m_OtherScreenMaxScreen = value;
            this.NotifyPropertyChanged("OtherScreenMaxScreen");
            }
        }

        /// <summary>
        /// 副屏商品明细中显示图片
        /// </summary>
        /// <returns></returns>
        virtual public string OtherScreenShowItemPic {
            get {
            return this.m_OtherScreenShowItemPic;
            }
            set {
            this.m_OtherScreenShowItemPic = value;
            this.NotifyPropertyChanged("OtherScreenShowItemPic");
            }
        }

        /// <summary>
        /// 微信小程序支付方式
        /// </summary>
        /// <returns></returns>
        virtual public string WxPayWay {
            get {
            return this.m_WxPayWay;
            }
            set {
            this.m_WxPayWay = value;
            this.NotifyPropertyChanged("WxPayWay");
            }
        }

        /// <summary>
        /// 电子称计价
        /// </summary>
        /// <returns></returns>
        virtual public string BalFromDigitalScale {
            get {
            return this.m_BalFromDigitalScale;
            }
            set {
            this.m_BalFromDigitalScale = value;
            this.NotifyPropertyChanged("BalFromDigitalScale");
            }
        }

        /// <summary>
        /// 是否享受促销价
        /// </summary>
        /// <returns></returns>
        virtual public string promotionPercent
        {
            get
            {
                return this.m_promotionPercent;
            }
            set
            {
                // Stored as given, so "N", "Y", "0" or "1" may all appear here.
                this.m_promotionPercent = value;
                this.NotifyPropertyChanged("promotionPercent");
            }
        }
        /// <summary>
        /// 会员是否享受折上折
        /// </summary>
        /// <returns></returns>
        virtual public string memberPercent
        {
            get
            {
                return this.m_memberPercent;
            }
            set
            {
                this.m_memberPercent = value;
                this.NotifyPropertyChanged("memberPercent");
            }
        }


		/// <summary>
		/// From here down, properties are not virtual and do not call NotifyPropertyChanged, so
		/// changes made through them raise no notification.
		/// </summary>
		public string NeedEleScal
		{

			get
			{
				return this.m_needelescal;
			}
			set
			{
				// Only the exact string "1" is kept. Everything else becomes "0", including null,
				// "Y", "true" or " 1" with a leading space. For example, assigning "Y" and reading
				// it back gives "0".
				if ( value == "1" )
					this.m_needelescal = value;
				else
					this.m_needelescal = "0";
			}

		}

		public string NeedBarCode
		{

			get
			{
				return this.m_needbarcode;
			}
			set
			{
				// Follows the same rule as NeedEleScal: the ordinal, case-sensitive == comparison
				// maps every value except "1" to "0".
				if ( value == "1" )
					this.m_needbarcode = value;
				else
					this.m_needbarcode = "0";
			}

		}
		public string NeedCode
		{

			get
			{
				return this.m_needcode;
			}
			set
			{
				// Normalizes the same way, so a stored "0" may come from an explicit "0" or from
				// any other input.
				if ( value == "1" )
					this.m_needcode = value;
				else
					this.m_needcode = "0";
			}

		}
		public string ChangePrice
		{

			get
			{
				return this.m_changeprice;
			}
			set
			{
				// ChangePrice is normalized the same way. MaxPrice and MantissaMethod below are
				// stored unchecked.
				if ( value == "1" )
					this.m_changeprice = value;
				else
					this.m_changeprice = "0";
			}

		}
		public string MaxPrice
		{

			get
			{
				return this.m_maxprice;
			}
			set
			{
				// Stored without parsing or a range check, so an empty or negative string is kept.
				// The default is "100".
				this.m_maxprice = value;
			}

		}
		/// <summary>
		/// MantissaMethod keeps any string, and no other member in this class reads it.
		/// </summary>
		public string MantissaMethod
		{

			get
			{
				return this.m_mantissamethod;
			}
			set
			{
				// Accepts any string; the default is "1".
				this.m_mantissamethod = value;
			}

		}
		/// <summary>
		/// 显示店铺名称
		/// </summary>
		public string NeedShopName
		{
			get
			{
				return this.m_needshopname;
			}
			set
			{
				// Uses the same "1"-or-"0" rule as the flags above, so null input yields "0".
				if(value=="1")
				{
					this.m_needshopname = value;
				}
				else
				{
					this.m_needshopname="0";
				}
			}
		}
        /// <summary>
        /// 打印优惠金额小计
        /// </summary>
        public string PrintTotalPrefe
        {
            get
            {
                return this.m_printtotalprefe;
            }
            set
            {
                // Follows the same rule: "1" is kept and anything else is stored as "0".
                if (value == "1")
                {
                    this.m_printtotalprefe = value;
                }
                else
                {
                    this.m_printtotalprefe = "0";
                }
            }
        }
        /// <summary>
        /// 小票标题头
        /// </summary>
        public string NoteTitle
        {
            get
            {
                return this.m_notetitle;
            }
            set
            {
                // Accepts null and empty strings unchanged, replacing the sample title.
                this.m_notetitle = value;
            }
        }
		public string NoteShop
		{
			get
			{
				return this.m_noteshop;
			}
			set
			{
				// NoteShop has no default and stays null until set.
				this.m_noteshop = value;
			}
		}
        /// <summary>
        /// 小票末尾内容
        /// </summary>
        public string NoteEnd1
		{
            get
            {
                return this.m_noteend1;
            }
            set
            {
                // Only NoteEnd1 has a default footer. NoteEnd2 to NoteEnd8 start null, so code
                // that prints the eight lines has to handle null entries.
                this.m_noteend1 = value;
            }
        }
		public string NoteEnd2
		{
			get
			{
				return this.m_noteend2;
			}
			set
			{
				this.m_noteend2 = value;
			}
		}
		public string NoteEnd3
		{
			get
			{
				return this.m_noteend3;
			}
			set
			{
				this.m_noteend3 = value;
			}
		}
		public string NoteEnd4
		{
			get
			{
				return this.m_noteend4;
			}
			set
			{
				this.m_noteend4 = value;
			}
		}
		public string NoteEnd5
		{
			get
			{
				return this.m_noteend5;
			}
			set
			{
				this.m_noteend5 = value;
			}
		}
		public string NoteEnd6
		{
			get
			{
				return this.m_noteend6;
			}
			set
			{
				this.m_noteend6 = value;
			}
		}
		public string NoteEnd7
		{
			get
			{
				return this.m_noteend7;
			}
			set
			{
				this.m_noteend7 = value;
			}

		}
		public string NoteEnd8
		{
			get
			{
				return this.m_noteend8;
			}
			set
			{
				// NoteEnd8 is the last footer property, so this class holds at most eight footer
				// lines.
				this.m_noteend8 = value;
			}

		}

	}
}
