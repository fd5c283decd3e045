/*
 * Modal dialog that authorises a discount with a scanned barcode checked online. The constructors
 * only store the discount and the authorisation code. BtnOK_Click sends them, with the scanned
 * text, to ClientSynRequest.CheckCashierAuth and closes with DialogResult true when the result is
 * 1. While the dialog is open, a two-second timer keeps pulling keyboard focus back to the barcode
 * box, and OnClosed stops that timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NordeRia.Service;
using NordeRia.Controls;
using NordeRia.Entity;
using log4net;
using System.Windows.Threading;
using System.IO.Ports;
using log4net;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// PaymentAuth.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentAuth
    {
        /// <summary>
        /// Runs from Window_Loaded until OnClosed; each tick puts focus back on TxtUser so a
        /// scanner's keystrokes land in that box.
        /// </summary>
        DispatcherTimer FocusTxtBarCodetimer = new DispatcherTimer();

        private string Discount { get; set; }
        private string AuthCode { get; set; }
        private EnumAuthHandle auth { get; set; }
     

        public PaymentAuth(EnumAuthHandle Auth, string discount,string authcode)
        {
            InitializeComponent();
           
             auth = Auth;
             AuthCode = authcode;
             Discount = discount;
           
        }
        public PaymentAuth(Window win, EnumAuthHandle Auth, string discount,string authcode)
        {
            InitializeComponent();
             Discount = discount;
            this.auth = Auth;
            AuthCode = authcode;
        }

        //确定按钮
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // The check needs the server, so it is refused while offline, before any input is
            // read.
            if (!Program.main.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }

            string Barcode = TxtUser.Text;
            if (string.IsNullOrEmpty(Barcode))
            {
                CMessageBox.Show("请扫描条码！");
                return;
            }

            // The first two arguments are passed empty; only a result of 1 counts as success, and
            // any other value leaves the dialog open.
            int result = ClientSynRequest.CheckCashierAuth("", "", Discount, AuthCode, Barcode);

            if (result == 1)
            {
               CMessageBox.Show(Constants.PaymentSettleAuthSuccessful);
                this.DialogResult = true;
                this.Close();
                return;
            }

            // Clearing the box after a rejected code lets the next scan start from empty instead
            // of being appended to the old text.
            TxtUser.Text = ""; 
          
        }

        //设置界面数据源和获取焦点
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
            FocusTxtBarCodetimer.Tick += new EventHandler(FocusTxtBarCodetimer_Tick);
            FocusTxtBarCodetimer.Interval = TimeSpan.FromSeconds(2);
            FocusTxtBarCodetimer.Start();
        }

        //定时获取焦点
        void FocusTxtBarCodetimer_Tick(object sender, EventArgs e)
        {
            // Queued at SystemIdle priority, so focus moves only after pending input and rendering
            // work has been handled.
            this.TxtUser.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(TxtBarCodeGetFocus));
        }

        private void TxtBarCodeGetFocus()
        {
            this.TxtUser.Focus();            
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            FocusTxtBarCodetimer.Stop();
        }

        //取消
        private void BtnCancle_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling also closes the owner window when one is set, so the caller is dismissed
            // too; a modal caller's ShowDialog returns false because DialogResult was never set.
            this.Close();
            if (Owner != null)
            {
                this.Owner.Close();
            }
            
            return;
        }
    }
}
