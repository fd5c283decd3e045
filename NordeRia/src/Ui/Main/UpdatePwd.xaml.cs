using System.Windows;
using NordeRia.Entity;
using System.Reflection;
using NordeRia.Controls;
using System.Windows.Controls;

namespace NordeRia.Ui.Main
{
    public partial class UpdatePwd : NewWindow
    {
        public UpPassInfo queryinfo { get; set; }
        public UpdatePwd()
        {
            InitializeComponent();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Entries of only whitespace count as empty.
            if (string.IsNullOrWhiteSpace(queryinfo.oldpass) || string.IsNullOrWhiteSpace(queryinfo.password) || string.IsNullOrWhiteSpace(queryinfo.password2))
            {
                CMessageBox.Show("请确认完整填入信息！");
                return;
            }

            // Exact, case-sensitive comparison with no trimming.
            if (queryinfo.password != queryinfo.password2)
            {
                CMessageBox.Show("请确认两次新密码输入一致！");
                return;
            }
            ClientSynRequest.UploadPasswordInfo(queryinfo);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // queryinfo is made here, when the window loads, before the OK button can be clicked.
            queryinfo = new UpPassInfo();
            // int.Parse throws if the login user id is not numeric text.
            queryinfo.userid = int.Parse(BaseService.GetLoginUserId());
            // Set only after queryinfo is assigned, so the bindings find it when they resolve.
            // NewWindow set it already on load, so it is cleared first or they keep the null.
            this.DataContext = null;
            this.DataContext = this;
        }

        private static void SetPasswordBoxSelection(PasswordBox passwordBox, int start, int length)
        {
            // Select is looked up among non-public instance methods, so reflection is used.
            MethodInfo selectMethod = passwordBox.GetType().GetMethod("Select",
                                                             BindingFlags.Instance | BindingFlags.NonPublic);
            selectMethod.Invoke(passwordBox, new object[] { start, length });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
