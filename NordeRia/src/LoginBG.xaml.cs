/*
 * Fullscreen, topmost backdrop window that starts the login flow when it loads.
 */
using System.Configuration;
using log4net;
using System.Windows;
using Newtonsoft.Json;
using NordeRia.Service;
using NordeRia.Entity;
using NordeRia.Utils;
using System.Windows.Controls;
using NordeRia.Controls;
using System.Windows.Interop;

namespace NordeRia
{
    /// <summary>
    /// LoginBG.xaml 的交互逻辑
    /// </summary>
    public partial class LoginBG : NewWindow
    {
        public LoginBG()
        {
            this.InitializeComponent();
        }
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            WindowUtils.GoFullscreen(this);
            this.Topmost = true;
            // A non-blank TEST_SERVER_URL app setting replaces Constants.SERVER_URL before the
            // main window is created.
            string TEST_SERVER_URL = ConfigurationManager.AppSettings["TEST_SERVER_URL"];
            if (!string.IsNullOrWhiteSpace(TEST_SERVER_URL))
            {
                Constants.SERVER_URL = TEST_SERVER_URL;
            }
            Program.WindowLogin = new MainWindow();
            // ShowDialog is modal, so this Loaded handler does not return until MainWindow closes.
            Program.WindowLogin.ShowDialog();
        }
    }
}
