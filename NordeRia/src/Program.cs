/*
 * Starts the client in a fixed order. It registers code-page encodings, hooks unhandled-exception
 * logging, configures log4net, and loads OEM and address settings. It then initialises the local
 * database, loads the login store's Para_Set parameters into SysParainfo, and runs the WPF App
 * with the login background window. The static fields hold shared parameters and one reference per
 * window for other code to reach; the window fields stay null until something assigns them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using System.Windows;
using log4net.Config;
using NordeRia.Controls;
using NordeRia.Entity;
using NordeRia.Service;
using NordeRia.Ui;
using NordeRia.Ui.Main;

namespace NordeRia
{
    /// <summary>
    /// 程序入口与全局窗口、参数
    /// </summary>
    public static class Program
    {
        public static parainfo SysParainfo = new parainfo();
        public static Dictionary<string, string> keys = new Dictionary<string, string>();
        public static List<promotioninfo> promotion;

        public static Window WindowLoginBG;
        public static MainWindow WindowLogin;
        public static PCKeyBoard1 WindowPCKeyBoard1;
        public static UpdateLoading WindowUpdateLoading;
        public static LogLoading1 WindowLogLoading1;
        public static PosMain main;
        public static PosSecondMain WindowPosSecondMain;
        public static Payment WindowPayment;
        public static PaymentAuth WindowPaymentAuth;
        public static QRCodePay WindowQRCodePay;
        public static QRCodeShow WindowQRCodeShow;
        public static WeChat WindowWeChat;
        public static Alipay WindowAlipay;
        public static Member WindowMember;
        public static MemberAddMoney WindowMemberAddMoney;
        public static Rejection WindowRejection;
        public static DeviceSetting WindowDeviceSetting;
        public static ShortKeySetting WindowShortKeySetting;
        public static ElectronicGoods WindowElectronicGoods;
        public static ElectronicDownload WindowElectronicDownload;

        [STAThread]
        public static void Main()
        {
            // Makes Encoding.GetEncoding accept Windows code pages that are not built into .NET
            // Core and later.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            AppDomain.CurrentDomain.UnhandledException += Log4NetService.CurrentDomain_UnhandledException;
            // log4net reads its configuration from the executable's own .config file.
            XmlConfigurator.Configure(new FileInfo(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath));
            OEMService.LoadConfig();
            // Runs before anything builds request addresses from Constants.SERVER_URL.
            LoadSettings();
            DbUtils.InitDataBase();
            // Runs after InitDataBase. No session login is set yet, so GetLoginStoreId returns the
            // saved last-login store or "0".
            DbService.GetParamsForParaSet(BaseService.GetLoginStoreId(), Constants.Para_Set, SysParainfo);

            App app = new App();
            app.InitializeComponent();
            // When App.createdNew is false, Main returns without showing any window.
            if (app.createdNew)
            {
                app.DispatcherUnhandledException += Log4NetService.App_DispatcherUnhandledException;
                WindowLoginBG = new LoginBG();
                app.Run(WindowLoginBG);
            }
        }

        /// <summary>
        /// 读取 App.config 中的服务器与支付网关地址
        /// </summary>
        public static void LoadSettings()
        {
            // A missing or blank setting keeps the compiled default address.
            string server = ConfigurationManager.AppSettings["SERVER_URL"];
            if (!string.IsNullOrWhiteSpace(server))
            {
                Constants.SERVER_URL = server;
            }
            string gateway = ConfigurationManager.AppSettings["ShouQianBa_URI"];
            if (!string.IsNullOrWhiteSpace(gateway))
            {
                Constants.ShouQianBa_URI = gateway;
            }
        }
    }
}
