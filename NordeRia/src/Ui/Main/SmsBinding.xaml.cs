/*
 * Shows a phone-binding form for the logged-in account and checks the SMS code the user types
 * against the mobile number given at construction, closing the window when the check succeeds.
 */
using System.Windows;
using System.Windows.Controls;
using NordeRia.Service;
using NordeRia.Controls;

namespace NordeRia.Ui.Main
{
    /// <summary>
    /// 绑定手机窗口
    /// </summary>
    public partial class SmsBinding : NewWindow
    {
        /// <summary>
        /// Only the one-argument constructor sets this field. With the parameterless constructor it
        /// stays null, so both the text box and the verification call get null.
        /// </summary>
        public string mobile;
        public SmsBinding()
        {

            InitializeComponent();
        }

        public SmsBinding(string mobile)
        {
            this.mobile = mobile;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TxtAccount.Text = BaseService.GetLoginAccount();
            TxtMobile.Text = mobile;
        }

        private void BtnBind_Click(object sender, RoutedEventArgs e)
        {
            string code = TxtSmsCode.Text;
            if (string.IsNullOrEmpty(code))
            {
                CMessageBox.Show("请输入验证码!");
                return;
            }
            // A result of 1 closes the window and -1 shows a server error. Any other value leaves
            // the window open and shows no message.
            int result = ClientSynRequest.VeriferSmsCode(mobile, code);
            if (result == 1)
            {
                CMessageBox.Show("绑定成功!");
                this.Close();
            }
            else if (result == -1)
            {
                CMessageBox.Show("服务器异常!");
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
